/*
 * Drives a level platform that is either static, patrols back and forth inside a zone placed
 * relative to its start position, or sinks or rises while too many players stand on it. Reset
 * picks the start state from MovePattern, and a state machine then runs one handler per state,
 * each reacting to Enter, Tick and, for the patrols, Exit steps. Handlers steer the platform only
 * by writing MaxSpeed and Acceleration on the body's displacement. The weight rule counts players
 * among the bodies linked to the platform. The direction flag and pause timer are sent in packets
 * so a peer resumes the same patrol phase.
 */
using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.System;
using Paris.Engine.System.Networking;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
	public class Platform : Actor2d
	{
		#region Const members

		/// <summary>
		/// Starting value for MoveSpeed; the Fall state also scales it by the excess player count.
		/// </summary>
		private const float DEFAULT_MOVE_SPEED = 60;
		/// <summary>
		/// Seconds a patrolling platform waits at each end of its zone; stopDelay is compared
		/// against it.
		/// </summary>
		private const float STOP_TIMER = 0.5f;

		#endregion
		#region Private members

		/// <summary>
		/// Seconds spent paused at the current turn; reset to 0 at every turn and sent in packets.
		/// </summary>
		private float stopDelay = 0;
		/// <summary>
		/// True means a negative speed on the patrol axis, toward the zone's Top or Left edge; it
		/// flips at every turn.
		/// </summary>
		private bool goingForward = true;

		#endregion
		#region Accessors

		[Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance),
		Description("Zone in which the platform will move.")]
		public virtual Rectangle MovingZone { get; set; }

		[Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Start state.")]
		public MovingPatterns MovePattern { get; set; }
		
		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Movement speed.")]
		public float MoveSpeed { get; set; }

		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class),
		Description("If true, platform will act as a fallthru physic.")]
		public bool JumpThrough { get; set; }

		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("If true, platform will fall ")]
		public FallPatterns FallPattern { get; set; }

		[Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class),
		Description("Total weight the platform can take before going down.")]
		public int FallingWeight { get; set; }
		/// <summary>
		/// While the session is Playing the platform reports that it needs no network update;
		/// otherwise the base class decides.
		/// </summary>
		public override bool ShouldUpdateNetwork
		{
			get
			{
				if (NetworkManagerBase.Singleton.CurrentNetState == NetworkSessionState.Playing) return false;
				return base.ShouldUpdateNetwork;
			}
		}
		public override bool ShouldTick { get { return true; } }

		#endregion

		public Platform()
		{
			FallingWeight = 0;
			FallPattern = FallPatterns.NoMovement;
			JumpThrough = true;
			MoveSpeed = DEFAULT_MOVE_SPEED;
			MovePattern = MovingPatterns.NoMovement;
			// Zero width and 128 tall: a vertical patrol starting at the zone's top runs up to 128
			// units below its start, and a horizontal one has its Left and Right bounds at the
			// same X.
			MovingZone = new Rectangle(0, 0, 0, 128);
		}
		#region Init

		public override void Init()
		{
			base.Init();
			// Round-trips the position through a point so the platform starts on whole
			// coordinates.
			Position = ParisMath.ToVector3(ParisMath.ToPoint(Position));
		}
		public override void Reset()
		{
			base.Reset();
			goingForward = true;
			// Direction and state are reset before StartMoving so every restart begins forward
			// from Idle.
			fsm.SetState((byte)PlatformStates.Idle);
			// Only moving platforms link the bodies they collide with, which is the list the
			// weight count reads.
			if (MovePattern != MovingPatterns.NoMovement) BodyComponent.LinkWithCollidedObjects = true;
			StartMoving();
		}
		public virtual void StartMoving()
		{
			if (MovePattern == MovingPatterns.Horizontal) fsm.ChangeState((byte)PlatformStates.MoveHorizontal);
			else if (MovePattern == MovingPatterns.Vertical) fsm.ChangeState((byte)PlatformStates.MoveVertical);
			else fsm.ChangeState((byte)PlatformStates.Idle);
		}
		protected override void AddStates()
		{
			base.AddStates();

			// Added in the same order as the PlatformStates members, which the handlers use, cast
			// to byte, to switch state.
			fsm.AddState(new FSM.State(StateIdle));
			fsm.AddState(new FSM.State(StateMoveVertical));
			fsm.AddState(new FSM.State(StateMoveHorizontal));
			fsm.AddState(new FSM.State(StateFall));
			fsm.AddState(new FSM.State(StateMoveBack));
		}
		public override void CreateBody()
		{
			base.CreateBody();
			// The body is static and tests against neither tiles nor other bodies; whether it can
			// be passed through depends on JumpThrough, read here at body creation.
			BodyComponent.PlayfieldType = PlayfieldMask.Complicated | PlayfieldMask.NeedsInstance | PlayfieldMask.Hookshot;
			if (JumpThrough) BodyComponent.PlayfieldType |= PlayfieldMask.Throughable;
			BodyComponent.CollisionType = CollisionMask.Static;
			BodyComponent.CollideWithTiles = PlayfieldMask.None;
			BodyComponent.CollideWith = CollisionMask.None;
		}
		
		#endregion
		#region Packet I/O

		public override void WritePacket(BinaryWriter writer)
		{
			// Field order must match ReadPacket: direction flag, then pause timer, then the base
			// data.
			writer.Write(goingForward);
			writer.Write(stopDelay);
			base.WritePacket(writer);
		}
		public override bool ReadPacket(BinaryReader reader)
		{
			goingForward = reader.ReadBoolean();
			stopDelay = reader.ReadSingle();
			return base.ReadPacket(reader);
		}
		
		#endregion
		#region Debug rendering
		
		protected virtual void RenderBoxes(Vector3 pos)
		{
			Renderer.Singleton.DrawRectangle(ParisMath.Offset(MovingZone, pos), Color.Plum);
		}
		public override void RenderDebug()
		{
			base.RenderDebug();
			// The zone is drawn at the start position because that is where the states measure it
			// from; the editor draws it at the current position.
			RenderBoxes(InitialPosition);
			Renderer.Singleton.DrawText(Position2D - new Vector2(0,20), "Weight: " + GetTotalWeightOnPlatform(), Color.Yellow);
		}
		public override void RenderEditor()
		{
			base.RenderEditor();
			if (Selected) RenderBoxes(Position);
		}

		#endregion
		#region Custom fonctions

		/// <summary>
		/// Each linked Player adds exactly 1, so FallingWeight is a player count; any other linked
		/// body adds nothing.
		/// </summary>
		protected int GetTotalWeightOnPlatform()
		{
			int weight = 0;
			foreach (RigidBody child in BodyComponent.LinkedBodies)
			{
				Player p = child.Owner as Player;
				if (p != null) weight += 1;
			}
			return weight;
		}
		#endregion
		#region FSM

		#region State

		/// <summary>
		/// Custom shares Count's value, the first number after the built-in states.
		/// </summary>
		public enum PlatformStates : int
		{
			Idle,

			MoveVertical,
			MoveHorizontal,

			Fall,
			MovingBack,

			Count,
			Custom = Count,
		}
		public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					break;

				case FSM.StateStep.Tick:
					// Example: with FallingWeight 0 a single player starts the fall; with 1 it
					// takes two.
					if (FallPattern != FallPatterns.NoMovement && BodyComponent.LinkedBodies.Count > 0 && GetTotalWeightOnPlatform() > FallingWeight)
					fsm.ChangeState((byte)PlatformStates.Fall);
					break;
			}
		}
		public virtual void StateMoveVertical(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					Vector3 dir = BodyComponent.Displacement.MaxSpeed;
					// Forward is a negative Y speed, heading for the zone's Top.
					dir.Y = goingForward ? -MoveSpeed : MoveSpeed;
					BodyComponent.Displacement.MaxSpeed = dir;
					BodyComponent.Displacement.Acceleration = Vector3.Zero;
					break;

				case FSM.StateStep.Tick:
					// A zero MaxSpeed marks the pause at an end; once stopDelay passes STOP_TIMER
					// the speed is restored in the already flipped direction.
					if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
					{
						stopDelay += deltaTime;
						if (stopDelay > STOP_TIMER)
						{
							dir = BodyComponent.Displacement.MaxSpeed;
							dir.Y = goingForward ? -MoveSpeed : MoveSpeed;
							BodyComponent.Displacement.MaxSpeed = dir;
						}
					}
					else if ((goingForward && Position.Y < ParisMath.Offset(MovingZone, InitialPosition).Top) ||
					(!goingForward && Position.Y > ParisMath.Offset(MovingZone, InitialPosition).Bottom))
					{
						// Passed the bound in the current direction: flip, stop and start the
						// pause. Example: with the default zone and start Y 100, bounds are 100
						// and 228, so the first step upward flips it down to 228 and back.
						goingForward = !goingForward;
						BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
						stopDelay = 0;
					}
					break;

				case FSM.StateStep.Exit:
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					break;
			}
		}
		public virtual void StateMoveHorizontal(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					Vector3 dir = BodyComponent.Displacement.MaxSpeed;
					dir.X = goingForward ? -MoveSpeed : MoveSpeed;
					BodyComponent.Displacement.MaxSpeed = dir;
					BodyComponent.Displacement.Acceleration = Vector3.Zero;
					break;

				case FSM.StateStep.Tick:
					// Same pause-and-turn cycle as the vertical patrol, on X with Left and Right
					// bounds.
					if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
					{
						stopDelay += deltaTime;
						if (stopDelay > STOP_TIMER)
						{
							dir = BodyComponent.Displacement.MaxSpeed;
							dir.X = goingForward ? -MoveSpeed : MoveSpeed;
							BodyComponent.Displacement.MaxSpeed = dir;
						}
					}
					else if ((goingForward && Position.X < ParisMath.Offset(MovingZone, InitialPosition).Left) || (!goingForward && Position.X > ParisMath.Offset(MovingZone, InitialPosition).Right))
					{
						BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
						stopDelay = 0;
						goingForward = !goingForward;
					}
					break;

				case FSM.StateStep.Exit:
					BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					break;
			}
		}
		public void StateFall(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// Elevate rises at MoveSpeed; Fall uses the gravity speed cap until the first
					// Tick recomputes it.
					BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
					if (FallPattern == FallPatterns.Elevate) BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * -MoveSpeed;
					else BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
					break;

				case FSM.StateStep.Tick:
					// Excess players beyond FallingWeight; when none remain the platform returns
					// to its start.
					int weight = GetTotalWeightOnPlatform() - FallingWeight;
					if (weight <= 0)
					{
						fsm.ChangeState((byte)PlatformStates.MovingBack);
						return;
					}
					else if (FallPattern == FallPatterns.Fall && Position.Y < ParisMath.Offset(MovingZone, InitialPosition).Bottom)
					{
						// Each extra player adds 15% to MoveSpeed, capped at the gravity speed:
						// MoveSpeed 60 with excess 2 gives 60 × 1.3 = 78 downward.
						float newSpeed = Math.Min(MoveSpeed * (1 + weight * 0.15f), PlayerSettings.GRAVITY_MAX.Y);
						BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * newSpeed;
					}
					else if (FallPattern == FallPatterns.Elevate && Position.Y > ParisMath.Offset(MovingZone, InitialPosition).Top)
					{
						// Mirrors the fall with negative speeds while the platform is below the
						// zone's Top; outside the allowed bound the speed is zeroed.
						float newSpeed = Math.Max(-MoveSpeed * (1 + weight * 0.15f), -PlayerSettings.GRAVITY_MAX.Y);
						BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * newSpeed;
					}
					else BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
					break;
			}
		}
		public void StateMoveBack(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					// Moves opposite to the fall: up for Fall, down for Elevate.
					BodyComponent.Displacement.MaxSpeed = Vector3.UnitY * -MoveSpeed;
					if (FallPattern == FallPatterns.Elevate) BodyComponent.Displacement.MaxSpeed *= -1;
					break;

				case FSM.StateStep.Tick:
					// && binds tighter than ||, so each pattern checks only its own side of the
					// start Y; on reaching it the platform goes Idle.
					if (FallPattern == FallPatterns.Fall && Position.Y <= InitialPosition.Y || FallPattern == FallPatterns.Elevate && Position.Y >= InitialPosition.Y)
					{
						fsm.ChangeState((byte)PlatformStates.Idle);
					}
					else if (BodyComponent.LinkedBodies.Count > 0 && GetTotalWeightOnPlatform() > FallingWeight)
					{
						// Too many players again: the fall resumes from the current height.
						fsm.ChangeState((byte)PlatformStates.Fall);
					}
					break;
			}
		}
		#endregion

		public enum FallPatterns
		{
			NoMovement,
			Fall,
			Elevate
		}
		public enum MovingPatterns
		{
			NoMovement,
			Horizontal,
			Vertical,
		}

		#endregion
	}
}
