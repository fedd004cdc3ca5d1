/*
 * Offers to continue the game by watching a video, with a five-second countdown that closes the
 * offer when it runs out. SetCallBack must supply both callbacks before the countdown ends,
 * because the close path calls loseCallback without a null check. While the offer is open, the
 * panel pulses and the shader's _Progress value falls from 1 to 0. Once the offer is hiding, that
 * value drains to 0 within 0.25 seconds.
 */
using UnityEngine;

public class ContinueForAdsState : DNGameState
{
    public DNFlatRoundButton window;

    public GameObject panel;

    public GameObject progressCircle;

    private System.Action adsCallback;

    private System.Action loseCallback;

    /// <summary>
    /// Counts the seconds since hiding began, and is used only to drain the progress circle.
    /// </summary>
    private float hideTime;

    /// <summary>
    /// Becomes true when the offer either closes or starts a video. Both paths check it, so only
    /// the first one takes effect.
    /// </summary>
    private bool hidding;

    /// <summary>
    /// Seconds left on the countdown. Dividing by 5 gives the progress fraction, from 1 at the
    /// start to 0.
    /// </summary>
    private float timerValue = 5;

    public override void Init()
    {
        window.SetHandler(OnAdsTouch);
    }

    public void SetCallBack(System.Action func_ads, System.Action func_lose)
    {
        adsCallback = func_ads;
        loseCallback = func_lose;
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        if (hidding) {
            hideTime += dt;

            // Drains the remaining fraction at 4 per second. For example, with 3 seconds left the
            // value starts at 0.6 and reaches 0 after 0.15 seconds.
            var progress = timerValue / 5 - hideTime / 0.25f;

            if (progress < 0)
                progress = 0;

            progressCircle.GetComponent<Renderer>().material.SetFloat("_Progress", progress);
        }

        if (!hidding) {
            
            // The scale oscillates between 0.818 and 0.882.
            panel.transform.localScale = Vector3.one * (0.85f + Mathf.Sin(liveTime * 7) * 0.032f);

            timerValue -= dt;

            if (timerValue <= 0) {
                timerValue = 0;
                OnCloseTouch();
            }

            progressCircle.GetComponent<Renderer>().material.SetFloat("_Progress", timerValue / 5);
        }
    }

    private void OnAdsTouch()
    {
        if(!AdSDK.IsShowAdButton()) {
            // When no ad button is available, this close sets hidding, so the video branch below
            // is skipped.
            OnCloseTouch();
        }

        if(!hidding) {
            hidding = true;
            RunHideGuiTweens();
            Debug.Log("视频==="+this.transform.name);
            AdSDK.showdVideo(this.transform.name);

            StatisticsManager.GetInstance().Report("Resurrect touch");
        }
    }

    private void OnCloseTouch()
    {
        if (!hidding) {
            hidding = true;
            RunHideGuiTweens();

            AddGameObject(new DNTimer(delegate {
                DNStateManager.GetInstance().PopState();
                // The pop runs before the callback, so the callback works with this state already
                // gone.
                loseCallback();
            }, 0.4f));

            StatisticsManager.GetInstance().Report("Close resurrection touch");
        }
    }

    public override void OnAndroidBackTouch()
    {
        OnCloseTouch();
    }

    public override void OnOutOfModalTouch()
    {
        OnCloseTouch();
    }

    public void videoCallBack(){
        // On success this pops the state and invokes adsCallback only once, because it is cleared
        // after the call. On failure loseCallback is handed over instead.
        AdsManger.GetInstance().ShowRewardedVideo(delegate
						{
                            DNStateManager.GetInstance().PopState();
							if (adsCallback != null)
							{
								adsCallback();
								adsCallback = null;
							}
						}, loseCallback
				);
    }
}
