/*
 * Moves one splash drop in a simple ballistic arc. Start picks a random size and tweens it to
 * another random size over 0.7 s. Update applies gravity and destroys the drop after 5 s.
 */
using DG.Tweening;
using UnityEngine;

public class SplashController : MonoBehaviour
{

    Vector3 velocity;
    Vector3 gravity = new Vector3(0, -1200);
    public SpriteRenderer waterPic;
    float liveTime = 0;

    public void SetVelocity(float vel)
    {
        velocity = new Vector2(Random.Range(-150f, 150f), Random.Range(300f, 600f));

    }

    // Use this for initialization
    void Start()
    {

        transform.localScale = new Vector3(Random.Range(0.18f, 0.3f), Random.Range(0.18f, 0.3f)) * Random.Range(0.2f, 0.8f);

        transform.DOScale(new Vector3(Random.Range(0.18f, 0.3f), Random.Range(0.18f, 0.3f)) * Random.Range(0.2f, 0.8f), 0.7f);
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is updated before the move, and gravity pulls down at 1200 units per second
        // squared.
        velocity += Time.deltaTime * gravity;
        transform.Translate(velocity * Time.deltaTime);
        liveTime += Time.deltaTime;
        if (liveTime > 5)
        {
            Destroy(gameObject);
        }
    }
}
