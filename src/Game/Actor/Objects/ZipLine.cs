/*
 * Describes a straight zip line from the object's position to End that actors grab while falling
 * through it, and supplies the speed and acceleration for riding it. In the editor, moving the
 * object moves End with it, and End can be set by mouse.
 */
namespace Paris.Game.Actor.Objects
{
	using global::System;
	using global::System.ComponentModel;
	using Microsoft.Xna.Framework;
	using Paris.Engine;
	using Paris.Engine.Context;
	using Paris.Engine.GameObject;
	using Paris.Engine.Graphics;

	public class ZipLine : GameObject2d
	{
		private const float ACCEL_SPEED = 680;

		private const float MAX_SPEED = 240;

		private Vector2 end = Vector2.Zero;

		#region Properties

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Zip line end position.")]
		public Vector2 End
		{
			get
			{
				return end;
			}

			set
			{
				end = value;
			}
		}

		#endregion Properties

		#region Position.

		public override Vector3 Position
		{
			get
			{
				return base.Position;
			}

			set
			{
				// In the editor, End is moved by the same amount as the object so the line keeps
				// its shape, e.g. moving from (10, 0) to (30, 5) moves End from (100, 50) to (120,
				// 55).
				Vector3 diff = Position - value;
				base.Position = value;
				if (Initialized && ContextManager.Singleton.EditorMode)
				{
					End -= new Vector2(diff.X, diff.Y);
				}
			}
		}

		#endregion Position.

		#region API.

		/// <summary>
		/// An actor can grab the line if its X lies in the line's span and the line's Y at that X
		/// falls between its previous and current body Y, each shifted by the hold offset, meaning
		/// the hold point reached the line this frame while its Y grew.
		/// </summary>
		public bool CanActorUse(Actor2d i_actor, float i_fHoldOffset)
		{
			if (IsActorInsideZipLineRange(i_actor.Position.X) && i_actor.BodyComponent != null)
			{
				float yAtAct = GetYAtPos(i_actor.Position.X);
				if (yAtAct >= i_actor.BodyComponent.PreviousPosition.Y - i_fHoldOffset && yAtAct <= i_actor.BodyComponent.Position.Y - i_fHoldOffset)
				{
					return true;
				}
			}

			return false;
		}

		public float GetMaxSpeed()
		{
			// The sign is positive when End lies right and below or left and above the start,
			// otherwise negative, e.g. start (0, 0) and End (100, 50) gives 240, End (100, -50)
			// gives -240.
			return MAX_SPEED * ((End.X - Position.X) * (End.Y - Position.Y) > 0 ? 1.0f : -1.0f);
		}

		public float GetAcceleration()
		{
			return ACCEL_SPEED;
		}

		public bool IsActorInsideZipLineRange(float i_fX)
		{
			float min = Math.Min(Position.X, End.X);
			float max = Math.Max(Position.X, End.X);
			// The span is half-open, so the larger X end itself is outside it.
			return i_fX >= min && i_fX < max;
		}

		public float GetYAtPos(float i_fX)
		{
			// Use the linear equation y = mx + b
			Vector2 dir = End - Position2D;
			// Example: start (0, 10) and End (100, 60) give gradient 0.5, so X 40 gives Y 30.
			float gradient = dir.Y / dir.X;
			float xDist = i_fX - Position.X;
			return (xDist * gradient) + Position.Y;
		}

		#endregion API.

		#region Render

		public override string GetEditorTexture()
		{
			return "Editor\\Objects\\ZipLine";
		}

		public override void RenderDebug()
		{
			base.RenderDebug();

			Renderer renderer = Renderer.Singleton;
			renderer.DrawLine(Position2D, End, Color.Red);
			renderer.DrawCircle(End, 3, Color.Red);
		}

		public override void RenderEditor()
		{
			base.RenderEditor();

			if (Selected)
			{
				RenderDebug();
			}
		}

		public override bool EditProperty(string propertyName, Vector2 mousePos, GameObjectHandle linkedObject)
		{
			if (propertyName == "End")
			{
				// Dragging the End property in the editor places it at the mouse position.
				End = mousePos;
				return true;
			}
			return base.EditProperty(propertyName, mousePos, linkedObject);
		}

		#endregion Render
	}
}
