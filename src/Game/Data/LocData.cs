/*
 * Maps string ids to text for each language. LANGUAGES holds one dictionary per language,
 * LANGUAGES_NAMES gives the code of each in the same order, and LANGAGES_FONT_LIST gives each one
 * the same FontData.FONT_LIST. The three arrays are matched by index, so adding a language means
 * adding an entry to each of them at the same position. Ids are ints; some come from LocID and
 * others are written as bare numbers.
 */
using System.Collections.Generic;

namespace Paris.Game.Data
{
    /// <summary>
    /// The game's strings by id, one table per language (index = Languages).
    /// </summary>
    public static class LocData
    {
        /// <summary>
        /// The tables list the same 23 ids in the same order; an id missing from one table makes an
        /// indexer lookup throw KeyNotFoundException for that language. Keys 16 to 24 come from
        /// LocID (mnuConfirm is 16 and the rest count up by one), so bare numbers must stay outside
        /// that range: an entry such as { 16, ... } beside mnuConfirm would make Dictionary.Add in
        /// the collection initialiser throw ArgumentException, failing the static initialisation of
        /// LocData.
        /// </summary>
        public static readonly Dictionary<int, string>[] LANGUAGES = new Dictionary<int, string>[]
        {
            new Dictionary<int, string>
            {
                { 9, "Change Filter" },
                { 10, "Name" },
                { 11, "Score" },
                { 12, "Loading..." },
                { 14, "Create Game" },
                { 15, "Join Game" },
                { (int)LocID.mnuConfirm, "Confirm" },
                { (int)LocID.mnuBack, "Back" },
                { (int)LocID.mnuHelp, "Help" },
                { (int)LocID.mnuYes, "Yes" },
                { (int)LocID.mnuNo, "No" },
                { (int)LocID.mnuOn, "On" },
                { (int)LocID.mnuOff, "Off" },
                { (int)LocID.mnuVibration, "Vibration" },
                { (int)LocID.mnuAllowDoubleTapToRoll, "Allow double tap to roll" },
                { 898, "Resume" },
                { 901, "Leaderboards" },
                { 902, "Achievements" },
                { 904, "Unlock Full Game" },
                { 905, "Exit Game" },
                { 1266, "Leave Game" },
                { 3561, "Unlocked" },
                { 3575, "Help & Options" },
            },
            new Dictionary<int, string>
            {
                { 9, "Changer de filtre" },
                { 10, "Nom" },
                { 11, "Score" },
                { 12, "Chargement..." },
                { 14, "Créer une partie" },
                { 15, "Rejoindre une partie" },
                { (int)LocID.mnuConfirm, "Confirmer" },
                { (int)LocID.mnuBack, "Retour" },
                { (int)LocID.mnuHelp, "Aide" },
                { (int)LocID.mnuYes, "Oui" },
                { (int)LocID.mnuNo, "Non" },
                { (int)LocID.mnuOn, "Oui" },
                { (int)LocID.mnuOff, "Non" },
                { (int)LocID.mnuVibration, "Vibration" },
                { (int)LocID.mnuAllowDoubleTapToRoll, "Double appui pour rouler" },
                { 898, "Reprendre" },
                { 901, "Classements" },
                { 902, "Succès" },
                { 904, "Débloquer le jeu complet" },
                { 905, "Quitter le jeu" },
                { 1266, "Quitter la partie" },
                { 3561, "Débloqué" },
                { 3575, "Aide et options" },
            },
            new Dictionary<int, string>
            {
                { 9, "フィルター切替" },
                { 10, "名前" },
                { 11, "スコア" },
                { 12, "ロード中..." },
                { 14, "ゲームを作成" },
                { 15, "ゲームに参加" },
                { (int)LocID.mnuConfirm, "決定" },
                { (int)LocID.mnuBack, "戻る" },
                { (int)LocID.mnuHelp, "ヘルプ" },
                { (int)LocID.mnuYes, "はい" },
                { (int)LocID.mnuNo, "いいえ" },
                { (int)LocID.mnuOn, "オン" },
                { (int)LocID.mnuOff, "オフ" },
                { (int)LocID.mnuVibration, "振動" },
                { (int)LocID.mnuAllowDoubleTapToRoll, "ダブルタップで転がる" },
                { 898, "再開" },
                { 901, "ランキング" },
                { 902, "実績" },
                { 904, "完全版を購入" },
                { 905, "ゲーム終了" },
                { 1266, "ゲームを抜ける" },
                { 3561, "解除済み" },
                { 3575, "ヘルプとオプション" },
            },
        };

        /// <summary>Language code of each table (LocManager.SetLanguage / LanguageCodeName).</summary>
        public static readonly string[] LANGUAGES_NAMES = new string[] { "en", "fr", "ja" };

        /// <summary>Fonts of each language.</summary>
        public static readonly string[][] LANGAGES_FONT_LIST = new string[][] { FontData.FONT_LIST, FontData.FONT_LIST, FontData.FONT_LIST };
    }
}
