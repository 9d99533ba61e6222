/*
 * Base player controller whose queries all return neutral values (no gas, no button, player one)
 * for subclasses to override. It also packs a stick direction into one byte, one bit per side, and
 * unpacks it, for compact network sends.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Controller;
using Paris.System.Input;

namespace Paris.Game.Controller
{
	public class MainController : BaseController
	{
		#region Enums

		/// <summary>
		/// Bit flags; each axis sets at most one of its two bits.
		/// </summary>
		private enum ByteDir
		{
			Left = 0x1,
			Right = 0x2,
			Up = 0x4,
			Down = 0x8,
		}

		#endregion

		public virtual void Reset()
		{
		}

		public virtual float Gas()
		{
			return 0;
		}
		#region Packet

		/// <summary>
		/// Keeps only the sign of each axis. Example: (-0.3, 0.7) sets Left 0x1 and Up 0x4, giving
		/// 0x5; an axis at exactly 0 sets nothing.
		/// </summary>
		protected byte DirToByte(Vector2 i_vDir)
		{
			ByteDir bDir = (ByteDir)0;
			if (i_vDir.X < 0) bDir |= ByteDir.Left;
			else if (i_vDir.X > 0) bDir |= ByteDir.Right;
			if (i_vDir.Y < 0) bDir |= ByteDir.Down;
			else if (i_vDir.Y > 0) bDir |= ByteDir.Up;
			return (byte)bDir;
		}
		/// <summary>
		/// Unpacks to unit axes: 0x5 gives (-1, 1). If both bits of an axis are set, Left or Down
		/// wins.
		/// </summary>
		protected Vector2 ByteToDir(byte i_byte)
		{
			Vector2 result = Vector2.Zero;
			if ((i_byte & (byte)ByteDir.Left) != 0)
				result.X = -1;
			else if ((i_byte & (byte)ByteDir.Right) != 0)
				result.X = 1;
			if ((i_byte & (byte)ByteDir.Down) != 0)
				result.Y = -1;
			else if ((i_byte & (byte)ByteDir.Up) != 0)
				result.Y = 1;
			return result;
		}

		#endregion
		#region Frame button functions

		/// <summary>
		/// Each button query defaults to not pressed.
		/// </summary>
		public virtual bool Abandon()
		{
			return false;
		}
		public virtual bool Help()
		{
			return false;
		}
		public virtual bool Jump()
		{
			return false;
		}
		public virtual bool PowerJump()
		{
			return false;
		}
		public virtual bool Hookshot(bool i_bHold)
		{
			return false;
		}
		public virtual bool UseItem(bool i_bHold)
		{
			return false;
		}
		public virtual bool Pickup()
		{
			return false;
		}
		public virtual bool Roll(byte i_playerID)
		{
			return false;
		}
		public virtual bool Talk()
		{
			return false;
		}
		public virtual bool Dash()
		{
			return false;
		}
		public virtual bool Slowdown()
		{
			return false;
		}
		public virtual bool Aim(bool i_bHold)
		{
			return false;
		}
		public virtual bool BuyOrLaunch()
		{
			return false;
		}
		public virtual bool Shoot(bool i_bHold)
		{
			return false;
		}
		public virtual bool Pause()
		{
			return false;
		}
		public virtual bool ShowSubMenu()
		{
			return false;
		}
		public virtual bool SwapColor()
		{
			return false;
		}
		public virtual Vector2 GetMouseDelta()
		{
			return Vector2.Zero;
		}

		#endregion
		#region Accessors

		/// <summary>
		/// Player one unless a subclass maps another index.
		/// </summary>
		public virtual PlayerIndex GetPlayerIndex()
		{
			return PlayerIndex.One;
		}

		#endregion
		#region Network methods
		public virtual void ReadPacket(BinaryReader i_packetReader)
		{
		}
		/// <summary>
		/// Writes nothing here; subclasses choose the layout. NetworkController reads its byte
		/// right after calling the base reader, so the base must consume nothing.
		/// </summary>
		public virtual void WritePacket(BinaryWriter i_packetWriter, bool i_bZeroOut)
		{

		}
		#endregion
	}
}
