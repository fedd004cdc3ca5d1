/*
 * Static helpers shared across the game. Object creation loads a prefab from Resources under
 * prefabs/, instantiates it at the origin and parents it under the root of DNStateManager's top
 * state. The sprite and state overloads build on that, then reparent the object or fetch its
 * SpriteRenderer. InitZ and AddChild set depth relative to the top state or to a parent. The
 * remaining helpers handle math, colour conversion, random picks, timed sound sequences through
 * DNTimer objects added to the top state, and haptics gated by GameData's vibration setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;

public class DNUtils
{

    public static GameObject CreateResource(string name)
    {
        GameObject go = null;

        try
        {
            // Loads the Resources path prefabs/name. A missing prefab makes Instantiate throw,
            // which the catch below logs, leaving go null.
            go = UnityEngine.Object.Instantiate(Resources.Load("prefabs/" + name), Vector3.zero, Quaternion.identity) as GameObject;

            if (!go)
                Debug.Log("can't create object " + name);

            DNGameState state = DNStateManager.GetInstance().GetTopState();
            if (state != null && state.GetRoot() != null)
            {
                // SetParent keeps the world pose, so the new object stays at the world origin
                // rather than at the root's local origin.
                go.transform.SetParent(state.GetRoot().transform);
            }
        }
        catch (Exception e)
        {
            Debug.Log(name + " not found. " + e.Message);
        }

        // Null when loading or instantiation failed. The overloads below use the result without
        // checking it, so they need a name that resolves.
        return go;
    }

    public static GameObject CloneObject(GameObject original)
    {
        GameObject go = null;

        try
        {
            go = UnityEngine.Object.Instantiate(original, Vector3.zero, Quaternion.identity);
			
			// The clone has no parent yet, so copying localPosition sets its world position to the
			// original's local coordinates, and reparenting below keeps that. Example: an original
			// at local (1,2,0) under a moved parent ends up at world (1,2,0).
			go.transform.rotation = original.transform.rotation;
			go.transform.localScale = original.transform.localScale;
			go.transform.localPosition = original.transform.localPosition;
			
            if (!go)
                Debug.Log("can't create object " + original.name);

            DNGameState state = DNStateManager.GetInstance().GetTopState();
            if (state != null && state.GetRoot() != null)
            {
                go.transform.SetParent(state.GetRoot().transform);
            }
        }
        catch (Exception e)
        {
            // Any exception is logged under the original's name, and go is returned as it stands,
            // possibly null.
            Debug.Log(original.name + " not found. " + e.Message);
        }

        return go;
    }

    /// <summary>
    /// Time of the last haptic that actually fired; Haptic compares against it.
    /// </summary>
    private static DateTime lastHapticTime = DateTime.Now;

    public static void SheduleLocalNotifications()
    {
    }

    static void ScheduleNotificationForWithMessage(string text, DateTime fireDate)
    {
    }

    static void CancelAllLocalNotifications()
    {
    }

    public static Vector2 Vector2FromAngle(float a)
    {
        // Takes degrees: 90 gives about (0,1) and 180 about (-1,0).
        a *= Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    public static int GetNumberOfFilesInderectory(string path)
    {
        int filesCount = 0;
        DirectoryInfo dir = new DirectoryInfo(path);
        // Counts only files directly in path, not in subfolders, and skips .meta by an exact,
        // case-sensitive extension match: a folder with a.png and a.png.meta returns 1. A missing
        // folder makes GetFiles throw.
        foreach (FileInfo file in dir.GetFiles())
        {
            if (file.Extension != ".meta")
            {
                filesCount = filesCount + 1;
            }
        }
        return filesCount;
    }

    public static GameObject CreateResource(string name, DNGameState state)
    {
        GameObject go = CreateResource(name);
        // Moves the object from the top state's root to this state's own transform, keeping its
        // world pose.
        go.transform.SetParent(state.transform);
        return go;
    }

    public static SpriteRenderer CreateSprite(string name)
    {
        // Loads prefabs/sprites/name through CreateResource. The prefab needs a SpriteRenderer on
        // its root object, otherwise GetComponent returns null.
        GameObject go = CreateResource("sprites/" + name);

        return go.GetComponent<SpriteRenderer>();
    }

    public static SpriteRenderer CreateSprite(string name, Transform parent)
    {
        GameObject go = CreateResource("sprites/" + name);
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();

        // Reparenting keeps the world pose, so the sprite stays at the world origin under parent.
        renderer.transform.SetParent(parent);

        return renderer;
    }

    public static SpriteRenderer CreateSprite(string name, DNGameState state)
    {
        return CreateResource("sprites/" + name, state).GetComponent<SpriteRenderer>();
    }

    public static void InitZ(Transform transform, float offset_z)
    {
        // z is the top state's z plus offset_z: a top-state z of 5 with offset -1 gives 4.
        transform.position = new Vector3(transform.position.x, transform.position.y,
            DNStateManager.GetInstance().GetTopStateZ() + offset_z);
    }

    public static void InitZ(Transform transform)
    {
        // This overload negates the top state's z, so a top-state z of 5 gives -5, while the
        // GameObject overload below gives 5.
        transform.position = new Vector3(transform.position.x, transform.position.y,
            -DNStateManager.GetInstance().GetTopStateZ());
    }

    public static void InitZ(GameObject go)
    {
        go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y,
            DNStateManager.GetInstance().GetTopStateZ());
    }

    /// <summary>
    /// Reads 0xRRGGBB and ignores the top byte; 0xFF0000 gives r = 1.
    /// </summary>
    public static Color ToUnityColor(uint color)
    {
        float r = ((color & 0xff0000) >> 16) / 255f;
        float g = ((color & 0x00ff00) >> 8) / 255f;
        float b = ((color & 0x0000ff) >> 0) / 255f;

        return new Color(r, g, b, 1);
    }

    public static Color ToUnityColor(uint color, float alpha)
    {
        // Same channels as the one-argument form with alpha replaced: (0x00FF00, 0.5) gives (0, 1,
        // 0, 0.5).
        Color uniColor = ToUnityColor(color);
        uniColor.a = alpha;

        return uniColor;
    }

    public static float CalcAngle(Vector2 a, Vector2 b, Vector2 c)
    {
        // Angle at vertex a between the rays to b and c, in radians, computed as the acos of their
        // dot product over the product of their lengths. Example: a (0,0), b (1,0) and c (0,1)
        // give π/2. If b or c equals a, the division is 0/0 and the result is NaN.
        return Mathf.Acos((((b.x - a.x) * (c.x - a.x)) + (b.y - a.y) * (c.y - a.y)) / (Vector2.Distance(a, b) * Vector2.Distance(a, c)));
    }

    public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Parametric test: the segments meet where p1 + alpha·a equals p3 + beta·(p4 - p3), and
        // both alpha and beta must lie in [0, 1]. Each numerator is compared with its denominator
        // according to sign, with no division.
        Vector2 a = p2 - p1;
        Vector2 b = p3 - p4;
        Vector2 c = p1 - p3;

        float alphaNumerator = b.y * c.x - b.x * c.y;
        float alphaDenominator = a.y * b.x - a.x * b.y;
        float betaNumerator = a.x * c.y - a.y * c.x;
        float betaDenominator = a.y * b.x - a.x * b.y;

        bool intersect = true;

        // A zero denominator means the segments are parallel or collinear, and they are reported
        // as not intersecting even when they overlap.
        if (alphaDenominator == 0 || betaDenominator == 0)
        {
            intersect = false;
        }
        else
        {
            // Example: (0,0)-(2,2) against (0,2)-(2,0) gives alphaNumerator -4 over -8, so alpha
            // is 0.5. Beta is also -4 over -8, so the segments cross at their midpoints. The
            // bounds are inclusive, so touching endpoints count as intersecting.
            if (alphaDenominator > 0)
            {
                if (alphaNumerator < 0 || alphaNumerator > alphaDenominator)
                {
                    intersect = false;
                }
            }
            else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator)
            {
                intersect = false;
            }

            if (intersect && betaDenominator > 0)
            {
                if (betaNumerator < 0 || betaNumerator > betaDenominator)
                {
                    intersect = false;
                }
            }
            else if (betaNumerator > 0 || betaNumerator < betaDenominator)
            {
                intersect = false;
            }
        }

        return intersect;
    }

    public static float RadToGrad(float rad)
    {
        return rad * 180 / Mathf.PI;
    }

    public static float GradToRad(float grad)
    {
        return grad * Mathf.PI / 180;
    }

    public static void AddChild(GameObject parent, GameObject child)
    {
        child.transform.SetParent(parent.transform);
        // SetParent keeps the child's world position; only its world z is then replaced with the
        // parent's.
        child.transform.position = new Vector3(child.transform.position.x, child.transform.position.y, parent.transform.position.z);
    }

    public static T AnyOf<T>(List<T> list)
    {
        // With int arguments, Random.Range excludes the upper bound, so every index from 0 to
        // Count-1 is equally likely. An empty list makes the indexing throw.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T AnyOf<T>(T[] list)
    {
        return list[UnityEngine.Random.Range(0, list.Length)];
    }

    public static float DistancePointToSegment(Vector3 p, Vector3[] seg)
    {
        // Projects p onto the segment. c1 ≤ 0 means the foot falls before seg[0] and c2 ≤ c1 means
        // it falls past seg[1]; otherwise the foot is seg[0] + b·v with b in (0, 1). Only seg[0]
        // and seg[1] are read, and a zero-length segment takes the first branch, returning the
        // distance to seg[0].
        Vector3 v = seg[1] - seg[0];
        Vector3 w = p - seg[0];

        float c1 = Vector3.Dot(w, v);
        if (c1 <= 0)
            return Mathf.Sqrt((p - seg[0]).x * (p - seg[0]).x + (p - seg[0]).y * (p - seg[0]).y + (p - seg[0]).z * (p - seg[0]).z);

        float c2 = Vector3.Dot(v, v);
        if (c2 <= c1)
            return Mathf.Sqrt((p - seg[1]).x * (p - seg[1]).x + (p - seg[1]).y * (p - seg[1]).y + (p - seg[1]).z * (p - seg[1]).z);

        // Example: segment (0,0,0)-(4,0,0) and p (2,3,0) give c1 8, c2 16, b 0.5, foot (2,0,0) and
        // distance 3.
        float b = c1 / c2;
        Vector3 Pb = seg[0] + b * v;
        return Mathf.Sqrt((p - Pb).x * (p - Pb).x + (p - Pb).y * (p - Pb).y + (p - Pb).z * (p - Pb).z);
    }

    public static float Distance2D(Vector3 v1, Vector3 v2)
    {
        // Ignores z: (0,0,5) and (3,4,-2) are 5 apart.
        return Mathf.Sqrt((v1.x - v2.x) * (v1.x - v2.x) + (v1.y - v2.y) * (v1.y - v2.y));
    }

    public static void PlaySounds(List<string> sounds, float delay, float volume)
    {
        for (int i = 0; i < sounds.Count; ++i)
        {
            // Copied inside the loop so each closure keeps its own sound name.
            string snd = sounds[i];
            // Each sound gets its own timer on the top state with a start of i·delay: delay 0.2
            // and three sounds give 0, 0.2 and 0.4.
            DNStateManager.GetInstance().GetTopState().AddGameObject(new DNTimer(delegate ()
            {
                DNSoundManager.GetInstance().PlaySound(snd, volume);
            }, i * delay, 1));
        }
    }

    public static bool IsLongDevice()
    {
        return true;
    }

    public static float Sign(float value)
    {
        // Zero counts as positive and returns 1.
        if (value < 0f)
            return -1f;
        return 1f;
    }

    public static void FitText(UnityEngine.UI.Text text)
    {
        // Only two- and three-character strings are rescaled. Any other length leaves the current
        // scale unchanged, without resetting it to 1.
        switch (text.text.Length)
        {
            case 2:
                text.transform.localScale = Vector3.one * 0.75f;
                break;
            case 3:
                text.transform.localScale = Vector3.one * 0.6f;
                break;
        }
    }

    public static void Haptic(iOSHapticFeedback.iOSFeedbackType type)
    {
        // Skips only a call whose DateTime.Now reads exactly the stored time; the stamp moves only
        // when a haptic actually fires.
        if (DateTime.Now == lastHapticTime) return;
        if (GameData.GetInstance().IsVibrationEnabled() && DNStateManager.GetInstance().hapticFeedback.IsSupported())
        {
            DNStateManager.GetInstance().hapticFeedback.Trigger(type);

            lastHapticTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Model strings that IsVuforiaSupported compares against SystemInfo.deviceModel.
    /// </summary>
    private static readonly List<string> DeviceList = new List<string>
    {
        "samsung SM-N920V",
        "samsung SM-N920S",
        "samsung SM-N9208",
        "samsung SM-N920K",
        "samsung SM-N920L",
        "samsung SM-N920C",
        "samsung SM-N920I",
        "samsung SM-N9200",
        "samsung SM-N920T",
        "samsung SM-N920P",
        "samsung SM-N920G",
        "samsung SAMSUNG-SM-N920A",
        "samsung SM-N920W8",
        "samsung SM-G920F",
        "samsung SM-G920S",
        "samsung SM-G920I",
        "samsung SM-G920K",
        "samsung SM-G920L",
        "samsung SM-G9200",
        "samsung SM-G920P",
        "samsung SM-G920V",
        "samsung SM-G9209",
        "samsung SM-G920W8",
        "samsung SM-G9208",
        "samsung SAMSUNG-SM-G920A",
        "samsung SM-G920T",
        "samsung SM-G920R4",
        "samsung SM-G920R7",
        "samsung SM-G920X",
        "samsung SM-G925I",
        "samsung SM-G925S",
        "samsung SM-G9250",
        "samsung SM-G925K",
        "samsung SM-G925F",
        "samsung SM-G925L",
        "samsung SM-G925V",
        "samsung SM-G925W8",
        "samsung SM-G925T",
        "samsung SM-G925P",
        "samsung SAMSUNG-SM-G925A",
        "samsung SM-G925X",
        "samsung SM-G930F",
        "samsung SM-G930K",
        "samsung SM-G930L",
        "samsung SM-G930S",
        "samsung SM-G930W8",
        "samsung SAMSUNG-SM-G930A",
        "samsung SM-G930P",
        "samsung SM-G930V",
        "samsung SM-G9300",
        "samsung SM-G930T",
        "samsung SM-G930R4",
        "samsung SM-G9308",
        "samsung SM-G930U",
        "samsung SM-G930T1",
        "samsung SAMSUNG-SM-G930AZ",
        "samsung SM-G930VL",
        "samsung SM-G930R7",
        "samsung SM-G930R6",
        "samsung SM-G935F",
        "samsung SM-G935S",
        "samsung SM-G935K",
        "samsung SM-G935X",
        "samsung SM-G935L",
        "samsung SM-G935W8",
        "samsung SM-G935U",
        "samsung SM-G935V",
        "samsung SM-G935T",
        "samsung SM-G935P",
        "samsung SM-G9350",
        "samsung SAMSUNG-SM-G935A",
        "samsung SM-G935R4",
        "samsung SM-N950F",
        "samsung SM-N950XN",
        "samsung SM-N950N",
        "samsung SM-N950U",
        "samsung SM-N9500",
        "samsung SM-G950F",
        "samsung SM-G950N",
        "samsung SM-G950X",
        "samsung SM-G950XN",
        "samsung SM-G950U",
        "samsung SM-G9500",
        "samsung SM-G950U1",
        "samsung SM-G950W",
        "samsung SM-G9508",
        "samsung SM-G950K",
        "samsung SM-G950XC",
        "samsung SM-G955F",
        "samsung SM-G955N",
        "samsung SM-G955X",
        "samsung SM-G955XN",
        "samsung SM-G955U",
        "samsung SM-G9550",
        "samsung SM-G955U1",
        "samsung SM-G955W",
        "samsung SM-G955XC",
        "Xiaomi Redmi 3S",
        "OPPO OPPO R9sk",
        "OPPO OPPO R9st",
        "OPPO OPPO R9s",
        "OPPO OPPO R9s Plus",
        "OPPO OPPO R11",
        "OPPO OPPO R11t",
        "Google Pixel",
        "Google Pixel 2",
        "Google Pixel 2 XL",
        "Huawei Nexus 6P",
        "motorola Moto G (4)",
        "iPad6,11",
        "iPad6,12",

        "iPad4,1",
        "iPad4,2",
        "iPad4,3",
        "iPad5,3",
        "iPad5,4",
        "iPad4,4",
        "iPad4,5",
        "iPad4,6",
        "iPad4,7",
        "iPad4,8",
        "iPad4,9",
        "iPad5,1",
        "iPad5,2",
        "iPhone6,1",
        "iPhone6,2",
        "iPhone8,4",
        "iPhone7,2",
        "iPhone7,1",
        "iPhone8,1",
        "iPhone8,2",
        "iPhone9,1",
        "iPhone9,3",
        "iPhone9,2",
        "iPhone9,4",
        "iPhone10,1",
        "iPhone10,4",
        "iPhone10,2",
        "iPhone10,5",
        "iPhone10,3",
        "iPhone10,6",
        "iPad6,7",
        "iPad6,8",
        "iPad7,3",
        "iPad7,4",
        "iPad7,1",
        "iPad7,2",
        "iPad6,3",
        "iPad6,4",
    };


    public static bool IsVuforiaSupported()
    {
        string model = SystemInfo.deviceModel;

        // Whole-string match ignoring case, through the LINQ Contains overload that takes a
        // comparer. Any model not in the list logs a warning and returns false.
        if (DeviceList.Contains(model, StringComparer.OrdinalIgnoreCase))
            return true;

        Debug.LogWarning(string.Format("Device Model '{0} is not currently supported by Vuforia Ground Plane", model));
        return false;
    }
}
