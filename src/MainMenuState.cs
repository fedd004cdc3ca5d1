/*
 * Runs the main menu shown over PlayState. Init reads saved progress from GameData to set the hint
 * marks, the best score, the upgrade price or cooldown, and the character button. It wires the
 * button handlers and may push the forced first-upgrade state or show the cross-promo. Buttons
 * push transition states. A tap anywhere else that hits no UI hides the menu, and 0.6 s later this
 * state is popped and PlayState starts the game. transitionNow is shared by the upgrade, tap and
 * hide paths so that only one of them can start a transition. Each ForceUpdateLogic places the
 * stars shop button and counts down the upgrade cooldown.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Voodoo.Sauce.Internal.CrossPromo.Models;
using UnityEngine.EventSystems;

public class MainMenuState : DNGameState {
    
    public Text nextUpgradeCooldown;
    public GameObject bestScoreText;
    public GameObject bestScoreCrown;

    public DNButtonUpDownIcon buttonUpgrade;
    public DNButtonUpDownIcon buttonOptions;
    public DNButtonUpDownIcon buttonChallenges;
    public DNButtonUpDownIcon buttonCharacters;
    public DNButtonUpDownIcon buttonBoosters;
    public DNGuiObject buttonNightModeChanger;
    public GameObject tapToStartLabel;
    /// <summary>
    /// Set once the menu starts hiding. OnMouseDown then refuses to start a game. Nothing in this
    /// class sets it back to false.
    /// </summary>
    bool transitionNow = false;
    public SpriteRenderer challengeMark;
    public SpriteRenderer upgradeMark;
    public SpriteRenderer charactersMark;

    /// <summary>
    /// Assigned in Init. OptionsState reads it to turn buttonOptions back when the options overlay
    /// closes.
    /// </summary>
    public static MainMenuState g_instance;

    public Text bestScoreLabel;

    public Text upgradePrice;
    public GameObject priceGameObject;
    public GameObject iconUpgradeUp;
    public Text upgradeNumber;

    public GameObject buttonsGO;

    public DNGuiObject buttonStarsShop;
    
    static bool wasChallengesHint = false;

    public GameObject crossPromo;

    /// <summary>
    /// False while the cooldown label is counting down. Once true, UpdateUpgradesTimer does nothing
    /// more, so OnNextUpgradeTimeReached runs at most once per countdown.
    /// </summary>
    bool nextUpgradeTimeReached = false;

    public override void Init() {
        g_instance = this;

        // The challenge mark is hidden if any one of these holds. For example, a player with 4
        // games played sees no mark even when challenges are open.
        if (GameData.GetInstance().GetChallengesCompleted() == new Challenges().all.Length
            || GameData.GetInstance().GetBestScore() == 0
            || GameData.GetInstance().ChallengePlayed()
            || GameData.GetInstance().GamesPlayed() < 5
            ) {
            challengeMark.gameObject.SetActive(false);
        }
        InitUpgradeButton();


        buttonUpgrade.SetHandler(OnUpgradeTouch);
        buttonOptions.SetHandler(OnOptionsTouch);
        buttonChallenges.SetHandler(OnChallengesTouch);
        buttonBoosters.SetHandler(OnBoostersTouch);
        buttonNightModeChanger.SetHandler(OnChangeNightMode);
        buttonCharacters.SetHandler(OnCharactersTouch);
        

        bestScoreLabel.text = GameData.GetInstance().GetBestScore().ToString();

        // During the tutorial all seven buttons are hidden, which leaves only the tap-to-start
        // path.
        if (GameData.GetInstance().NeedShowTutorial()) {
            buttonUpgrade.gameObject.SetActive(false);
            buttonChallenges.gameObject.SetActive(false);
            buttonOptions.gameObject.SetActive(false);
            buttonNightModeChanger.gameObject.SetActive(false);
            buttonCharacters.gameObject.SetActive(false);
            buttonStarsShop.gameObject.SetActive(false);
            buttonBoosters.gameObject.SetActive(false);
        }

        // The stars shop button is hidden whether or not the tutorial is on.
        buttonStarsShop.gameObject.SetActive(false);

        // forcedBuy becomes true when the forced first-upgrade state is pushed, or when
        // CheckNewCharacterUnlocked returns true while no upgrade is affordable. A true value
        // suppresses the cross-promo below.
        bool forcedBuy = false;
        if (GameData.GetInstance().CanBuyUpgrade()) {
            if (GameData.GetInstance().GetUpgradesPurchased() == 0) {
                forcedBuy = true;
                ForceBuyUpgrade();
            }
            else {
                // The return value is discarded here, so forcedBuy stays false on this branch.
                GameData.GetInstance().CheckNewCharacterUnlocked();
            }
            // Whenever an upgrade is affordable, the challenge mark gives way to the upgrade hint.
            challengeMark.gameObject.SetActive(false);
        }
        else {
            forcedBuy = GameData.GetInstance().CheckNewCharacterUnlocked();
        }

        // Read after the unlock checks above, so a character unlocked during this Init already
        // shows the mark.
        charactersMark.gameObject.SetActive(GameData.GetInstance().HasNewUnplayedCharacter());

        InitCharacterButton();
        

        UpdateLogic(0f);

        if (!forcedBuy && !GameData.GetInstance().NeedShowTutorial()) {
            // The promo sits a quarter of H_DIFF plus 50 units above the centre. For example,
            // H_DIFF 200 gives y = 100.
            crossPromo.transform.localPosition = new Vector3(0f, DNConstants.H_DIFF / 4f + 50f);
            VoodooSauce.ShowCrossPromo(OnSuccessShowCrossPromo, OnFailShowCrossPromo);
        }

        bestScoreCrown.SetActive(true);
        bestScoreText.SetActive(true);
    }

    void OnSuccessShowCrossPromo(AssetModel assetModel) {
    }

    void OnFailShowCrossPromo() {
    }

    /// <summary>
    /// When affordable, it plays a sound, locks the buttons and jumps the icons. After 0.6 s it
    /// runs the hide tweens and the coin animation, and 0.45 s after that GoUpgrades fires, about
    /// 1.05 s in total. Otherwise it only shows a toast.
    /// </summary>
    public void OnUpgradeTouch() {
        if (GameData.GetInstance().CanBuyUpgrade()) {
            DNSoundManager.GetInstance().PlaySound("buy_upgrade", 0.6f);
            DisableAllButtons();
            transitionNow = true;

            iconUpgradeUp.transform.DOLocalJump(iconUpgradeUp.transform.localPosition, 30, 1, 0.3f).SetEase(Ease.Linear);
            upgradeNumber.transform.DOLocalJump(upgradeNumber.transform.localPosition, 30, 1, 0.3f).SetEase(Ease.Linear);

            AddGameObject(new DNTimer(() => {
                KillTweensRunHideAnim();
                AddGameObject(new DNTimer(GoUpgrades, 0.45f, 1));
                PlayState.GetInstance().AnimateCoinsForBuyUprade();
            }, 0.6f, 1));

            // The label shows the next count at once (3 purchased shows 4). The purchase itself
            // only happens later, in GoUpgrades.
            upgradeNumber.text = (GameData.GetInstance().GetUpgradesPurchased() + 1).ToString();
        }
        else {
            ToastText("星星数量不足");
        }
    }

    /// <summary>
    /// BuyUpgrade is called here, after this state is popped, and its result is handed to
    /// PlayState's upgrade animation.
    /// </summary>
    void GoUpgrades() {
        DNStateManager.GetInstance().PopState();
        PlayState.GetInstance().ShowUpgradeAnimation(GameData.GetInstance().BuyUpgrade());
    }

    void OnTopTouch() {
        AchievementsManager.GetInstance().ShowLeaderboardsUI();
    }

    void OnChallengesTouch() {
        DNStateManager.GetInstance().PushState<MainMenuToChallengesTransitionState>();
    }

    void OnBoostersTouch() {
        DNStateManager.GetInstance().PushState<MainMenuToBoostersTransitionState>();
    }

    void OnStarsShopTouch() {
        DNSoundManager.GetInstance().PlaySound("click", 1f);
        DNStateManager.GetInstance().PushState<MainMenuToStarsShopTransitionState>();
    }

    void OnCharactersTouch() {
        DNStateManager.GetInstance().PushState<MainMenuToCharactersTransitionState>();
    }

    void OnOptionsTouch() {
        // Turns the button by -90° and moves it one unit forward in z. OptionsState.OnMouseDown
        // turns it +90° and moves it back.
        buttonOptions.transform.DORotate(new Vector3(0f, 0f, -90f), 0.5f, RotateMode.WorldAxisAdd);
        buttonOptions.transform.localPosition += new Vector3(0f, 0f, -1f);

        DNStateManager.GetInstance().PushState("prefabs/states/optionsstate");
    }

    /// <summary>
    /// Returns true when base handling or a UI raycast takes the touch. It returns false in every
    /// other case, including the one that starts the game.
    /// </summary>
    public override bool OnMouseDown(Vector2 pos) {
        if (base.OnMouseDown(pos)) {
            return true;
        }

        // Taps in the bottom 120 units are ignored. For example, with SCREEN_HEIGHT 1920, any tap
        // below y = -840 is ignored.
        if (pos.y < -DNConstants.SCREEN_HEIGHT / 2f + 120f) {
            return false;
        }

        // The raycast uses Input.mousePosition, not pos, because EventSystem raycasts work in
        // screen pixels. Any UI hit counts as consumed, so buttons never also start the game.
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.pointerId = -1;
        pointerData.position = Input.mousePosition;
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, hits);
        if (hits.Count > 0) {
            return true;
        }

        // Checked after the UI hit test, so taps that come during a running transition fall
        // through and do nothing.
        if (transitionNow) {
            return false;
        }

        KillTweensRunHideAnim();
        
        // The game starts 0.6 s later, after the hide tweens. Both analytics events are sent right
        // away.
        AddGameObject(new DNTimer(RunGame, 0.6f, 1));
        StatisticsManager.GetInstance().Report("run endless game");
        GameAnalyticsSDK.Events.GA_Progression.NewEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "game_in_endless_mode", null);

        return false;
    }

    void KillTweensRunHideAnim() {
        transitionNow = true;
        RunHideGuiTweens();
    }

    void RunGame() {
        DNStateManager.GetInstance().PopState();
        PlayState.GetInstance().RunGame();
    }

    public override void OnAndroidBackTouch() {
        DNStateManager.GetInstance().PushState("prefabs/states/quitstate");
    }

    void ForceBuyUpgrade() {
        DNStateManager.GetInstance().PushState("prefabs/states/forcedbuyfirstupgradestate");
        tapToStartLabel.SetActive(false);
    }

    /// <summary>
    /// Repaints this state's hierarchy and PlayState's hierarchy, each only if it carries a Canvas,
    /// and then lets PlayState switch the mode. The report reads IsNightMode after PlayState's
    /// handler has run.
    /// </summary>
    void OnChangeNightMode() {
        if (GetComponent<Canvas>()) {
            RunPainter(this.transform);
        }

        if (PlayState.GetInstance().GetComponent<Canvas>()) {
            RunPainter(PlayState.GetInstance().transform);
        }

        PlayState.GetInstance().HideGameplayElements();
        PlayState.GetInstance().OnChangeNightMode();

        if (GameData.GetInstance().IsNightMode()) {
            StatisticsManager.GetInstance().Report("set night mode");
        }
        else {
            StatisticsManager.GetInstance().Report("set day mode");
        }
    }

    /// <summary>
    /// Walks all descendants depth first. On each child it runs every NightModePainter, then every
    /// NightModeSpriteChanger, then recurses. The transform passed in is not itself processed.
    /// </summary>
    void RunPainter(Transform transform) {
        if (transform.childCount > 0) {
            foreach (Transform child in transform) {
                NightModePainter[] painters = child.GetComponents<NightModePainter>();
                foreach (NightModePainter painter in painters) {
                    painter.Run();
                }
                NightModeSpriteChanger[] spriteChangers = child.GetComponents<NightModeSpriteChanger>();
                foreach (NightModeSpriteChanger changer in spriteChangers) {
                    changer.Run();
                }

                RunPainter(child.transform);
            }
        }
    }

    public void InitCharacterButton() {
        int charId = GameData.GetInstance().GetCurrentCharacterID();

        // The default free character (id 0, not paid) keeps its sprite and gets a fixed colour
        // with the icon turned 180°.
        if (charId == 0 && !GameData.GetInstance().IsPaidCharacter()) {
            buttonCharacters.stateUp.color = DNUtils.ToUnityColor(0x9175D9);
            // The pressed colour is the up colour plus 0.1 on each RGB channel, so it is slightly
            // lighter.
            buttonCharacters.stateDown.color = buttonCharacters.stateUp.color + new Color(0.1f, 0.1f, 0.1f);
            buttonCharacters.icon.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
            return;
        }

        buttonCharacters.icon.sprite = Shapes.GetInstantce().GetIconSpriteOfShape(charId, GameData.GetInstance().IsPaidCharacter());
        // The icon is scaled to fit an 80×80 box. For example, bounds of 160×100 give factors 0.5
        // and 0.8, and the smaller one, 0.5, is used.
        float coeffx = 80f / buttonCharacters.icon.bounds.size.x;
        float coeffy = 80f / buttonCharacters.icon.bounds.size.y;
        buttonCharacters.icon.transform.localScale = Vector3.one * Mathf.Min(coeffx, coeffy);
        buttonCharacters.stateUp.color = Shapes.GetInstantce().GetCurrentShape().GetComponent<ShapeController>().buttonColor;
        buttonCharacters.stateDown.color = buttonCharacters.stateUp.color + new Color(0.1f, 0.1f, 0.1f);
    }

    public override void ForceUpdateLogic(float dt) {
        base.ForceUpdateLogic(dt);

        // X is set to the coin group's x, plus the text's x, minus the text's preferred width,
        // minus 40. For example, 300 + 50 − 120 − 40 = 190. Y and z are kept.
        buttonStarsShop.transform.localPosition = new Vector3(
            PlayState.GetInstance().coinsText.transform.parent.transform.localPosition.x
            + PlayState.GetInstance().coinsText.transform.localPosition.x - PlayState.GetInstance().coinsText.preferredWidth - 40f,
            buttonStarsShop.transform.localPosition.y, buttonStarsShop.transform.localPosition.z);

        UpdateUpgradesTimer();
    }

    public override void Cleanup() {
        base.Cleanup();
        // Hides the cross-promo that Init may have shown.
        VoodooSauce.HideCrossPromo();
    }

    void UpdateUpgradesTimer() {
        if (!nextUpgradeTimeReached) {
            // Only Hours is printed, so whole days are dropped. Minutes and seconds are padded to
            // two digits, for example 1:05:09. The text is written before the expiry check below.
            TimeSpan ts = GameData.GetInstance().GetNextUpgradeTime() - DateTime.Now;
            nextUpgradeCooldown.text = ts.Hours + ":" + GameData.To2DigitsString(ts.Minutes) + ":" + GameData.To2DigitsString(ts.Seconds);

            if (DateTime.Now > GameData.GetInstance().GetNextUpgradeTime()) {
                OnNextUpgradeTimeReached();
            }
        }
    }

    void InitUpgradeButton() {
        upgradePrice.text = GameData.GetInstance().GetNextUpgradePrice().ToString();
        upgradeNumber.text = GameData.GetInstance().GetUpgradesPurchased().ToString();

        upgradeMark.gameObject.SetActive(false);
        priceGameObject.SetActive(false);
        nextUpgradeCooldown.gameObject.SetActive(false);

        // The cooldown applies only while the next upgrade time is in the future and
        // AB_UPGRADES_COOLDOWN is set. When the price is -1, neither the cooldown label nor the
        // price is shown.
        if (GameData.GetInstance().GetNextUpgradeTime() > DateTime.Now && DNConstants.AB_UPGRADES_COOLDOWN) {
            priceGameObject.SetActive(false);
            nextUpgradeCooldown.gameObject.SetActive(GameData.GetInstance().GetNextUpgradePrice() != -1);
            nextUpgradeTimeReached = false;
        }
        else {
            // With no cooldown, the price shows at once, and the button is highlighted if the
            // coins are enough.
            nextUpgradeTimeReached = true;
            priceGameObject.SetActive(GameData.GetInstance().GetNextUpgradePrice() != -1);

            if (GameData.GetInstance().EnoughCoinsForUpgrade()) {
                HighlightUpgradeButton();
            }
        }
    }

    /// <summary>
    /// Switches from the countdown to the price display, the same way the no-cooldown branch of
    /// InitUpgradeButton does.
    /// </summary>
    void OnNextUpgradeTimeReached() {
        nextUpgradeTimeReached = true;
        priceGameObject.SetActive(GameData.GetInstance().GetNextUpgradePrice() != -1);
        nextUpgradeCooldown.gameObject.SetActive(false);

        if (GameData.GetInstance().EnoughCoinsForUpgrade()) {
            HighlightUpgradeButton();
        }
    }

    void HighlightUpgradeButton() {
        // Adds a new scale-hint animator that starts at 0.7 scale after 0.5 s, and turns on the
        // upgrade mark.
        var animator = buttonUpgrade.gameObject.AddComponent<DNAnimatorShowScaleHint>();
        animator.scaleStartValue = 0.7f;
        animator.delay = 0.5f;
        upgradeMark.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows an Android Toast through JNI. makeText and show are posted with runOnUiThread, because
    /// Android toasts must be created on the UI thread.
    /// </summary>
    private void ToastText(string str) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            Toast.CallStatic<AndroidJavaObject>("makeText", context, str, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
        }));
    }
}
