// Stand-in for the missing Paris engine: ParisMath, the math helpers (random, clamps, angles, vector and rectangle conversions).
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;

namespace Paris
{
    public static class ParisMath
    {
        public const float FullCircle = MathHelper.TwoPi;
        public const float PIOn2 = MathHelper.PiOver2;
        public const float PIOn4 = MathHelper.PiOver4;

        private static Random msRandom = new Random();

        public static void Randomize(int i_iSeed)
        {
            msRandom = new Random(i_iSeed);
        }

        /// <summary>Random integer in [min, max], both included.</summary>
        public static int GetRandom(int i_iMin, int i_iMax)
        {
            return msRandom.Next(i_iMin, i_iMax + 1);
        }

        /// <summary>Random float in [0, 1).</summary>
        public static float GetRandom()
        {
            return (float)msRandom.NextDouble();
        }

        /// <summary>Random point inside the rectangle.</summary>
        public static Vector2 GetRandom(Rectangle i_zone)
        {
            return new Vector2(i_zone.X + GetRandom() * i_zone.Width, i_zone.Y + GetRandom() * i_zone.Height);
        }

        /// <summary>The direction turned by a random angle in [-spread, spread] (radians), same length.</summary>
        public static Vector3 GetRandom(Vector3 i_vDirection, float i_fSpread)
        {
            float angle = Angle(i_vDirection) + (GetRandom() * 2.0f - 1.0f) * i_fSpread;
            return Vector3FromAngle(angle) * i_vDirection.Length();
        }

        public static int Clamp(int i_iValue, int i_iMin, int i_iMax)
        {
            return Math.Min(Math.Max(i_iValue, i_iMin), i_iMax);
        }

        public static float Clamp(float i_fValue, float i_fMin, float i_fMax)
        {
            return Math.Min(Math.Max(i_fValue, i_fMin), i_fMax);
        }

        public static bool Contains(Rectangle i_zone, Vector2 i_vPoint)
        {
            return i_zone.Contains(i_vPoint);
        }

        public static float DegreeToRadian(float i_fDegrees)
        {
            return MathHelper.ToRadians(i_fDegrees);
        }

        public static float Angle(Vector2 i_vDir)
        {
            return (float)Math.Atan2(i_vDir.Y, i_vDir.X);
        }

        public static float Angle(Vector3 i_vDir)
        {
            return (float)Math.Atan2(i_vDir.Y, i_vDir.X);
        }

        public static Vector2 Vector2FromAngle(float i_fAngle)
        {
            return new Vector2((float)Math.Cos(i_fAngle), (float)Math.Sin(i_fAngle));
        }

        public static Vector3 Vector3FromAngle(float i_fAngle)
        {
            return new Vector3((float)Math.Cos(i_fAngle), (float)Math.Sin(i_fAngle), 0.0f);
        }

        public static Point ToPoint(Vector3 i_v)
        {
            return new Point((int)Math.Round(i_v.X), (int)Math.Round(i_v.Y));
        }

        public static Vector2 ToVector2(Vector3 i_v)
        {
            return new Vector2(i_v.X, i_v.Y);
        }

        public static Vector2 ToVector2(Point i_p)
        {
            return new Vector2(i_p.X, i_p.Y);
        }

        public static Vector3 ToVector3(Vector2 i_v)
        {
            return new Vector3(i_v, 0.0f);
        }

        public static Vector3 ToVector3(Point i_p)
        {
            return new Vector3(i_p.X, i_p.Y, 0.0f);
        }

        public static Rectangle Offset(Rectangle i_rect, Vector2 i_vOffset)
        {
            return new Rectangle(i_rect.X + (int)i_vOffset.X, i_rect.Y + (int)i_vOffset.Y, i_rect.Width, i_rect.Height);
        }

        public static Rectangle Offset(Rectangle i_rect, Vector3 i_vOffset)
        {
            return Offset(i_rect, ToVector2(i_vOffset));
        }

        /// <summary>The rectangle moved to the owner's position (BreakableObject calls it as rect.Offset(this)).</summary>
        public static Rectangle Offset(this Rectangle i_rect, GameObject2d i_owner)
        {
            return Offset(i_rect, i_owner.Position);
        }
    }
}
