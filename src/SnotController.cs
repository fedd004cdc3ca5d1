/*
 * A decorative drip. It picks a random size, then after a random 0 to 1 s delay moves its circle
 * down by 100 to 200 units over 4 s. The body stretches and recentres halfway so it spans the gap.
 */
using UnityEngine;
using DG.Tweening;

public class SnotController : MonoBehaviour
{
	public SpriteRenderer body;
	public SpriteRenderer circle;

	public void SetColor(Color color)
	{
		body.color = color;
		circle.color = color;
	}

	// Use this for initialization
	void Start () 
	{
		transform.localScale = Vector3.one*Random.Range(0.2f, 0.8f);
		float delay = Random.Range(0f, 1f);
		float duration = 4;
		float move = Random.Range(100f, 200f);
		circle.transform.DOLocalMoveY(-move, duration).SetDelay(delay);
		// The Y scale reaches move/64 while the body's centre moves to half the distance, so the
		// stretched body reaches from the top toward the circle.
		body.transform.DOScaleY(move/64f, duration).SetDelay(delay);
		body.transform.DOLocalMoveY(-move/2, duration).SetDelay(delay);
	}

}
