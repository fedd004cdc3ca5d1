/*
 * Builds one scenery object per resource path, each a new GameObject from a builder that takes no
 * arguments. Static pieces are a single sized picture. Moving creatures add a controller on that
 * same object, and birds and sparrows first get a flip-book from Animated; the bird controller is
 * also given that DNFrameAnimation. Bird groups differ only in start height, horizontal speed and
 * activation height, all passed through Bird. Water lays out the surface strips, the ground pieces
 * it leaves hidden, and a trigger collider for the area below the surface.
 */
using UnityEngine;

/// <summary>
/// Builders of the scenery the upgrades add around the tower (PlayState.Spawn*/Show*Upgrade), in
/// the world layer's units: the pedestal top is at y -500, the water surface near -600.
/// </summary>
public static class ObjectsScenery
{
    /// <summary>A flip-book picture: a SpriteRenderer and a DNFrameAnimation of count blank frames.</summary>
    static DNFrameAnimation Animated(float w, float h, int count)
    {
        // Each frame slot holds the picture's own sprite, so count 3 gives three references to one
        // sprite, and count 0 leaves an empty frames array.
        SpriteRenderer pic = PrefabKit.Picture(w, h);
        DNFrameAnimation animation = pic.gameObject.AddComponent<DNFrameAnimation>();
        animation.frames = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            animation.frames[i] = pic.sprite;
        }
        return animation;
    }

    static GameObject Bird(float startY, float vx, float activationHeight, float w = 80, float h = 60, int frames = 8)
    {
        // The defaults give an 80 by 60 bird with 8 frames; only the airship overrides them.
        DNFrameAnimation animation = Animated(w, h, frames);
        BirdController bird = animation.gameObject.AddComponent<BirdController>();
        bird.frameAnimation = animation;
        bird.startY = startY;
        bird.velocity = new Vector3(vx, 0, 0);
        bird.activationHeight = activationHeight;
        return bird.gameObject;
    }

    static GameObject Sparrow(float vx)
    {
        DNFrameAnimation animation = Animated(60, 50, 21);
        // Sparrows climb at 400 while drifting sideways; the sign of vx picks left or right.
        animation.gameObject.AddComponent<SparrowController>().velocity = new Vector3(vx, 400, 0);
        return animation.gameObject;
    }

    [ResourcePath("prefabs/water")]
    static GameObject Water()
    {
        WaterController water = new GameObject("water").AddComponent<WaterController>();
        Transform t = water.transform;
        // The back strip's centre is 30 above the front one's; both strips are 1400 by 120.
        water.backLayer = PrefabKit.Sprite(t, "back", 0, -570, 1400, 120);
        water.frontLayer = PrefabKit.Sprite(t, "front", 0, -600, 1400, 120);
        water.leftGround = PrefabKit.Sprite(t, "left_ground", -900, -700, 800, 600);
        water.rightGround = PrefabKit.Sprite(t, "right_ground", 900, -700, 800, 600);
        water.bottomGround = PrefabKit.Sprite(t, "bottom_ground", 0, -1400, 2600, 800);
        // The three ground pieces are built but left inactive, so a new water object shows no
        // ground.
        water.leftGround.gameObject.SetActive(false);
        water.rightGround.gameObject.SetActive(false);
        water.bottomGround.gameObject.SetActive(false);
        water.physics = PrefabKit.Child(t, "physics");
        water.physics.AddComponent<WaterPhysicsController>();
        // Because the collider is a trigger, Unity reports bodies that enter it but does not push
        // them back.
        PolygonCollider2D surface = water.physics.AddComponent<PolygonCollider2D>();
        surface.isTrigger = true;
        // The quad spans x from -3000 to 3000 and y from -5000 up to -610, ten below the front
        // strip's centre at -600, so the whole area under the surface counts as inside it.
        surface.points = new Vector2[] { new Vector2(-3000, -5000), new Vector2(3000, -5000), new Vector2(3000, -610), new Vector2(-3000, -610) };
        return water.gameObject;
    }

    [ResourcePath("prefabs/airship")]
    static GameObject Airship()
    {
        // With one frame, the airship's flip-book is a still 300 by 120 picture moving right at
        // 40.
        return Bird(1400, 40, 900, 300, 120, 1);
    }

    [ResourcePath("prefabs/birds_1/bird_1_1")]
    static GameObject Bird11()
    {
        // The birds_1 flock flies right, and each activation height is 400 under its start: 700
        // gives 300, 800 gives 400, 900 gives 500.
        return Bird(700, 150, 300);
    }

    [ResourcePath("prefabs/birds_1/bird_1_2")]
    static GameObject Bird12()
    {
        return Bird(800, 170, 400);
    }

    [ResourcePath("prefabs/birds_1/bird_1_3")]
    static GameObject Bird13()
    {
        return Bird(900, 130, 500);
    }

    [ResourcePath("prefabs/birds_1/tutorial_bird_1_1")]
    static GameObject TutorialBird11()
    {
        // Tutorial birds keep the flock speeds but start at y 0 with activation 0.
        return Bird(0, 150, 0);
    }

    [ResourcePath("prefabs/birds_1/tutorial_bird_1_2")]
    static GameObject TutorialBird12()
    {
        return Bird(0, 170, 0);
    }

    [ResourcePath("prefabs/birds_1/tutorial_bird_1_3")]
    static GameObject TutorialBird13()
    {
        return Bird(0, 130, 0);
    }

    [ResourcePath("prefabs/birds_2/bird_2_1")]
    static GameObject Bird21()
    {
        // The birds_2 flock flies left and starts higher, from 1000 to 1200, again with activation
        // 400 below the start.
        return Bird(1000, -150, 600);
    }

    [ResourcePath("prefabs/birds_2/bird_2_2")]
    static GameObject Bird22()
    {
        return Bird(1100, -170, 700);
    }

    [ResourcePath("prefabs/birds_2/bird_2_3")]
    static GameObject Bird23()
    {
        return Bird(1200, -130, 800);
    }

    [ResourcePath("prefabs/birds_2/tutorial_bird_2_1")]
    static GameObject TutorialBird21()
    {
        return Bird(0, -150, 0);
    }

    [ResourcePath("prefabs/birds_2/tutorial_bird_2_2")]
    static GameObject TutorialBird22()
    {
        return Bird(0, -170, 0);
    }

    [ResourcePath("prefabs/birds_2/tutorial_bird_2_3")]
    static GameObject TutorialBird23()
    {
        return Bird(0, -130, 0);
    }

    [ResourcePath("prefabs/sparrow_1")]
    static GameObject Sparrow1()
    {
        // sparrow_1 drifts left at 300 and sparrow_2 drifts right at 300.
        return Sparrow(-300);
    }

    [ResourcePath("prefabs/sparrow_2")]
    static GameObject Sparrow2()
    {
        return Sparrow(300);
    }

    [ResourcePath("prefabs/boat_1")]
    static GameObject Boat()
    {
        return PrefabKit.Picture(250, 120).gameObject;
    }

    [ResourcePath("prefabs/space_station")]
    static GameObject SpaceStation()
    {
        return PrefabKit.Picture(300, 200).gameObject;
    }

    [ResourcePath("prefabs/moon")]
    static GameObject Moon()
    {
        return PrefabKit.Picture(250, 250).gameObject;
    }

    [ResourcePath("prefabs/saturn")]
    static GameObject Saturn()
    {
        return PrefabKit.Picture(350, 200).gameObject;
    }

    [ResourcePath("prefabs/aerostat")]
    static GameObject Aerostat()
    {
        // The controller goes on the picture's own object; fish and shark are built the same way.
        return PrefabKit.Picture(150, 220).gameObject.AddComponent<AerostatController>().gameObject;
    }

    [ResourcePath("prefabs/fish")]
    static GameObject Fish()
    {
        return PrefabKit.Picture(60, 30).gameObject.AddComponent<FishController>().gameObject;
    }

    [ResourcePath("prefabs/shark")]
    static GameObject Shark()
    {
        return PrefabKit.Picture(220, 90).gameObject.AddComponent<SharkController>().gameObject;
    }

    [ResourcePath("prefabs/fog")]
    static GameObject Fog()
    {
        return PrefabKit.Picture(1200, 400).gameObject;
    }

    [ResourcePath("prefabs/lighthouse_1")]
    static GameObject Lighthouse()
    {
        return PrefabKit.Picture(120, 260).gameObject;
    }
}
