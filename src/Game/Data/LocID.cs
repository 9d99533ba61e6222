namespace Paris.Game.Data
{
    /// <summary>
    /// Ids of the strings in LocData; Count means "no string".
    /// </summary>
    public enum LocID
    {
        mnuConfirm = 16,
        mnuBack,
        mnuHelp,
        mnuYes,
        mnuNo,
        mnuOn,
        mnuOff,
        mnuVibration,
        mnuAllowDoubleTapToRoll,
        Count
    }
}
