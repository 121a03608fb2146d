/// <summary>
/// Game-over names of FRTextContainer.TextID entries.
/// </summary>
public class MasterTextData
{
    /// <summary>
    /// Each constant casts a FRTextContainer.TextID value to int at compile time, so these names
    /// can be used wherever an int text id is taken, such as MasterText.GetText.
    /// </summary>
    public static class ID
    {
        public const int ST_POSTFIX_1 = (int)FRTextContainer.TextID.FIRST_PLACE_SUFFIX;
        public const int ST_POSTFIX_2 = (int)FRTextContainer.TextID.SECOND_PLACE_SUFFIX;
        public const int ST_POSTFIX_3 = (int)FRTextContainer.TextID.THIRD_PLACE_SUFFIX;
        public const int ST_POSTFIX_4 = (int)FRTextContainer.TextID.OTHER_PLACE_SUFFIX;
        public const int ST_END_PLACE_POSTFIX = (int)FRTextContainer.TextID.GAME_OVER_POSITION;
        public const int ST_GAME_OVER_COIN_BONUS = (int)FRTextContainer.TextID.GAME_OVER_WIN_COIN;
    }
}
