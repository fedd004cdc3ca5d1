/*
 * Draws a short string as a row of sprites, one per character, looked up through two parallel
 * inspector arrays. Awake builds the lookup and a fixed pool of maxDigits renderers under a proxy
 * object, then applies the stored text and colour. SetText reassigns the sprites, recentres them
 * and shrinks the proxy when the row is wider than maxWidth.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DNBitmapText : MonoBehaviour
{
    public enum HorAlign 
    {
        center,
        left
    }

    public char[] charactersCodes;
    public Sprite[] charactersSprites;
    public string text;

    /// <summary>
    /// Filled in Awake from charactersCodes[i] to charactersSprites[i]; SetText indexes it
    /// directly, so each character passed in must be a key or the lookup throws.
    /// </summary>
    private Dictionary<char, Sprite> charToSprite;
    private SpriteRenderer[] letterObjects;
    /// <summary>
    /// Parent of all letter renderers; SetText scales this object rather than the component's own
    /// transform, so fitting to maxWidth leaves the outer transform alone.
    /// </summary>
    private GameObject proxy;
    public Color color;
    public float xDistance;
    public float maxWidth;
    public HorAlign align = HorAlign.center;
    public int maxDigits = 5;

    /// <summary>
    /// Stays false until Awake has built the renderers, so SetText called earlier only stores the
    /// string and Awake applies it afterwards.
    /// </summary>
    private bool initialized = false;

    public void SetColor(Color color)
    {
        this.color = color;

        foreach (SpriteRenderer letter in letterObjects)
        {
            letter.color = color;
        }
    }

    void Awake()
    {
        charToSprite = new Dictionary<char, Sprite>();

        for (int i = 0; i < charactersCodes.Length; ++i)
        {
            // Dictionary.Add throws on a repeated code, and a sprites array shorter than the codes
            // array throws on the index.
            charToSprite.Add(charactersCodes[i], charactersSprites[i]);
        }

        proxy = new GameObject();
        proxy.transform.SetParent(transform);
        proxy.transform.localPosition = Vector3.zero;
        proxy.transform.localScale = Vector3.one; 

        letterObjects = new SpriteRenderer[maxDigits];

        for (int i = 0; i < maxDigits; ++i)
        {
            GameObject go = new GameObject();
            letterObjects[i] = go.AddComponent<SpriteRenderer>();
            go.transform.SetParent(proxy.transform);
            // Slots start xDistance apart from the proxy origin; left alignment keeps these
            // positions, since SetText only repositions for center.
            go.transform.localPosition = new Vector3(xDistance * i, 0);
            go.transform.localScale = Vector3.one;
            go.layer = gameObject.layer;
        }

        initialized = true;

        SetText(text);
        SetColor(color);
    }

    public void SetText(string text)
    {
        this.text = text;

        if (!initialized)
            return;

        char[] chars = text.ToCharArray();

        for (int i = 0; i < maxDigits; ++i)
        {
            // Clears every slot first so a shorter new string does not leave sprites from the
            // previous one showing.
            letterObjects[i].sprite = null;
        }

        // Characters past maxDigits get no renderer and are not drawn.
        for (int i = 0; i < chars.Length && i < maxDigits; ++i)
        {
            letterObjects[i].sprite = charToSprite[chars[i]];
        }

        // Width counts every character in the string, including any beyond maxDigits.
        float width = xDistance * chars.Length;

        switch (align)
        {
            case HorAlign.center:
                {
                    // Centres the row on the proxy origin. Example: xDistance 10 and three
                    // characters give width 30 and offset -10, so letters sit at -10, 0 and 10.
                    float offset = -width / 2 + xDistance * 0.5f;
                    for (int i = 0; i < chars.Length && i < maxDigits; ++i)
                    {
                        letterObjects[i].transform.localPosition = new Vector3(offset + i * xDistance, 0);
                    }
                    break;
                }
        }

        // Uniform shrink to fit: width 30 with maxWidth 20 scales the proxy to about 0.67;
        // otherwise the scale resets to 1 so an earlier shrink does not persist.
        if (width > maxWidth)
        {
            proxy.transform.localScale = Vector3.one * maxWidth / width;
        }
        else
        {
            proxy.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Starts one linear DOTween fade per renderer, empty slots included, all with the same
    /// duration and delay.
    /// </summary>
    public void DOFade(float alpha, float time, float delay = 0)
    {
        foreach (SpriteRenderer letter in letterObjects)
        {
            letter.DOFade(alpha, time).SetEase(Ease.Linear).SetDelay(delay);
        }
    }
}
