using UnityEngine;

/// <summary>
/// Builders of the menu pieces the screens create by name: the gift box parts and the challenge
/// and character buttons of the selection grids.
/// </summary>
public static class ObjectsUi
{
    /// <summary>A DNBitmapText of the digits 0-9, each a blank 30 by 40 glyph, shrunk to maxWidth.</summary>
    public static DNBitmapText Digits(Transform parent, string name, float x, float y, float maxWidth)
    {
        DNBitmapText digits = PrefabKit.Child<DNBitmapText>(parent, name, x, y);
        digits.charactersCodes = "0123456789".ToCharArray();
        digits.charactersSprites = new Sprite[10];
        for (int i = 0; i < 10; i++)
        {
            digits.charactersSprites[i] = PrefabKit.Blank(30, 40);
        }
        digits.text = "";
        digits.color = Color.white;
        digits.xDistance = 32;
        digits.maxWidth = maxWidth;
        return digits;
    }

    [ResourcePath("prefabs/white")]
    static GameObject White()
    {
        return PrefabKit.Picture(100, 100).gameObject;
    }

    [ResourcePath("prefabs/gift_box")]
    static GameObject GiftBox()
    {
        return PrefabKit.Picture(200, 200).gameObject;
    }

    [ResourcePath("prefabs/coin_menu")]
    static GameObject CoinMenu()
    {
        return PrefabKit.Picture(60, 60).gameObject;
    }

    /// <summary>GiftState reads child 0 as the "+N" Text and child 1 as the star.</summary>
    [ResourcePath("prefabs/plus_label")]
    static GameObject PlusLabel()
    {
        GameObject label = new GameObject("plus_label");
        PrefabKit.Label(label.transform, "text", -40, 0);
        PrefabKit.Sprite(label.transform, "star", 60, 0, 60, 60);
        return label;
    }

    [ResourcePath("prefabs/challenge_button")]
    static GameObject Challenge()
    {
        ChallengeButton button = new GameObject("challenge_button").AddComponent<ChallengeButton>();
        Transform t = button.transform;
        button.icon = PrefabKit.Sprite(t, "icon", 0, 0, 180, 180);
        button.numberLabel = Digits(t, "number", 0, 0, 120);
        button.completeMark = PrefabKit.Sprite(t, "complete_mark", 60, -60, 60, 60);
        button.lockIcon = PrefabKit.Sprite(t, "lock", 0, 0, 80, 80);
        return button.gameObject;
    }

    /// <summary>A cell of the character grid: rows are 310 apart, the paid rows start a row and 200 below the last free one.</summary>
    [ResourcePath("prefabs/character_button")]
    static GameObject Character()
    {
        CharacterButton button = new GameObject("character_button").AddComponent<CharacterButton>();
        Transform t = button.transform;
        button.back = PrefabKit.Sprite(t, "back", 0, 0, 200, 200);
        button.icon = PrefabKit.Sprite(t, "icon", 0, 0, 150, 150);
        button.lockIcon = PrefabKit.Sprite(t, "lock", 70, 70, 50, 50);
        button.selectRect = PrefabKit.Sprite(t, "select", 0, 0, 210, 210);
        button.priceLabel = PrefabKit.Label(t, "price", 0, -70);
        return button.gameObject;
    }
}
