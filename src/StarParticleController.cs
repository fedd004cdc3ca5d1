/*
 * Plays a one-shot star burst on the first Update after spawn: it grows, spins, drifts sideways,
 * rises and fades out. When the rise finishes, the star is returned to Pool. OnDespawned clears
 * launched, so a reused star plays the burst again.
 */
using DG.Tweening;
using UnityEngine;

public class StarParticleController : MonoBehaviour {

    bool launched;

    public SpriteRenderer sprite;
    void Update ()
    {
        if (!launched)
        {
            launched = true;

            var time = UnityEngine.Random.Range(0.5f, 0.7f);
            float sizeScale = 2.5f;
            transform.localScale = Vector3.one * Random.Range(0.1f, 0.13f) * sizeScale;
            transform.DOScale(Random.Range(0.2f, 0.4f) * sizeScale, time);

            transform.DORotate(new Vector3(0, 0, Random.Range(-200f, 200f)), time).SetEase(Ease.Linear);
            // The fade is delayed so it ends together with the motion. With time = 0.6, fading
            // starts at 0.25 s.
            sprite.DOFade(0, 0.35f).SetEase(Ease.Linear).SetDelay(time - 0.35f);

            transform.DOLocalMoveX(transform.localPosition.x + Random.Range(-30f, 30f),time);
            transform.DOLocalMoveY(transform.localPosition.y + Random.Range(50f, 250f), time).OnComplete(ManualDespawn);

        }
    }

    void ManualDespawn()
    {
        Pool.Despawn(transform);
    }

    void OnDespawned() {
        launched = false;
        // Killing the tweens keeps a reused star from carrying over tweens from its last burst.
        transform.DOKill();
        sprite.DOKill();

    }
}
