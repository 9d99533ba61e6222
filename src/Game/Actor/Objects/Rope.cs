/*
 * Simulates a rope as a chain of 2D points, using Verlet integration and distance relaxation, and
 * draws it as line segments. Init must run first, because it fills both point lists that every
 * other method indexes. ApplyCurve or SetPositions then place the points, and each Tick advances
 * the simulation using the current and previous position of every point. Whatever ApplyCurve
 * writes becomes a rope at rest, since it sets the previous positions equal to the current ones.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine.Graphics;

namespace Paris.Game.Actor.Objects
{
    public class Rope
    {
        #region Fields

        public List<Vector2> points         = new List<Vector2>();
        /// <summary>
        /// Each point's position from the previous step; the difference from points acts as its
        /// velocity in the Verlet step.
        /// </summary>
        public List<Vector2> pointsOld      = new List<Vector2>();
        int  pointCount                     = 20; 
                
        #endregion

        #region Construction

        public Rope( int pointCount )
        {
            this.pointCount = pointCount;
        }
        
        #endregion

        #region Properties
        
        /// <summary>
        /// Only X and Y are used, as an acceleration applied to every point.
        /// </summary>
        public Vector3 Gravity { get; set; }
        
        #endregion

        #region Methods

        public void Init()
        {
            for (int i = 0; i < pointCount; i++)
            {
                points.Add(new Vector2());
                pointsOld.Add(new Vector2());
            }
        }

        public void Reset()
        {
            Gravity = Paris.Game.Data.PlayerSettings.GRAVITY_MAX;

            // Lays the points out in a horizontal row spaced 5 apart, starting at (105,100), then
            // (110,100), and so on.
            Vector3 pos = new Vector3(100, 100, 0);

            for (int i = 0; i < pointCount; i++)
            {
                pos.X += 5;
                points[i] = ParisMath.ToVector2(pos);
                // Copying the position into pointsOld leaves the points with zero velocity.
                pointsOld[i] = points[i];
            }
        }

        /// <summary>
        /// Only the two end points move; the inner points reach them through later relaxation.
        /// </summary>
        public void SetPositions(Vector2 i_vStart, Vector2 i_vEnd)
        {
            points[0] = i_vStart;
            points[pointCount-1] = i_vEnd;
        }

        public void ApplyCurve(Vector2 i_vStart, Vector2 i_vEnd, float i_fIntensity)
        {
            if (pointCount == 0) 
                return;

            Vector2 vTransRate = i_vEnd - i_vStart;

            // Short spans or zero intensity give a straight line; with 5 points from (0,0) to
            // (10,0), points land at x = 0, 2.5, 5, 7.5 and 10.
            if (vTransRate.Length() < 24.0f || i_fIntensity == 0)
            {
                // Linear.
                for (int i = 0; i < pointCount; i++)
                {
                    float fRate = (float)i / (float)(pointCount - 1);
                    Vector2 vPos = i_vStart + fRate * vTransRate;
                    pointsOld[i] = points[i] = vPos;
                }
            }
            else
            {
                //Catmul-Curved.
                Vector2 v1 = i_vStart + vTransRate * 0.6f;
                // Finds a unit vector perpendicular to the span, flipped when the end lies to the
                // right of the start, so the bend direction depends on which way the rope points.
                Vector2 v1i = Vector2.Normalize(ParisMath.Vector2FromAngle(ParisMath.Angle(i_vEnd - v1) + (float)Math.PI * 0.5f));
                if (i_vEnd.X > i_vStart.X) v1i *= -1.0f;
                // The control point is pushed sideways by span length times intensity; a larger
                // intensity gives a deeper curve.
                Vector2 v1p = (v1 + (v1i * vTransRate.Length() * i_fIntensity));

                Vector2 v2 = i_vStart + vTransRate * 0.4f;
                Vector2 v2i = Vector2.Normalize(ParisMath.Vector2FromAngle(ParisMath.Angle(i_vEnd - v2) + (float)Math.PI * 0.5f));
                if(i_vEnd.X > i_vStart.X) v2i *= -1.0f;
                Vector2 v2p = (v2 + (v2i * vTransRate.Length() * i_fIntensity));

                for (int i = 0; i < pointCount; i++)
                {
                    // Catmull-Rom runs from i_vStart to i_vEnd, with v1p and v2p shaping the
                    // tangents at the two ends.
                    Vector2 vGeneratedPos = Vector2.CatmullRom( v1p, i_vStart, i_vEnd, v2p, (float)i / (float)(pointCount - 1) );
                    pointsOld[i] = points[i] = vGeneratedPos;
                }
            }

        }

        protected void Simulate(float deltaTime)
        {
            for (int i = 0; i < pointCount; i++)
            {
                Vector2 old = points[i];
                points[i] = ApplyUnitaryVerletIntegration(points[i], pointsOld[i], deltaTime);
                pointsOld[i] = old;
            }

            //relax the distances.
            for (int r = 0; r < 10; r++)
            {
                // Forward pass: each point is pulled toward the point before it.
                for (int i = 0; i < pointCount; i++)
                {
                    if (i > 0)
                    {
                        Vector2 prev = points[i - 1];
                        points[i] = ApplyUnitaryDistanceRelaxation(points[i], prev, 2);
                    }
                }

                for (int i = 0; i < pointCount; i++)
                {
                    if (i > 0)
                    {
                        // Backward pass: with 20 points, the first step pulls point 18 toward
                        // point 19, spreading the corrections from the other end.
                        Vector2 prev = points[pointCount - i];
                        points[pointCount-1 - i] = ApplyUnitaryDistanceRelaxation(points[pointCount-1-i], prev, 2);
                    }
                }
            }
        }

        private Vector2 ApplyUnitaryVerletIntegration(Vector2 item, Vector2 old, float deltaTime)
        {
            // Verlet step: new = 2·current − previous + gravity·dt², so velocity is implied by the
            // two stored positions.
            item.X = (2.0f * item.X) - old.X + (Gravity.X * deltaTime * deltaTime);
            item.Y = (2.0f * item.Y) - old.Y + (Gravity.Y * deltaTime * deltaTime);

            return item;
        }

        private Vector2 ApplyUnitaryDistanceRelaxation(Vector2 item, Vector2 from, float targettedLength)
        {
            float distX = item.X - from.X;
            float distY = item.Y - from.Y;

            double length = Math.Sqrt((distX * distX) + (distY * distY));

            // Only stretched links are corrected, so the rope can go slack but cannot lengthen
            // past the target; the length check also avoids dividing by zero.
            if (length > targettedLength && length != 0)
            {
                // Moves the point by half the excess along the link, closing half the gap on each
                // pass.
                item.X -= (float)((length - targettedLength) * (distX / length) * 0.5f);
                item.Y -= (float)((length - targettedLength) * (distY / length) * 0.5f);
            }

            return item;
        }

        public void Tick(float deltaTime)
        {
            Simulate(deltaTime);
        }
        
        public Vector2 GetRopePosAtLink(int i_link)
        {
            return points[i_link];
        }

        public void Render(Color i_color)
        {
            Renderer r = Renderer.Singleton;

            for (int i = 0; i < pointCount - 1; i++)
            {
                r.DrawLine(points[i], points[i + 1], 2, i_color);
            }
        }

        public void Render(Color i_color, float i_fRenderPriorityFirstHalf, float i_fRenderPrioritySecondHalf)
        {
            Renderer r = Renderer.Singleton;

            for (int i = 0; i < pointCount - 1; i++)
            {
                // Segments in the first half of the chain use the first priority; with 20 points,
                // segments 0–9 use it and segments 10–18 use the second.
                r.DrawLine(points[i], points[i + 1], 2, i_color, (i < pointCount / 2) ? i_fRenderPriorityFirstHalf : i_fRenderPrioritySecondHalf);
            }
        }

        #endregion
    }

}
