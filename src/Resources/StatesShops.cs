/*
 * Builds the root GameObjects of the boosters shop and the coins shop, each registered through its
 * ResourcePath attribute under a States constant. Each lays out a top row at y 780 and a column of
 * wide buttons below it, then stores the buttons and labels in the state's fields for the state to
 * fill in.
 */
using UnityEngine;
using UnityEngine.UI;
using static PrefabKit;

/// <summary>
/// The boosters shop and the stars shop: a top bar with back and stars, and one row a purchase
/// with its count or price on it.
/// </summary>
public static class StatesShops
{
    [ResourcePath(States.BOOSTERS_SHOP_STATE)]
    static GameObject BoostersShop()
    {
        BoostersShopState shop = State<BoostersShopState>("boostersshopstate");
        Transform t = shop.transform;
        shop.backButton = Button<DNButtonUpDownIcon>(t, "backButton", -420, 780, 120, 120);
        Label(t, "characters_label", 0, 780);
        shop.coins = Label(t, "coins", 420, 780);
        shop.buttonStarsShop = Button<DNButtonUpDownIcon>(t, "buttonStarsShop", 250, 780, 80, 80);
        shop.buyBoosterRainbow = Button<DNButtonUpDownIcon>(t, "buyBoosterRainbow", 0, 300, 600, 220);
        // Each count label is a child of its buy button, so x 200 is an offset from the button's
        // centre and the label moves with the button. The rows sit 300 apart, at y 300, 0 and
        // -300.
        shop.boosterRainbowCount = Label(shop.buyBoosterRainbow.transform, "boosterRainbowCount", 200, 0);
        shop.buyBoosterDrop = Button<DNButtonUpDownIcon>(t, "buyBoosterDrop", 0, 0, 600, 220);
        shop.boosterDropCount = Label(shop.buyBoosterDrop.transform, "boosterDropCount", 200, 0);
        shop.buyBoosterRotate = Button<DNButtonUpDownIcon>(t, "buyBoosterRotate", 0, -300, 600, 220);
        shop.booterRotateCount = Label(shop.buyBoosterRotate.transform, "booterRotateCount", 200, 0);
        return shop.gameObject;
    }

    /// <summary>
    /// Adds a price label 150 right of a purchase button's centre, with a DNTextFitter set to
    /// maxWidth 250. The four priced buttons each get one; the ads button gets none.
    /// </summary>
    static Text Price(DNGuiObject button)
    {
        Text price = Label(button.transform, "price", 150, 0);
        price.gameObject.AddComponent<DNTextFitter>().maxWidth = 250;
        return price;
    }

    [ResourcePath(States.COINS_SHOP_STATE)]
    static GameObject CoinsShop()
    {
        CoinsShopState shop = State<CoinsShopState>("coinsshopstate");
        Transform t = shop.transform;
        shop.backButton = Button<DNButtonUpDownIcon>(t, "backButton", -420, 780, 120, 120);
        shop.coins = Label(t, "coins", 420, 780);
        // The priced rows step down by 250, from y 450 to -300, and the ads button sits lower, at
        // -580.
        shop.button1 = Button<DNButtonUpDownIcon>(t, "button1", 0, 450, 600, 200);
        shop.price1 = Price(shop.button1);
        shop.button2 = Button<DNButtonUpDownIcon>(t, "button2", 0, 200, 600, 200);
        shop.price2 = Price(shop.button2);
        shop.button3 = Button<DNButtonUpDownIcon>(t, "button3", 0, -50, 600, 200);
        shop.price3 = Price(shop.button3);
        shop.button4 = Button<DNButtonUpDownIcon>(t, "button4", 0, -300, 600, 200);
        shop.price4 = Price(shop.button4);
        shop.ads = Button<DNButtonUpDownIcon>(t, "ads", 0, -580, 600, 200);
        return shop.gameObject;
    }
}
