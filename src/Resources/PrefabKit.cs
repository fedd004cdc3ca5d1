using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers for the prefab builders in this folder: blank sprites of a size, children,
/// texts, and buttons whose sprite parts are filled in, so a button is one line.
/// </summary>
public static class PrefabKit
{
    /// <summary>A blank sprite, w by h world units.</summary>
    public static UnityEngine.Sprite Blank(float w, float h)
    {
        return UnityEngine.Sprite.Create(new Texture2D((int)w, (int)h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 1f);
    }

    /// <summary>A prefab root carrying the state script, with a Canvas when it has buttons.</summary>
    public static T State<T>(string name, bool canvas = true) where T : Component
    {
        GameObject root = new GameObject(name);
        if (canvas)
        {
            root.AddComponent<Canvas>();
        }
        return root.AddComponent<T>();
    }

    public static GameObject Child(Transform parent, string name, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Child<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component
    {
        return Child(parent, name, x, y).AddComponent<T>();
    }

    public static SpriteRenderer Sprite(Transform parent, string name, float x, float y, float w, float h)
    {
        SpriteRenderer sr = Child<SpriteRenderer>(parent, name, x, y);
        sr.sprite = Blank(w, h);
        return sr;
    }

    /// <summary>A prefab root drawn by one blank sprite of w by h.</summary>
    public static SpriteRenderer Picture(float w, float h)
    {
        return Sprite(null, "prefab", 0, 0, w, h);
    }

    public static Text Label(Transform parent, string name, float x, float y, string text = "")
    {
        Text t = Child<Text>(parent, name, x, y);
        t.text = text;
        t.font = (Font)Resources.Load("fonts/main", typeof(Font));
        t.fontSize = 40;
        return t;
    }

    /// <summary>A text or sprite that the night mode switch repaints (NightModePainter): grey by day, white at night.</summary>
    public static T Painted<T>(T c) where T : Component
    {
        c.gameObject.AddComponent<NightModePainter>();
        return c;
    }

    /// <summary>A localised text: DNLocalizator fills it from the string table by its id.</summary>
    public static Text Localised(Transform parent, string name, float x, float y, string textID)
    {
        Text t = Label(parent, name, x, y);
        t.gameObject.AddComponent<DNLocalizator>().textID = textID;
        return t;
    }

    /// <summary>
    /// A button of type T at (x, y), w by h. Every sprite part the type declares (stateUp, onDown,
    /// icon ...) that is still empty gets a child sprite of the button's size; an icon that is a
    /// GameObject gets a Text; a round button gets its radius.
    /// </summary>
    public static T Button<T>(Transform parent, string name, float x, float y, float w = 200, float h = 120) where T : DNButtonBase
    {
        GameObject go = Child(parent, name, x, y);
        if (typeof(T) == typeof(DNFlatButton) || typeof(T) == typeof(DNFadeButton) || typeof(T) == typeof(DNButtonUpDownColoredSprite))
        {
            go.AddComponent<SpriteRenderer>().sprite = Blank(w, h);
        }
        T button = go.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(button) != null)
            {
                continue;
            }
            if (f.FieldType == typeof(SpriteRenderer))
            {
                f.SetValue(button, Sprite(go.transform, f.Name, 0, 0, w, h));
            }
            else if (f.FieldType == typeof(GameObject) && f.Name == "icon")
            {
                f.SetValue(button, Label(go.transform, f.Name, 0, 0).gameObject);
            }
        }
        if (button is DNFlatRoundButton round)
        {
            round.radius = Mathf.Min(w, h) / 2f;
        }
        return button;
    }

    /// <summary>A DNButtonUpDownText whose label is filled from the string table by its id.</summary>
    public static DNButtonUpDownText TextButton(Transform parent, string name, float x, float y, string textID, float w = 200, float h = 120)
    {
        DNButtonUpDownText button = Button<DNButtonUpDownText>(parent, name, x, y, w, h);
        button.icon.AddComponent<DNLocalizator>().textID = textID;
        return button;
    }
}
