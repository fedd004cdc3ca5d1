/*
 * Builds the menu-side state templates: the main menu, the options column, the quit dialog, the
 * forced first upgrade and the cheat screen. UpgradeButton is the one shared builder, and MainMenu
 * and ForcedBuyFirstUpgrade both call it, so the upgrade button has the same layout in both. Each
 * builder hands child objects straight into the state's fields, in places through out arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using static PrefabKit;

/// <summary>
/// The main menu and the screens it opens over itself. The middle of the menu is left free: a tap
/// there starts a run.
/// </summary>
public static class StatesMenu
{
    /// <summary>The upgrade button's price, number and arrow, shared by the menu and the forced purchase.</summary>
    static DNButtonUpDownIcon UpgradeButton(Transform t, out Text price, out GameObject priceGO, out Text number, out GameObject arrow)
    {
        // The button is built at (-270, -260), 220 by 160. The price label hangs under priceGO, 50
        // below centre, so hiding priceGO hides the price; the number and arrow sit 30 either side
        // of centre at y = 20.
        DNButtonUpDownIcon button = Button<DNButtonUpDownIcon>(t, "buttonUpgrade", -270, -260, 220, 160);
        priceGO = Child(button.transform, "price", 0, -50);
        price = Label(priceGO.transform, "upgradePrice", 0, 0);
        number = Label(button.transform, "upgradeNumber", 30, 20);
        arrow = Sprite(button.transform, "iconUpgradeUp", -30, 20, 40, 40).gameObject;
        return button;
    }

    [ResourcePath(States.MAIN_MENU_STATE)]
    static GameObject MainMenu()
    {
        MainMenuState menu = State<MainMenuState>("mainmenustate");
        Transform t = menu.transform;
        menu.buttonNightModeChanger = Button<DNButtonLight>(t, "buttonNightModeChanger", -420, 800, 120, 120);
        menu.buttonStarsShop = Button<DNButtonUpDownIcon>(t, "buttonStarsShop", 0, 830, 80, 80);
        menu.bestScoreCrown = Sprite(t, "bestScoreCrown", 0, 650, 80, 60).gameObject;
        // Painted adds the night mode repaint only to the BEST text, the best score and the
        // tap-to-start label; the upgrade texts here keep their colour.
        menu.bestScoreText = Painted(Localised(t, "bestScoreText", 0, 590, "BEST")).gameObject;
        menu.bestScoreLabel = Painted(Label(t, "bestScoreLabel", 0, 520));
        menu.crossPromo = Child(t, "crossPromo");
        // The out arguments write straight into the state's fields, so one call fills the price,
        // the price holder, the number and the arrow.
        menu.buttonUpgrade = UpgradeButton(t, out menu.upgradePrice, out menu.priceGameObject, out menu.upgradeNumber, out menu.iconUpgradeUp);
        // The cooldown label shares the price holder's spot, 50 below the button's centre.
        menu.nextUpgradeCooldown = Label(menu.buttonUpgrade.transform, "nextUpgradeCooldown", 0, -50);
        // A mark at (90, 60) falls inside the top-right corner of the 220 by 160 button, whose
        // half-size is 110 by 80; challengeMark at (60, 50) does the same on a 160 by 140 button.
        menu.upgradeMark = Sprite(menu.buttonUpgrade.transform, "upgradeMark", 90, 60, 40, 40);
        menu.buttonCharacters = Button<DNButtonUpDownIcon>(t, "buttonCharacters", 270, -260, 220, 160);
        menu.charactersMark = Sprite(menu.buttonCharacters.transform, "charactersMark", 90, 60, 40, 40);
        menu.tapToStartLabel = Painted(Localised(t, "tapToStartLabel", 0, -480, "TAP_TO_START")).gameObject;
        menu.buttonOptions = Button<DNButtonUpDownIcon>(t, "buttonOptions", -300, -680, 160, 140);
        menu.buttonChallenges = Button<DNButtonUpDownIcon>(t, "buttonChallenges", 0, -680, 160, 140);
        menu.challengeMark = Sprite(menu.buttonChallenges.transform, "challengeMark", 60, 50, 40, 40);
        menu.buttonBoosters = Button<DNButtonUpDownIcon>(t, "buttonBoosters", 300, -680, 160, 140);
        return menu.gameObject;
    }

    /// <summary>A column over the menu's options button; a tap beside the buttons closes it.</summary>
    [ResourcePath(States.OPTIONS_STATE)]
    static GameObject Options()
    {
        OptionsState options = State<OptionsState>("optionsstate");
        Transform t = options.transform;
        // The left column at x = -300 climbs in steps of 170 from y = -500 to 10, leaving 30
        // between the 140-tall buttons; a second column at x = -120 holds the IAP and no-ads
        // buttons.
        options.buttonSound = Button<DNButtonSound>(t, "buttonSound", -300, -500, 140, 140);
        options.buttonVibration = Button<DNButtonVibration>(t, "buttonVibration", -300, -330, 140, 140);
        options.buttonAr = Button<DNButtonUpDownIcon>(t, "buttonAr", -300, -160, 140, 140);
        options.buttonGDPR = Button<DNButtonUpDownIcon>(t, "buttonGDPR", -300, 10, 140, 140);
        options.buttonIAP = Button<DNButtonUpDownIcon>(t, "buttonIAP", -120, -500, 140, 140);
        options.buttonNoAds = Button<DNButtonUpDownIcon>(t, "buttonNoAds", -120, -330, 140, 140);
        return options.gameObject;
    }

    [ResourcePath(States.QUIT_STATE)]
    static GameObject Quit()
    {
        QuitState quit = State<QuitState>("quitstate");
        Transform t = quit.transform;
        // YES and NO are 250 wide at x = -150 and 150, which leaves a 50-unit gap between them.
        quit.buttonYes = TextButton(t, "buttonYes", -150, -100, "YES", 250, 120);
        quit.buttonNo = TextButton(t, "buttonNo", 150, -100, "NO", 250, 120);
        quit.buttonClose = Button<DNButtonUpDownIcon>(t, "buttonClose", 350, 250, 100, 100);
        return quit.gameObject;
    }

    /// <summary>The upgrade button over the menu's own; the state moves it and the text to x = -270 and bobs the arrow at y = -95.</summary>
    [ResourcePath(States.FORCED_BUY_FIRST_UPGRADE_STATE)]
    static GameObject ForcedBuyFirstUpgrade()
    {
        ForcedBuyFirstUpgradeState forced = State<ForcedBuyFirstUpgradeState>("forcedbuyfirstupgradestate");
        Transform t = forced.transform;
        // The price holder and arrow are built but discarded through out _, so the state keeps
        // only the button, the price and the number.
        forced.buttonUpgrade = UpgradeButton(t, out forced.upgradePrice, out _, out forced.upgradeNumber, out _);
        // The arrow's 100-unit height spans y = -145 to -45, above the button's top edge at -180.
        forced.hintArrow = Sprite(t, "hintArrow", -270, -95, 80, 100).gameObject;
        forced.tapToUpgradeText = Localised(t, "tapToUpgradeText", -270, -400, "TAP_TO_UPGRADE");
        return forced.gameObject;
    }

    [ResourcePath(States.CHEAT_STATE)]
    static GameObject Cheat()
    {
        CheatState cheat = State<CheatState>("cheatstate");
        Transform t = cheat.transform;
        cheat.upgrades = Label(t, "upgrades", 0, 500);
        cheat.upgradesDown = Button<DNButtonUpDownIcon>(t, "upgradesDown", -250, 500, 120, 120);
        cheat.upgradesUp = Button<DNButtonUpDownIcon>(t, "upgradesUp", 250, 500, 120, 120);
        // The two check boxes stand between the upgrades row at y = 500 and the shapes row at y =
        // -100; each row is a label with down and up buttons at x = -250 and 250.
        cheat.gravity = Button<DNCheckBox>(t, "gravity", -200, 200, 100, 100);
        cheat.tetris = Button<DNCheckBox>(t, "tetris", 200, 200, 100, 100);
        cheat.shapes = Label(t, "shapes", 0, -100);
        cheat.shapesDown = Button<DNButtonUpDownIcon>(t, "shapesDown", -250, -100, 120, 120);
        cheat.shapesUp = Button<DNButtonUpDownIcon>(t, "shapesUp", 250, -100, 120, 120);
        cheat.backButton = Button<DNButtonUpDownIcon>(t, "backButton", 0, -500, 300, 140);
        return cheat.gameObject;
    }
}
