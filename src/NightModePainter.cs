/*
 * Tints any SpriteRenderer, UI Text or TextMesh on the same object with nightColor or dayColor,
 * following the saved night-mode setting. Awake applies it once, and Run can be called again after
 * the setting changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NightModePainter : MonoBehaviour {
    public Color nightColor = Color.white;
    public Color dayColor = DNConstants.DAY_GRAY_COLOR;


    void Awake() {
        Run();
    }

    public void Run() {
        bool night_mode = GameData.GetInstance().IsNightMode();
        
        SpriteRenderer sprite_renderer = GetComponent<SpriteRenderer>();

        // Components are checked independently: several on one object are all tinted, and none
        // means no change.
        if(sprite_renderer) {
            if(night_mode) {
                sprite_renderer.color = nightColor;
            }
            else {
                sprite_renderer.color = dayColor;
            }
        }

        Text text_renderer = GetComponent<Text>();

        if(text_renderer) {
            if(night_mode) {
                text_renderer.color = nightColor;
            }
            else {
                text_renderer.color = dayColor;
            }
        }

        TextMesh text_mesh = GetComponent<TextMesh>();
        
        if(text_mesh) {
            if(night_mode) {
                text_mesh.color = nightColor;
            }
            else {
                text_mesh.color = dayColor;
            }
        }
    }
}
