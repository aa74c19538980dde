/// <summary>
/// Event identifiers; None is fixed at -1, so StartPatch is 0 and each later member is one higher,
/// up to RewardedVideoAD.
/// </summary>
public enum GameEventType
{
	None = -1,

    StartPatch,
    EndPatch,

    RewardMessage,
    Reward,

    Game_Home,
    Game_Retry,
    Game_Next,
    Game_Pause,

    TUTORIAL_INTRO,
    UpdateHintCount,
    TUTORIAL_MOVE_OK,
    SHOW_TUTORIAL_CLICK,
    HIDE_TUTORIAL_CLICK,
	ReShowUI,
	Hint_On,
	Hint_Off,
	SHOW_TUTORIAL_HINT,
	CLICK_TUTORIAL_HINT,

    RewardedVideoAD,            // 리워드 광고
}
