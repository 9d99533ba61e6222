/*
 * Stands in for a remote player: its stick direction comes from received packets, not local input,
 * and Reset clears it.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Paris.System.Input;

namespace Paris.Game.Controller
{
	internal class NetworkController : MainController
	{
		private Vector2 padDir = Vector2.Zero;

		public override ParisInputType GetControllerType()
		{
			return ParisInputType.Network;
		}

		#region Stick commands

		/// <summary>
		/// The mouse-delta flag is ignored; only the last received direction is returned.
		/// </summary>
		public override Vector2 GetDirection(bool i_bGetMouseDelta)
		{
			return padDir;
		}

		#endregion

		public override void Reset()
		{
			base.Reset();
			padDir = Vector2.Zero;
		}

		#region Network methods

		public override void ReadPacket(BinaryReader i_packetReader)
		{
			base.ReadPacket(i_packetReader);
			// One byte per packet, decoded to unit axes, so only direction signs arrive.
			padDir = ByteToDir(i_packetReader.ReadByte());
		}
		#endregion
	}
}
