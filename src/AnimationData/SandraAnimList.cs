/*
 * Names three animation states valued 0 through 2: Idle, Action and Dead.
 */
using System;

namespace Paris.AnimationData
{
    public enum SandraAnimList
    {
        Idle,
        Action,
        Dead
    }
}
