/*
 * Provides a debug screen that edits game tuning live. It changes the purchased-upgrade count in
 * GameData, and it writes the high-gravity, no-tetris and special-shape-percentage values straight
 * into static DNConstants fields. Each handler updates its label right after the write, so the
 * screen always shows the stored value. Leaving the screen rebuilds the play state with the main
 * menu on top.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatState : DNGameState
{
    public Text upgrades;
    public DNGuiObject upgradesUp;
    public DNGuiObject upgradesDown;

    public DNGuiObject backButton;

    public DNCheckBox gravity;

    public DNCheckBox tetris;

    public Text shapes;
    public DNGuiObject shapesUp;
    public DNGuiObject shapesDown;

    public override void Init()
    {
        // Each control is seeded from the current stored value, so opening the screen changes
        // nothing by itself.
        upgrades.text = GameData.GetInstance().GetUpgradesPurchased().ToString();
        upgradesUp.SetHandler(OnUpgradesUpTouch);
        upgradesDown.SetHandler(OnUpgradesDownTouch);

        backButton.SetHandler(OnApplyTouch);

        gravity.isChecked = DNConstants.PERMANENT_HIGH_GRAVITY;
        gravity.SetHandler(OnGravityTouch);

        tetris.isChecked = DNConstants.FORBID_TETRIS_SHAPES;
        tetris.SetHandler(OnTetrisTouch);
		
		shapes.text = DNConstants.SPECIAL_SHAPES_PERCENTAGE.ToString();
		shapesUp.SetHandler(OnShapesUpTouch);
        shapesDown.SetHandler(OnShapesDownTouch);
    }

    public void OnUpgradesUpTouch() {
        // The label is re-read from GameData instead of computed locally, so it shows whatever
        // value GameData actually kept.
        GameData.GetInstance().SetUpgradesPurchased(GameData.GetInstance().GetUpgradesPurchased() + 1);
        upgrades.text = GameData.GetInstance().GetUpgradesPurchased().ToString();
    }

    public void OnUpgradesDownTouch() {
        GameData.GetInstance().SetUpgradesPurchased(GameData.GetInstance().GetUpgradesPurchased() - 1);
        upgrades.text = GameData.GetInstance().GetUpgradesPurchased().ToString();
    }

    public void OnApplyTouch() {
        // The order matters: the play state replaces the current one first, and then the main menu
        // is pushed above it.
        DNStateManager.GetInstance().ChangeState("prefabs/states/playstate");
        DNStateManager.GetInstance().PushState("prefabs/states/mainmenustate");
    }

    public void OnGravityTouch() {
        // The checkbox state is read after its own toggle, so the static flag takes the new value.
        // It stays in effect only for this run because it is not saved.
        DNConstants.PERMANENT_HIGH_GRAVITY = gravity.isChecked;
    }

    public void OnTetrisTouch() {
        DNConstants.FORBID_TETRIS_SHAPES = tetris.isChecked;
    }
	public void OnShapesUpTouch() {
        // Steps by 5 and clamps at 100. For example, 98 + 5 = 103, which is clamped to 100.
        DNConstants.SPECIAL_SHAPES_PERCENTAGE += 5;
		if(DNConstants.SPECIAL_SHAPES_PERCENTAGE > 100){
			DNConstants.SPECIAL_SHAPES_PERCENTAGE = 100;
		}
        shapes.text = DNConstants.SPECIAL_SHAPES_PERCENTAGE.ToString();
    }

    public void OnShapesDownTouch() {
        // Steps down by 5 and clamps at 0. For example, 3 - 5 = -2, which becomes 0.
        DNConstants.SPECIAL_SHAPES_PERCENTAGE -= 5;
		if(DNConstants.SPECIAL_SHAPES_PERCENTAGE < 0){
			DNConstants.SPECIAL_SHAPES_PERCENTAGE = 0;
		}
        shapes.text = DNConstants.SPECIAL_SHAPES_PERCENTAGE.ToString();
    }
}
