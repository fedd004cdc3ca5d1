/*
 * Builds and hands out the shape and character templates for the 2D and AR runs. The public
 * getters add prefabs/ to short names and fetch each one through Resources.Load, in the order
 * given, so a list index matches a name's position. The private methods marked with ResourcePath
 * build the GameObject for each such path from a few shared builders. Shape turns an outline of x,
 * y pairs into a kinematic body, a polygon collider and a picture of the outline's size. Box,
 * Character, Particle and ArBlock wrap Shape or build their own parts, and every block outline is
 * given in multiples of U.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shape prefabs that scenes and states hold in fields (PlayState and ARPlayState lists,
/// Shapes, the GlobalPool). Each is a template built once through Resources.Load. A block of the
/// tetris-like shapes is 70 world units, so the 1000-wide world takes about fourteen.
/// </summary>
public static class ShapePrefabs
{
    /// <summary>
    /// Multiplier for outline coordinates: Box(2, 2) becomes a 140 by 140 square.
    /// </summary>
    const float U = 70;

    public static List<GameObject> Good()
    {
        return Load("shapes/o", "shapes/i", "shapes/brick");
    }

    public static List<GameObject> Bad()
    {
        return Load("shapes/t", "shapes/l", "shapes/j", "shapes/s", "shapes/z");
    }

    public static List<GameObject> Balks()
    {
        return Load("shapes/balk_1", "shapes/balk_2");
    }

    public static List<GameObject> Danger()
    {
        return Load("shapes/triangle", "shapes/rhombus");
    }

    public static List<GameObject> Trailer()
    {
        return Load("shapes/rect_1", "shapes/rect_2");
    }

    /// <summary>Indexed by goals reached: 0-1, 2, 3, 4 and more.</summary>
    public static List<GameObject> BonusBalks()
    {
        // Order matters: index i gives bonus_balk_(i + 1), which are 5, 6, 7 and 8 blocks wide and
        // each 0.6 tall.
        return Load("shapes/bonus_balk_1", "shapes/bonus_balk_2", "shapes/bonus_balk_3", "shapes/bonus_balk_4");
    }

    public static List<GameObject> Particles()
    {
        return Load("shapes/particle_1", "shapes/particle_2");
    }

    /// <summary>The first-run shapes, one for each of the first drops.</summary>
    public static GameObject[] Tutorial()
    {
        // o appears twice, so slots 0 and 2 hold the same template object and the first drops are
        // o, i, o.
        return Load("shapes/o", "shapes/i", "shapes/o").ToArray();
    }

    /// <summary>Free characters; slot 0 is "none", which Shapes shows with the none icon.</summary>
    public static List<GameObject> Special()
    {
        return Load("characters/none", "characters/character_1", "characters/character_2", "characters/character_3",
            "characters/character_4", "characters/character_5", "characters/character_6");
    }

    public static List<GameObject> SpecialPaid()
    {
        return Load("characters/paid_1", "characters/paid_2", "characters/paid_3", "characters/paid_4");
    }

    public static GameObject NoneIcon()
    {
        // This is the same path as slot 0 of Special, so it returns that none template on its own.
        return (GameObject)Resources.Load("prefabs/characters/none");
    }

    public static GameObject StarParticle()
    {
        return (GameObject)Resources.Load("prefabs/star_particle");
    }

    public static List<GameObject> ArGood()
    {
        return Load("ar_shapes/cube", "ar_shapes/brick");
    }

    public static List<GameObject> ArBad()
    {
        return Load("ar_shapes/column", "ar_shapes/small");
    }

    public static List<GameObject> ArBalks()
    {
        return Load("ar_shapes/balk");
    }

    public static List<GameObject> ArDanger()
    {
        return Load("ar_shapes/pillar");
    }

    /// <summary>
    /// Callers pass names such as shapes/o and the prefabs/ prefix is added here; the list has one
    /// entry per name, in order, duplicates included.
    /// </summary>
    static List<GameObject> Load(params string[] names)
    {
        List<GameObject> prefabs = new List<GameObject>();
        foreach (string name in names)
        {
            prefabs.Add((GameObject)Resources.Load("prefabs/" + name));
        }
        return prefabs;
    }

    /// <summary>
    /// A droppable shape: a kinematic Rigidbody2D (it is handed over kinematic and
    /// ShapeController.Fall makes it dynamic), a PolygonCollider2D through the outline xy (x, y
    /// pairs in units of unit from the bounding box's corner) centred on the root, and a shapePic
    /// of the box's size. The aim hangs from the shape's bottom.
    /// </summary>
    static ShapeController Shape(float unit, params float[] xy)
    {
        // The first pass finds the bounding box from the largest x and y only, so the centring
        // below assumes the outline touches x = 0 and y = 0, as every caller's outline here does.
        float w = 0;
        float h = 0;
        // xy must hold an even count, because each step also reads xy[i + 1].
        for (int i = 0; i < xy.Length; i += 2)
        {
            w = Mathf.Max(w, xy[i] * unit);
            h = Mathf.Max(h, xy[i + 1] * unit);
        }
        Vector2[] points = new Vector2[xy.Length / 2];
        for (int i = 0; i < xy.Length; i += 2)
        {
            // Centring subtracts half the box. Box(2, 2) at U = 70 gives w = h = 140 and corners
            // (-70, -70) to (70, 70); T gives w = 210 and h = 140, and its first point (0, 1)
            // becomes (-105, 0).
            points[i / 2] = new Vector2(xy[i] * unit - w / 2, xy[i + 1] * unit - h / 2);
        }
        GameObject go = new GameObject("shape");
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.AddComponent<PolygonCollider2D>().points = points;
        ShapeController shape = go.AddComponent<ShapeController>();
        // The picture covers the whole bounding box, w by h, and is centred like the collider.
        shape.shapePic = PrefabKit.Sprite(go.transform, "pic", 0, 0, w, h);
        // The aim sits 460 below the bottom edge: for a 140-tall box the offset is -70 - 460 =
        // -530.
        shape.aimOffsetY = -h / 2 - 460;
        return shape;
    }

    static GameObject Box(float w, float h)
    {
        // The four corners in order make the collider a w by h rectangle in blocks, so I, at 4 by
        // 1, is 280 by 70.
        return Shape(U, 0, 0, w, 0, w, h, 0, h).gameObject;
    }

    /// <summary>A character: an octagon w by h drawn in its own colour.</summary>
    static GameObject Character(float w, float h, uint color)
    {
        // Eight points cut 30 percent off each corner. With unit 1, w and h are world units, so
        // Character(150, 150) spans 150 by 150 with its cuts at 45 and 105.
        ShapeController shape = Shape(1, 0.3f * w, 0, 0.7f * w, 0, w, 0.3f * h, w, 0.7f * h, 0.7f * w, h, 0.3f * w, h, 0, 0.7f * h, 0, 0.3f * h);
        shape.special = true;
        // One colour is written to both specialColor and buttonColor.
        shape.specialColor = shape.buttonColor = DNUtils.ToUnityColor(color);
        return shape.gameObject;
    }

    /// <summary>Debris thrown off a hard landing; it falls through everything until it leaves the view.</summary>
    static GameObject Particle(float w, float h)
    {
        SpriteRenderer pic = PrefabKit.Picture(w, h);
        // The body keeps its default type, so unlike Shape's kinematic body it falls as soon as it
        // exists.
        pic.gameObject.AddComponent<Rigidbody2D>();
        pic.gameObject.AddComponent<OutOfBoundsDestructor>();
        return pic.gameObject;
    }

    /// <summary>
    /// An AR block, w by h in its own units: ARPlayState scales it to 0.05, so one unit is 5 cm
    /// beside the pedestal at 0.05 and the 0.35 tower line. The child carries the mesh and box.
    /// </summary>
    static GameObject ArBlock(float w, float h)
    {
        GameObject go = new GameObject("ar_shape");
        go.AddComponent<Rigidbody>();
        go.AddComponent<ARShapeController>();
        // Scale is set on the child only. The root keeps unit scale for ARPlayState's 0.05, and
        // the w by h size lives in the block, so ArBrick is 2 by 1 by 1 before that scale.
        GameObject block = PrefabKit.Child(go.transform, "block");
        block.transform.localScale = new Vector3(w, h, 1);
        block.AddComponent<MeshRenderer>();
        // The child's BoxCollider acts for the root's Rigidbody, since Unity joins child colliders
        // to the nearest body above them.
        block.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// The path matches the name that Good passes to Load, with prefabs/ added.
    /// </summary>
    [ResourcePath("prefabs/shapes/o")]
    static GameObject O()
    {
        return Box(2, 2);
    }

    [ResourcePath("prefabs/shapes/i")]
    static GameObject I()
    {
        return Box(4, 1);
    }

    [ResourcePath("prefabs/shapes/brick")]
    static GameObject Brick()
    {
        return Box(3, 1);
    }

    [ResourcePath("prefabs/shapes/t")]
    static GameObject T()
    {
        // The outline traces a three-block bar on top and a one-block stem below it at x 1 to 2, a
        // bounding box of 3 by 2 blocks.
        return Shape(U, 0, 1, 1, 1, 1, 0, 2, 0, 2, 1, 3, 1, 3, 2, 0, 2).gameObject;
    }

    [ResourcePath("prefabs/shapes/l")]
    static GameObject L()
    {
        // A one-block column three high with a two-wide foot at the bottom; J below mirrors it,
        // with the column at x 1 to 2.
        return Shape(U, 0, 0, 2, 0, 2, 1, 1, 1, 1, 3, 0, 3).gameObject;
    }

    [ResourcePath("prefabs/shapes/j")]
    static GameObject J()
    {
        return Shape(U, 0, 0, 2, 0, 2, 3, 1, 3, 1, 1, 0, 1).gameObject;
    }

    [ResourcePath("prefabs/shapes/s")]
    static GameObject S()
    {
        // Two rows of 2 by 1 offset by one block, 3 by 2 in all: S shifts right going up, and Z
        // shifts left.
        return Shape(U, 0, 0, 2, 0, 2, 1, 3, 1, 3, 2, 1, 2, 1, 1, 0, 1).gameObject;
    }

    [ResourcePath("prefabs/shapes/z")]
    static GameObject Z()
    {
        return Shape(U, 1, 0, 3, 0, 3, 1, 2, 1, 2, 2, 0, 2, 0, 1, 1, 1).gameObject;
    }

    [ResourcePath("prefabs/shapes/balk_1")]
    static GameObject Balk1()
    {
        return Box(5, 0.5f);
    }

    [ResourcePath("prefabs/shapes/balk_2")]
    static GameObject Balk2()
    {
        return Box(6, 0.5f);
    }

    [ResourcePath("prefabs/shapes/triangle")]
    static GameObject Triangle()
    {
        // A base three blocks wide with its apex at (1.5, 2), so w = 210 and h = 140.
        return Shape(U, 0, 0, 3, 0, 1.5f, 2).gameObject;
    }

    [ResourcePath("prefabs/shapes/rhombus")]
    static GameObject Rhombus()
    {
        // A diamond whose tips sit at the middle of each side of a 2 by 2 box, 140 by 140.
        return Shape(U, 1, 0, 2, 1, 1, 2, 0, 1).gameObject;
    }

    [ResourcePath("prefabs/shapes/rect_1")]
    static GameObject Rect1()
    {
        return Box(2, 1);
    }

    [ResourcePath("prefabs/shapes/rect_2")]
    static GameObject Rect2()
    {
        // 1.5 by 1.5 blocks is 105 by 105.
        return Box(1.5f, 1.5f);
    }

    [ResourcePath("prefabs/shapes/bonus_balk_1")]
    static GameObject BonusBalk1()
    {
        return Box(5, 0.6f);
    }

    [ResourcePath("prefabs/shapes/bonus_balk_2")]
    static GameObject BonusBalk2()
    {
        return Box(6, 0.6f);
    }

    [ResourcePath("prefabs/shapes/bonus_balk_3")]
    static GameObject BonusBalk3()
    {
        return Box(7, 0.6f);
    }

    [ResourcePath("prefabs/shapes/bonus_balk_4")]
    static GameObject BonusBalk4()
    {
        return Box(8, 0.6f);
    }

    [ResourcePath("prefabs/shapes/particle_1")]
    static GameObject Particle1()
    {
        // Particle sizes are world units, not blocks.
        return Particle(20, 20);
    }

    [ResourcePath("prefabs/shapes/particle_2")]
    static GameObject Particle2()
    {
        return Particle(14, 28);
    }

    [ResourcePath("prefabs/characters/none")]
    static GameObject None()
    {
        // Unlike the characters, none has no body, collider or ShapeController, only a 150 by 150
        // icon child.
        GameObject none = new GameObject("none");
        PrefabKit.Sprite(none.transform, "icon", 0, 0, 150, 150);
        return none;
    }

    [ResourcePath("prefabs/characters/character_1")]
    static GameObject Character1()
    {
        return Character(150, 150, 0xF75F6F);
    }

    [ResourcePath("prefabs/characters/character_2")]
    static GameObject Character2()
    {
        return Character(180, 120, 0x00B7F7);
    }

    [ResourcePath("prefabs/characters/character_3")]
    static GameObject Character3()
    {
        return Character(120, 180, 0x0AE572);
    }

    [ResourcePath("prefabs/characters/character_4")]
    static GameObject Character4()
    {
        return Character(160, 160, 0xFAE449);
    }

    [ResourcePath("prefabs/characters/character_5")]
    static GameObject Character5()
    {
        return Character(210, 140, 0xAF9BF5);
    }

    [ResourcePath("prefabs/characters/character_6")]
    static GameObject Character6()
    {
        return Character(140, 140, 0xFF9F43);
    }

    [ResourcePath("prefabs/characters/paid_1")]
    static GameObject Paid1()
    {
        return Character(170, 170, 0xE84393);
    }

    [ResourcePath("prefabs/characters/paid_2")]
    static GameObject Paid2()
    {
        return Character(200, 150, 0x6C5CE7);
    }

    [ResourcePath("prefabs/characters/paid_3")]
    static GameObject Paid3()
    {
        return Character(150, 200, 0x00CEC9);
    }

    [ResourcePath("prefabs/characters/paid_4")]
    static GameObject Paid4()
    {
        return Character(180, 180, 0xFDCB6E);
    }

    /// <summary>Pooled burn spark: StarParticleController fades the SpriteRenderer on its own object.</summary>
    [ResourcePath("prefabs/star_particle")]
    static GameObject Star()
    {
        SpriteRenderer pic = PrefabKit.Picture(60, 60);
        // The controller is given the renderer on its own object.
        pic.gameObject.AddComponent<StarParticleController>().sprite = pic;
        return pic.gameObject;
    }

    [ResourcePath("prefabs/ar_shapes/cube")]
    static GameObject ArCube()
    {
        return ArBlock(1, 1);
    }

    [ResourcePath("prefabs/ar_shapes/brick")]
    static GameObject ArBrick()
    {
        return ArBlock(2, 1);
    }

    [ResourcePath("prefabs/ar_shapes/column")]
    static GameObject ArColumn()
    {
        return ArBlock(1, 2);
    }

    [ResourcePath("prefabs/ar_shapes/small")]
    static GameObject ArSmall()
    {
        return ArBlock(0.6f, 0.6f);
    }

    [ResourcePath("prefabs/ar_shapes/balk")]
    static GameObject ArBalk()
    {
        return ArBlock(4, 0.4f);
    }

    [ResourcePath("prefabs/ar_shapes/pillar")]
    static GameObject ArPillar()
    {
        return ArBlock(0.5f, 2.5f);
    }
}
