/*
 * Shows a localized new-best-score banner that slides right at 800 units per second. Its label is
 * kept level with the game camera's height, and the banner destroys itself once it passes x =
 * 1000.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScorePlaneController : MonoBehaviour
{
	public Text text;

	public Camera gameCamera;

	private void Start()
	{
		gameCamera = PlayState.GetInstance().GetGameCamera();
		float maxWidth = 450f;
		text.text = DNStringManager.GetInstance().GetString("NEW_BEST_SCORE");
		if (text.preferredWidth > maxWidth)
		{
			// Shrinks the label evenly to fit the 450 width. For example, a label 600 wide gets a
			// scale of 450 / 600 = 0.75.
			float scale = maxWidth / text.preferredWidth;
			text.transform.localScale = new Vector3(scale, scale);
		}
	}

	private void Update()
	{
		// Offsets the label by the negated camera y, so the label tracks the camera vertically
		// while the banner moves sideways.
		text.transform.localPosition = new Vector3(text.transform.localPosition.x, -gameCamera.transform.localPosition.y + 5f, text.transform.localPosition.z);
		transform.Translate(Time.deltaTime * 800f, 0f, 0f);
		if (transform.localPosition.x > 1000f)
		{
			Destroy(gameObject);
		}
	}
}
