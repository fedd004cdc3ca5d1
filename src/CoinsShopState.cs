/*
 * Runs the coin shop. It shows the balance, shows localized prices for four coin packs and starts
 * store purchases, and it offers a rewarded video worth 20 coins. Prices and buy handlers are
 * filled in only when the purchase delegate reports it is initialized. Otherwise the labels keep
 * their prefab text and the buttons have no handler. OnBuyCoins refreshes the balance after a
 * purchase. The back button returns through one of three transitions, chosen by the flags set by
 * FromShop or FromBoosters. UpdateLogic shows the ads button only while a rewarded video is
 * available.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinsShopState : DNGameState
{
    /// <summary>
    /// Set by FromShop, and checked before fromBoostersShop when going back.
    /// </summary>
    private bool fromCharactersShop;
    private bool fromBoostersShop;

    public DNButtonUpDownIcon ads;

    public Text coins;

    public DNGuiObject backButton;

    public Text price1;

    public Text price2;

    public Text price3;

    public Text price4;

    public DNGuiObject button1;

    public DNGuiObject button2;

    public DNGuiObject button3;

    public DNGuiObject button4;

    /// <summary>
    /// Guards BlinkCoins so that a new blink cannot start while the previous one is still running.
    /// </summary>
    private bool priceBlinking;

    public override void Init() {
        backButton.SetHandler(OnBackTouch);
        coins.text = GameData.GetInstance().GetCoins().ToString();
        
        // Any exception from the price lookup is swallowed, so a store failure leaves the labels
        // with their existing text.
        try
        {
            if(MyPurchaseDelegate.IsInitiliazed())
            {
                price1.text = VoodooSauce.GetLocalizedProductPrice("com.garlarix.starspack1");
                price2.text = VoodooSauce.GetLocalizedProductPrice("com.garlarix.starspack2");
                price3.text = VoodooSauce.GetLocalizedProductPrice("com.garlarix.starspack3");
                price4.text = VoodooSauce.GetLocalizedProductPrice("com.garlarix.starspack4");
            }
        }
        catch (Exception)
        {
        }

        // Fitting runs after the text is set, so it sizes whatever string ended up in each label.
        price1.GetComponent<DNTextFitter>().Fit();
        price2.GetComponent<DNTextFitter>().Fit();
        price3.GetComponent<DNTextFitter>().Fit();
        price4.GetComponent<DNTextFitter>().Fit();

        if (MyPurchaseDelegate.IsInitiliazed()) {
            button1.SetHandler(OnBuyTouch1);
            button2.SetHandler(OnBuyTouch2);
            button3.SetHandler(OnBuyTouch3);
            button4.SetHandler(OnBuyTouch4);
        }

        ads.SetHandler(OnAdsTouch);

        // Calling UpdateLogic once here sets the ads button's visibility before the first frame.
        UpdateLogic(0);
    }

    private void OnBackTouch()
    {
        if (fromCharactersShop) {
            DNStateManager.GetInstance().PushState<MainMenuToCharactersTransitionState>();
        } else if (fromBoostersShop) {
            DNStateManager.GetInstance().PushState<MainMenuToBoostersTransitionState>();
        } else {
            DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
        }
    }

    public override void OnAndroidBackTouch()
    {
        OnBackTouch();
    }

    public void BlinkCoins()
    {
        if (priceBlinking) {
            return;
        }

        priceBlinking = true;

        // Completing any running tweens first moves color and scale to their end values. The
        // values captured below are then the resting ones, and the blink returns to them.
        coins.DOComplete();
        coins.transform.DOComplete();

        // Turns red over 0.15 seconds and then back to the captured color over the next 0.15
        // seconds. The scale follows the same timing to 1.5 times its size and back, for example 1
        // → 1.5 → 1.
        coins.DOColor(Color.red, 0.15f);
        coins.DOColor(coins.color, 0.15f).SetDelay(0.15f);

        coins.transform.DOScale(coins.transform.localScale * 1.5f, 0.15f);
        coins.transform.DOScale(coins.transform.localScale, 0.15f).SetDelay(0.15f).OnComplete(delegate {
            // Only the end of the scale tween releases the guard, 0.3 seconds after the start.
            priceBlinking = false;
        });
    }

    public void AnimateCoinsTo(int was_coins, int is_coins)
    {
        // Animates the label from the old count to the new one over 0.8 seconds.
        AddGameObject(new ForcedTextAnimator(was_coins, is_coins, coins, 0.8f));
    }

    private void OnBuyTouch1()
    {
        try
        {
            VoodooSauce.Purchase("com.garlarix.starspack1");
        }
        catch (Exception)
        {

        }
    }

    private void OnBuyTouch2()
    {
        try
        {
            VoodooSauce.Purchase("com.garlarix.starspack2");
        }
        catch (Exception)
        {

        }
    }

    private void OnBuyTouch3()
    {
        try
        {
            VoodooSauce.Purchase("com.garlarix.starspack3");
        }
        catch (Exception)
        {

        }
    }

    private void OnBuyTouch4()
    {
        // In the Windows editor, the fourth pack grants 1000 coins directly and the store is not
        // called.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            GameData.GetInstance().AddCoins(1000);
            return;
        }

        try
        {
            VoodooSauce.Purchase("com.garlarix.starspack4");
        }
        catch (Exception)
        {

        }
    }

    public override void OnBuyCoins()
    {
        coins.text = GameData.GetInstance().GetCoins().ToString();
    }

    private void OnAdsTouch()
    {
        VoodooSauce.ShowRewardedVideo(OnShowRewarded);
    }

    private void OnShowRewarded(bool result)
    {
        if (result) {
            GameData.GetInstance().AddCoins(20);
            // The 20 coins are already added, so the animation counts from the balance minus 20 up
            // to the current balance.
            AddGameObject(new TextAnimator(GameData.GetInstance().GetCoins() - 20, GameData.GetInstance().GetCoins(), coins, 0.4f));
            GameData.GetInstance().Save();
        }
    }

    /// <summary>
    /// Makes the back button return to the characters screen instead of the default.
    /// </summary>
    public void FromShop() {
        fromCharactersShop = true;
    }

    public void FromBoosters() {
        fromBoostersShop = true;
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        // Checked every frame, so the button appears or disappears as video availability changes.
        ads.gameObject.SetActive(VoodooSauce.IsRewardedVideoAvailable());
    }
}
