/*
 * Holds path-like string keys, one for each game state, which the state code passes to
 * DNStateManager.ChangeState and PushState. They are const fields, so each use is fixed at compile
 * time. The class has no access modifier, so it is only visible inside its own assembly.
 */
using UnityEngine;

class States{
    /// <summary>
    /// Leaving AR sets PLAY_STATE and then pushes MAIN_MENU_STATE above it.
    /// </summary>
    public const string PLAY_STATE = "prefabs/states/playstate";
    /// <summary>
    /// Both the surface-finding screen and the AR lose screen switch to this state to start a
    /// round.
    /// </summary>
    public const string AR_PLAY_STATE = "prefabs/states/ar_playstate";
	public const string MAIN_MENU_STATE = "prefabs/states/mainmenustate";
	public const string OPTIONS_STATE = "prefabs/states/optionsstate";
	public const string LOSE_STATE = "prefabs/states/losestate";
	public const string CREDITS_STATE = "prefabs/states/creditsstate";
	public const string PAUSE_STATE = "prefabs/states/pausestate";
	public const string GIFT_STATE = "prefabs/states/giftstate";
	public const string CONTINUE_FOR_ADS_STATE = "prefabs/states/continueforadsstate";
	public const string QUIT_STATE = "prefabs/states/quitstate";
	public const string RATE_STATE = "prefabs/states/ratestate";
	public const string SELECT_CHALLENGE_STATE = "prefabs/states/selectchallengestate";
	public const string SELECT_CHARACTER_STATE = "prefabs/states/selectcharacterstate";
    public const string MESSAGE_STATE = "prefabs/states/messagestate";
    public const string CHALLENGE_DESCRIPTION_STATE = "prefabs/states/challengedescriptionstate";
    public const string CHARACTER_DESCRIPTION_STATE = "prefabs/states/characterdescriptionstate";
    public const string TAP_TO_CONTINUE_STATE = "prefabs/states/taptocontinuestate";
    public const string TUTORIAL_ANIMATION_STATE = "prefabs/states/tutorialanimationstate";
    public const string FORCED_BUY_FIRST_UPGRADE_STATE = "prefabs/states/forcedbuyfirstupgradestate";
    public const string CHARACTER_UNLOCK_STATE = "prefabs/states/characterunlockstate";
    public const string WANT_TO_BE_NOTIFIED_STATE = "prefabs/states/wanttobenotifiedstate";
	public const string CHEAT_STATE = "prefabs/states/cheatstate";
	public const string BOOSTERS_STATE = "prefabs/states/boostersstate";
    public const string DAILY_CHALLENGE_REWARD_STATE = "prefabs/states/dailychallengerewardstate";
    public const string DAILY_REWARD_STATE = "prefabs/states/dailyrewardstate";
    public const string BOOSTERS_SHOP_STATE = "prefabs/states/boostersshopstate";
    public const string COINS_SHOP_STATE = "prefabs/states/coinsshopstate";
    public const string FORCE_SHOW_CHALLENGES_STATE = "prefabs/states/forceshowchallengesstate";
    /// <summary>
    /// The AR screens have their own keys, separate from the regular lose state.
    /// </summary>
    public const string AR_LOSE_STATE = "prefabs/states/ar_losestate";
    public const string FIND_SURFACE_STATE = "prefabs/states/findsurfacestate";
}
