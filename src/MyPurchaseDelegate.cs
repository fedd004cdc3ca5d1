/*
 * Receives store callbacks after registering itself with the purchase SDK in Awake, and keeps
 * whether store initialization succeeded in a static flag. On a completed purchase it maps the
 * product id to a reward: ad removal plus premium, or a fixed coin grant followed by a
 * state-manager notification.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Tween = DG.Tweening.Tween;
using DG.Tweening;

class MyPurchaseDelegate : MonoBehaviour, IPurchaseDelegate {
    /// <summary>
    /// Static so IsInitiliazed can be read without an instance; a failure callback sets it back to
    /// false.
    /// </summary>
    static bool initiliazed = false;


	public static bool IsInitiliazed() {
		return initiliazed;
	}

	void Awake() {
		VoodooSauce.RegisterPurchaseDelegate(this);
	}
	
	public void OnInitializeSuccess() {
		initiliazed = true;
	}

    public void OnInitializeFailure(InitializationFailureReason reason) {
		initiliazed = false;
	}

    public void OnPurchaseComplete(string product_id) {
        Debug.Log("callback " + product_id);

        // A product id that matches no case grants nothing, but the purchase sound below still
        // plays.
        switch(product_id) {
            case "com.garlarix.perfecttower.removeads":
                GameData.GetInstance().RemoveAds();
                VoodooSauce.EnablePremium();
                break;
            case "com.garlarix.starspack1":
                GameData.GetInstance().AddCoins(300);
                DNStateManager.GetInstance().OnBuyCoins();
                break;
            case "com.garlarix.starspack2":
                GameData.GetInstance().AddCoins(1100);
                DNStateManager.GetInstance().OnBuyCoins();
                break;
            case "com.garlarix.starspack3":
                GameData.GetInstance().AddCoins(1800);
                DNStateManager.GetInstance().OnBuyCoins();
                break;
            case "com.garlarix.starspack4":
                GameData.GetInstance().AddCoins(4000);
                DNStateManager.GetInstance().OnBuyCoins();
                break;
        }

        DNSoundManager.GetInstance().PlaySound("buy_upgrade", 1f);
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason) {
        Debug.Log("falure " + reason);
    }
}
