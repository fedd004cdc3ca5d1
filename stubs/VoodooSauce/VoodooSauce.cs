// Stand-in for the VoodooSauce SDK (the publisher's layer over the store, ads, cross promo, GDPR
// and A/B cohorts). Billing answers unpaid: the store reports itself initialised, every purchase
// fails and premium stays off; only a test's own TestCompletePurchase call completes one.
// Cross promo, GDPR, the app rater, game events and interstitials print what was asked.
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Voodoo.Sauce.Internal.CrossPromo.Models;

public static class VoodooSauce
{
    /// <summary>The A/B cohort the player is in: the host sets it from --cohort, none otherwise.</summary>
    public static string cohort;

    private static IPurchaseDelegate purchaseDelegate;
    private static bool completingPurchase;
    private static string premiumInstall;

    public static void RegisterPurchaseDelegate(IPurchaseDelegate d)
    {
        purchaseDelegate = d;
        d.OnInitializeSuccess();
    }

    public static void Purchase(string productId)
    {
        Debug.Log("[VoodooSauce] purchase " + productId + ": no payment made");
        purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    /// <summary>For tests only: the store reports productId as paid for, as it would after a real payment.</summary>
    public static void TestCompletePurchase(string productId)
    {
        completingPurchase = true;
        try
        {
            purchaseDelegate.OnPurchaseComplete(productId);
        }
        finally
        {
            completingPurchase = false;
        }
    }

    /// <summary>
    /// Premium is recorded only while the store is completing a purchase, for the install (data
    /// folder) it was bought on, and only in memory: nothing saved can turn it on.
    /// </summary>
    public static void EnablePremium()
    {
        if (completingPurchase)
        {
            premiumInstall = Application.persistentDataPath;
        }
    }

    public static bool IsPremium()
    {
        return premiumInstall == Application.persistentDataPath;
    }

    public static void RestorePurchases()
    {
        Debug.Log("[VoodooSauce] restore purchases: nothing to restore");
    }

    /// <summary>The stand-in store lists no prices.</summary>
    public static string GetLocalizedProductPrice(string productId)
    {
        return null;
    }

    public static bool IsRewardedVideoAvailable()
    {
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Debug.Log("[VoodooSauce] rewarded video watched");
        onComplete(true);
    }

    public static void ShowInterstitial(Action onComplete)
    {
        Debug.Log("[VoodooSauce] interstitial");
        onComplete();
    }

    public static string GetPlayerCohort()
    {
        return cohort;
    }

    public static void ShowCrossPromo(Action<AssetModel> onSuccess, Action onFailure)
    {
        Debug.Log("[VoodooSauce] cross promo shown");
        onSuccess(new AssetModel());
    }

    public static void HideCrossPromo()
    {
        Debug.Log("[VoodooSauce] cross promo hidden");
    }

    /// <summary>The player is treated as in the GDPR area, so the privacy settings can be opened. The answer
    /// comes on the next frame, as the SDK's comes back from its request after the caller has set up its screen.</summary>
    public static void RequestGdprApplicability(Action<bool> onResult)
    {
        Debug.Log("[VoodooSauce] GDPR applies");
        new GameObject("GdprRequest").AddComponent<GdprRequest>().onResult = onResult;
    }

    private class GdprRequest : MonoBehaviour
    {
        internal Action<bool> onResult;

        private void Update()
        {
            onResult(true);
            Destroy(gameObject);
        }
    }

    public static void ShowGDPRSettings(Action onClosed)
    {
        Debug.Log("[VoodooSauce] GDPR settings shown and closed");
        onClosed();
    }

    public static void TryToShowAppRater()
    {
        Debug.Log("[VoodooSauce] app rater");
    }

    public static void OnGameStarted()
    {
        Debug.Log("[VoodooSauce] game started");
    }

    public static void OnGameFinished(int score)
    {
        Debug.Log("[VoodooSauce] game finished, score " + score);
    }
}

/// <summary>The store's callbacks, in the SDK's older four-method shape.</summary>
public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

namespace Voodoo.Sauce.Internal.CrossPromo.Models
{
    /// <summary>The cross-promo asset that was shown.</summary>
    public class AssetModel
    {
    }
}
