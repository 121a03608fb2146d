/// <summary>
/// Other names of FRTextContainer.TextID entries, as some screens use them.
/// </summary>
public static class TextId
{
    /// <summary>
    /// OK and BTN_OK are the same entry, as are several pairs below, so they compare equal; one
    /// switch cannot take both of a pair as case labels.
    /// </summary>
    public const int OK = (int)FRTextContainer.TextID.OK;
    public const int BTN_OK = (int)FRTextContainer.TextID.OK;
    /// <summary>
    /// This and ERROR_LOADING_GHOST_TITLE both give the ghost-load popup's title;
    /// ERROR_LOADING_GHOST and ERROR_LOADING_GHOST_DESC both give its body.
    /// </summary>
    public const int COULD_NOT_LOAD_GHOST = (int)FRTextContainer.TextID.ERROR_POPUP_GHOST_LOAD_TITLE;
    public const int ERROR_LOADING_GHOST = (int)FRTextContainer.TextID.ERROR_POPUP_GHOST_LOAD_BODY;
    public const int ERROR_LOADING_GHOST_TITLE = (int)FRTextContainer.TextID.ERROR_POPUP_GHOST_LOAD_TITLE;
    public const int ERROR_LOADING_GHOST_DESC = (int)FRTextContainer.TextID.ERROR_POPUP_GHOST_LOAD_BODY;
    public const int INVITE_DESCRIPTION = (int)FRTextContainer.TextID.INVITE_FRIENDS_TEXT;
    public const int CHALLENGE_TEXT = (int)FRTextContainer.TextID.CHALLENGE_PANEL_NEW_CHALLENGE_TEXT;
    public const int CHALLENGE_RANK_TEXT = (int)FRTextContainer.TextID.CHALLENGE_PANEL_CHALLENGER_RANK_TEXT;
}
