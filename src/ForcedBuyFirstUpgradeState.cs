/*
 * Shows a tutorial overlay that makes the player buy the first upgrade. It moves the upgrade
 * button to x = -270, aligns the hint arrow and prompt text with it, and fills in the price and
 * the current upgrade count. Tapping hides the overlay, pops it, and then runs the main menu's own
 * upgrade handler. This requires a main menu instance to exist at that point.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForcedBuyFirstUpgradeState : DNGameState
{
    public DNGuiObject buttonUpgrade;

    public GameObject hintArrow;

    public Text upgradePrice;

    public Text upgradeNumber;
    public Text tapToUpgradeText;

    public override void Init()
    {
        base.Init();

        buttonUpgrade.SetHandler(OnUpgradeTouch);
        buttonUpgrade.transform.localPosition = new Vector3(-270, buttonUpgrade.transform.localPosition.y, buttonUpgrade.transform.localPosition.z);
        // The arrow and text take their x from the button after it has moved, so they line up at
        // -270.
        hintArrow.transform.localPosition = new Vector3(buttonUpgrade.transform.localPosition.x, hintArrow.transform.localPosition.y, hintArrow.transform.localPosition.z);
        tapToUpgradeText.transform.localPosition = new Vector3(buttonUpgrade.transform.localPosition.x, tapToUpgradeText.transform.localPosition.y, tapToUpgradeText.transform.localPosition.z);

        upgradePrice.text = GameData.GetInstance().GetNextUpgradePrice().ToString();
        upgradeNumber.text = GameData.GetInstance().GetUpgradesPurchased().ToString();
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        // The arrow bobs vertically between -110 and -80 around -95.
        hintArrow.transform.localPosition = new Vector3(hintArrow.transform.localPosition.x, -95 + Mathf.Sin(liveTime * 6) * 15, hintArrow.transform.localPosition.z);
    }

    private void OnUpgradeTouch()
    {
        RunHideGuiTweens();

        AddGameObject(new DNTimer(delegate {
            // The pop comes first, so the main menu's upgrade handler runs with this overlay
            // already removed.
            DNStateManager.GetInstance().PopState();
            MainMenuState.g_instance.OnUpgradeTouch();
        }, 0.3f));
    }
}
