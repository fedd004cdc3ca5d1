/*
 * Swaps the SpriteRenderer's sprite between nightSprite and daySprite from the night-mode setting,
 * in Awake and on each Run call; objects without a SpriteRenderer are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NightModeSpriteChanger : MonoBehaviour {
    public Sprite nightSprite;
    public Sprite daySprite;


    void Awake() {
        Run();
    }

    public void Run() {
        bool night_mode = GameData.GetInstance().IsNightMode();
        
        SpriteRenderer sprite_renderer = GetComponent<SpriteRenderer>();

        if(sprite_renderer) {
            if(night_mode) {
                sprite_renderer.sprite = nightSprite;
            }
            else {
                sprite_renderer.sprite = daySprite;
            }
        }
    }
}
