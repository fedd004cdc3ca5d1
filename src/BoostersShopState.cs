/*
 * Sells three kinds of booster for coins. Init wires the back button and the three buy buttons,
 * fills the coin label and the counts, and hides the stars-shop button. Each buy handler takes the
 * same steps: compare the balance with its price constant, add one booster, subtract the price,
 * play a sound, animate the coin label from the old balance to the new one, refresh the counts,
 * and save. If the balance is too low, an Android toast is shown instead. UpdateLogic keeps the
 * hidden stars button just left of the coin text.
 */
using UnityEngine;
using Tapjoy;
using DG.Tweening;
using UnityEngine.UI;


public class BoostersShopState : DNGameState
{
    public Text coins;
    public DNGuiObject backButton;

    public DNGuiObject buyBoosterDrop;
    public DNGuiObject buyBoosterRotate;
    public DNGuiObject buyBoosterRainbow;

    const int DROP_COST = 30;
    const int ROTATE_COST = 50;
    const int RAINBOW_COST = 80;

    public Text boosterDropCount;
    public Text booterRotateCount;
    public Text boosterRainbowCount;
    public DNGuiObject buttonStarsShop;

    public override void Init()
    {
        // Walks this object and every child, logging each name and setting the text of the one
        // named characters_label.
        foreach (var child in GetComponentsInChildren<Transform>())
        {
            Debug.Log("工具=" + child.name);
            if (child.name == "characters_label")
            {
                child.GetComponent<Text>().text = "道具";
            }
        }

        backButton.SetHandler(OnBackTouch);
        buttonStarsShop.gameObject.SetActive(false);
		coins.text = GameData.GetInstance().GetCoins().ToString();

        buyBoosterDrop.SetHandler(OnDropTouch);
        buyBoosterRotate.SetHandler(OnRotateTouch);
        buyBoosterRainbow.SetHandler(OnRainBowTouch);

        UpdateCount();

        // Runs once with dt 0 so the stars button is placed before the first frame.
        UpdateLogic(0);
    }

    void OnBackTouch()
    {
        DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
    }

    public override void OnAndroidBackTouch()
    {
        OnBackTouch();
    }

    private void OnDropTouch()
    {
        if (GameData.GetInstance().GetCoins() >= DROP_COST)
        {
            // Each handler passes 1 in a different one of the three positions; the drop purchase
            // uses the second.
            GameData.GetInstance().AddBoosters(0, 1, 0);
            GameData.GetInstance().AddCoins(-DROP_COST);
            DNSoundManager.GetInstance().PlaySound("buy_upgrade", 1);
            // The coins are already deducted, so adding the price back gives the old value: 100
            // coins buying a drop run the label from 100 to 70 over 0.8 s.
            AnimateCoinsTo(GameData.GetInstance().GetCoins() + DROP_COST, GameData.GetInstance().GetCoins());

            UpdateCount();
            // Saved after the change so the purchase persists.
            GameData.GetInstance().Save();
        }
        else
        {
            // With a balance below the price, coins and boosters stay unchanged.
            ToastText("星星数量不足");
        }
    }

    private void OnRotateTouch()
    {
        if (GameData.GetInstance().GetCoins() >= ROTATE_COST)
        {
            GameData.GetInstance().AddBoosters(0, 0, 1);
            GameData.GetInstance().AddCoins(-ROTATE_COST);
            DNSoundManager.GetInstance().PlaySound("buy_upgrade", 1);
            AnimateCoinsTo(GameData.GetInstance().GetCoins() + ROTATE_COST, GameData.GetInstance().GetCoins());
            UpdateCount();
            GameData.GetInstance().Save();
        }
        else
        {
            ToastText("星星数量不足");
        }
    }

    private void OnRainBowTouch()
    {
        if (GameData.GetInstance().GetCoins() >= RAINBOW_COST)
        {
            GameData.GetInstance().AddBoosters(1, 0, 0);
            GameData.GetInstance().AddCoins(-RAINBOW_COST);
            DNSoundManager.GetInstance().PlaySound("buy_upgrade", 1);
            AnimateCoinsTo(GameData.GetInstance().GetCoins() + RAINBOW_COST, GameData.GetInstance().GetCoins());
            UpdateCount();
            GameData.GetInstance().Save();
        }
        else
        {
            ToastText("星星数量不足");
        }
    }



    private bool priceBlinking = false;
    public void BlinkCoins()
    {
        if (!priceBlinking)
        {
            priceBlinking = true;
            // Finishes any running tweens first, so the colour and scale read below are the
            // resting values the blink returns to.
            coins.DOComplete();
            coins.transform.DOComplete();
            // Turns red and grows 1.5 times over 0.15 s, then returns over 0.15 s; the flag clears
            // when the scale is back, so calls within that 0.3 s are ignored.
            coins.DOColor(Color.red, 0.15f);
            coins.DOColor(coins.color, 0.15f).SetDelay(0.15f);
            coins.transform.DOScale(coins.transform.localScale * 1.5f, 0.15f);
            coins.transform.DOScale(coins.transform.localScale, 0.15f).SetDelay(0.15f).OnComplete(() => { priceBlinking = false; });
        }
    }

    public void AnimateCoinsTo(int was_coins, int is_coins)
    {
        AddGameObject(new ForcedTextAnimator(was_coins, is_coins, coins, 0.8f));
    }

    private void UpdateCount()
    {
        boosterDropCount.text = GameData.GetInstance().GetDropBoosters().ToString();
        booterRotateCount.text = GameData.GetInstance().GetRotateBoosters().ToString();
        boosterRainbowCount.text = GameData.GetInstance().GetRainbowBoosters().ToString();
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);
        // x = parent x + coin x - text width - 40; a parent at 300, coins at 0 and a width of 120
        // give 140.
        buttonStarsShop.transform.localPosition = new Vector3(
            coins.transform.parent.transform.localPosition.x + coins.transform.localPosition.x - coins.preferredWidth - 40, 
            buttonStarsShop.transform.localPosition.y, 
            buttonStarsShop.transform.localPosition.z);
    }

    private void OnStarsShopTouch()
    {
        DNSoundManager.GetInstance().PlaySound("click", 1);
        DNStateManager.GetInstance().PushState<MainMenuToStarsShopTransitionState>().FromBoosters();
    }

    private void ToastText(string str)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
        // Android toasts are created on the UI thread, so the call is posted there, using
        // LENGTH_SHORT.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            Toast.CallStatic<AndroidJavaObject>("makeText", context, str, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
        }));
    }
}
