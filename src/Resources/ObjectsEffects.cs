/*
 * Builds one effect object per resource path. Each builder is tagged with a ResourcePath, takes no
 * arguments and returns a new root GameObject, so repeated calls never share parts. Plain effects
 * are a single sized picture. The rest add a controller on the root and pass it the child sprites
 * and labels made here through its fields, so those references are set before the builder returns.
 * No state is kept between calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builders of the short-lived effects PlayState, ShapeController and ARShapeController create by
/// name: sparks, labels, banners, the aim and the trails.
/// </summary>
public static class ObjectsEffects
{
    [ResourcePath("prefabs/empty_object")]
    static GameObject EmptyObject()
    {
        // It comes with only the Transform every GameObject has; no renderer or other component is
        // added.
        return new GameObject("empty_object");
    }

    [ResourcePath("prefabs/sprites/aim")]
    static GameObject Aim()
    {
        return PrefabKit.Picture(100, 400).gameObject;
    }

    [ResourcePath("prefabs/spark")]
    static GameObject Spark()
    {
        return PrefabKit.Picture(40, 8).gameObject;
    }

    [ResourcePath("prefabs/win_paper")]
    static GameObject WinPaper()
    {
        return PrefabKit.Picture(30, 20).gameObject;
    }

    [ResourcePath("prefabs/coins_effect")]
    static GameObject Coins()
    {
        CoinsEffect effect = new GameObject("coins_effect").AddComponent<CoinsEffect>();
        // The coin text sits at the root's origin and is the controller's only child.
        effect.text = PrefabKit.Label(effect.transform, "text", 0, 0);
        return effect.gameObject;
    }

    [ResourcePath("prefabs/perfect_effect")]
    static GameObject Perfect()
    {
        PerfectEffect effect = new GameObject("perfect_effect").AddComponent<PerfectEffect>();
        // The two labels are 90 apart: the main one 45 above the root and the counter 45 below it.
        effect.label = PrefabKit.Label(effect.transform, "label", 0, 45);
        effect.counterLabel = PrefabKit.Label(effect.transform, "counter", 0, -45);
        return effect.gameObject;
    }

    [ResourcePath("prefabs/wind_particle")]
    static GameObject Wind()
    {
        WindParticle wind = new GameObject("wind_particle").AddComponent<WindParticle>();
        // The streak sprite is 120 long and 4 high, a thin horizontal line.
        wind.pic = PrefabKit.Sprite(wind.transform, "pic", 0, 0, 120, 4);
        return wind.gameObject;
    }

    [ResourcePath("prefabs/win_challenge_effect")]
    static GameObject WinChallengeEffect()
    {
        return PrefabKit.Picture(1000, 200).gameObject;
    }

    [ResourcePath("prefabs/fail_challenge_effect")]
    static GameObject FailChallengeEffect()
    {
        // It has the same 1000 by 200 size as the win banner and the back of the upgrade-completed
        // effect.
        return PrefabKit.Picture(1000, 200).gameObject;
    }

    [ResourcePath("prefabs/water_splash")]
    static GameObject WaterSplash()
    {
        SpriteRenderer pic = PrefabKit.Picture(100, 100);
        // The splash controller is given the root's own picture, not a child.
        pic.gameObject.AddComponent<SplashController>().waterPic = pic;
        return pic.gameObject;
    }

    [ResourcePath("prefabs/upgrade_completed_effect")]
    static GameObject UpgradeCompleted()
    {
        UpgradeCompletedEffectController effect = new GameObject("upgrade_completed_effect").AddComponent<UpgradeCompletedEffectController>();
        effect.back = PrefabKit.Sprite(effect.transform, "back", 0, 0, 1000, 200);
        effect.text = PrefabKit.Label(effect.transform, "text", 0, 0);
        return effect.gameObject;
    }

    [ResourcePath("prefabs/roof_flag")]
    static GameObject RoofFlag()
    {
        FlagController flag = new GameObject("roof_flag").AddComponent<FlagController>();
        flag.sprite = PrefabKit.Sprite(flag.transform, "flag", 0, 60, 120, 120);
        // Digits spaces glyphs 32 apart, so three glyphs already take 96, which is past the 90 cap
        // given here.
        flag.text = ObjectsUi.Digits(flag.transform, "score", 50, 80, 90);
        return flag.gameObject;
    }

    [ResourcePath("prefabs/best_score_plane")]
    static GameObject BestScorePlane()
    {
        SpriteRenderer plane = PrefabKit.Picture(300, 80);
        // The text's x of -200 is more than half of the plane's 300 width, so it sits toward the
        // plane's left.
        plane.gameObject.AddComponent<BestScorePlaneController>().text = PrefabKit.Label(plane.transform, "text", -200, 0);
        return plane.gameObject;
    }

    [ResourcePath("prefabs/bonus_trail")]
    static GameObject BonusTrail()
    {
        // Only the TrailRenderer is added; no material, width or time is set here.
        return new GameObject("bonus_trail").AddComponent<TrailRenderer>().gameObject;
    }

    [ResourcePath("prefabs/ar_perfect")]
    static GameObject ArPerfect()
    {
        return new GameObject("ar_perfect").AddComponent<MeshRenderer>().gameObject;
    }
}
