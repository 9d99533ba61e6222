using Microsoft.Xna.Framework;

namespace Paris.AnimationData
{
    /// <summary> Lists all attackbox data...</summary>
    public static class BloodAnimListData
    {
        #region Attackboxdata

        /// <summary>Atackboxdata</summary>
        public static readonly Rectangle[] ATTACKBOX_INFO = 
        {
            new Rectangle(0, 0, 0, 0),//0
            new Rectangle(0, 0, 0, 0),//1
            new Rectangle(0, 0, 0, 0),//2
            new Rectangle(0, 0, 0, 0),//3
            new Rectangle(0, 0, 0, 0),//4
        };
        #endregion

        

    }
}
