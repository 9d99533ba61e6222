// Stand-in for the missing Paris engine: damage dealt by attack boxes (amount, owner, type and a hit id).
using System;
using Paris.Engine;
using Paris.Engine.Messaging;

namespace Paris.Damage
{
    [Flags]
    public enum DamageType
    {
        Null = 0,
        Normal = 1,
        Annoying = 2,
    }

    public class DamageInfo
    {
        private static int lastID;

        public GameObject2d Owner { get; set; }
        public float Damage { get; set; }
        public DamageType TypeOfDamage { get; set; }

        /// <summary>Id of the hit; a victim takes each id once.</summary>
        public int DamageID { get; private set; }

        public DamageInfo(GameObject2d owner, float damage, DamageType type)
        {
            Owner = owner;
            Damage = damage;
            TypeOfDamage = type;
            RefreshID();
        }

        /// <summary>Make the next hit a new one.</summary>
        public void RefreshID()
        {
            DamageID = ++lastID;
        }
    }

    public class DamageExtraInfo : MessageExtraInfo
    {
        public DamageExtraInfo(DamageInfo info, Actor2d victim)
        {
        }
    }
}
