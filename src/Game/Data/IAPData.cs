/*
 * Lists the game's in-app purchases, each with a display name, its IAP enum value stored as an
 * int, and an id string.
 */
using System.Collections.Generic;

namespace Paris.Game.Data
{
    public static class IAPData
    {
        public class IAPInfo
        {
            public string name;
            public int iapType;
            public string id;
        }

        /// <summary>Index = IAP.</summary>
        public static readonly List<IAPInfo> IAP_INFO = new List<IAPInfo>
        {
            new IAPInfo { name = "Backer Knife", iapType = (int)IAP.BackerKnife, id = "backer_knife" },
            new IAPInfo { name = "Backer Knife and Gun", iapType = (int)IAP.BackerKnifeGun, id = "backer_knife_gun" },
        };
    }
}
