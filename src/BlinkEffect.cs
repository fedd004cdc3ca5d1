/*
 * Spawns a one-shot sparkle sprite under the given layer. Over 0.3 s it grows to the given scale
 * and fades to 0.3 alpha, then it shrinks and fades out over the next 0.3 s while spinning half a
 * turn.
 */
using DG.Tweening;
using UnityEngine;

public class BlinkEffect
{
	public BlinkEffect(Transform layer, Vector3 pos, float scale)
	{
		SpriteRenderer shining = DNUtils.CreateResource("blink_coin").GetComponent<SpriteRenderer>();
		shining.transform.SetParent(layer);
		shining.transform.localPosition = pos;
		shining.transform.localScale = Vector3.zero;
		shining.color = new Color(1f, 1f, 1f, 0f);
		shining.transform.DOScale(scale, 0.3f).SetEase(Ease.InOutSine);
		shining.DOFade(0.3f, 0.3f).SetEase(Ease.InOutSine);
		shining.transform.DOScale(0f, 0.3f).SetDelay(0.3f).SetEase(Ease.InOutSine);
		shining.DOFade(0f, 0.3f).SetDelay(0.3f).SetEase(Ease.InOutSine);
		// The 0.6 s rotation spans both phases, so its completion is when the sprite is destroyed.
		shining.transform.DOLocalRotate(new Vector3(0f, 0f, 180f), 0.6f).SetEase(Ease.InOutSine).OnComplete(delegate
		{
			Object.Destroy(shining.gameObject);
		});
	}
}
