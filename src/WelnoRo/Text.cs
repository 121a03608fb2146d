/*
 * Holds the tutorial's text ids as int constants, each cast from one FRTextContainer.TextID entry.
 * Callers can pass them straight to int-taking text lookups such as MasterText.GetText.
 */
namespace WelnoRo
{
    /// <summary>
    /// Tutorial names of FRTextContainer.TextID entries (TutorialScreen).
    /// </summary>
    public static class Text
    {
        public const int MASTERTEXT_GAME_TUTORIAL_TAP_LEFTTURN = (int)FRTextContainer.TextID.TUTORIAL_TAP_LEFT_TURN;
        public const int MASTERTEXT_GAME_TUTORIAL_TAP_RIGHTTURN = (int)FRTextContainer.TextID.TUTORIAL_TAP_RIGHT_TURN;
        /// <summary>
        /// BOOST_INTRO maps to the pickup entry and BOOST_USE to the activate entry; further down,
        /// HARD_TURN maps to the long-turn entry.
        /// </summary>
        public const int MASTERTEXT_GAME_TUTORIAL_BOOST_INTRO = (int)FRTextContainer.TextID.TUTORIAL_BOOSTERS_PICKUP;
        public const int MASTERTEXT_GAME_TUTORIAL_BOOST_USE = (int)FRTextContainer.TextID.TUTORIAL_BOOSTERS_ACTIVATE;
        public const int MASTERTEXT_GAME_TUTORIAL_SHORTCUT = (int)FRTextContainer.TextID.TUTORIAL_SHORTCUT;
        public const int MASTERTEXT_GAME_TUTORIAL_CHECKPOINT = (int)FRTextContainer.TextID.TUTORIAL_CHECKPOINT;
        public const int MASTERTEXT_GAME_TUTORIAL_HARD_TURN = (int)FRTextContainer.TextID.TUTORIAL_LONG_TURN;
    }
}
