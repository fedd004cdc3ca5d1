/*
 * Central string names for assets. The "messages/" entries carry a folder prefix, so each must
 * match both folder and asset name.
 */
using UnityEngine;

class AssetNames
{
	/// <summary>
	/// Renaming a value here changes what is looked up at every use of the constant, so it must
	/// stay in step with the asset's actual name.
	/// </summary>
	public const string EMPTY_OBJECT = "empty_object";
	public const string WHITE = "white";
	public const string SPIKE = "spike";
	public const string ENEMY = "enemy";
	public const string COIN = "coin";
	public const string CLOCK_BONUS = "clock_bonus";
	public const string STAR = "star";
	public const string HAND = "hand_tutorial";
	public const string GIFT_BOX = "gift_box";
	public const string SHINING = "shining";
    public const string COIN_MENU = "coin_menu";
    public const string PLUS_LABEL = "plus_label";
    public const string CIRCLE = "circle";
	public const string RAY = "ray";
	public const string COIN_BLINK = "blink_coin";
	public const string LINE_GIFT = "messages/line_gift";
	public const string LINE_GIFT_TIMER = "messages/line_gift_timer";
	public const string LINE_TOGO = "messages/line_togo";
	public const string LINE_UNLOCK_HERO = "messages/line_unlock_hero";
	public const string LINE_REWARDED_VIDEO = "messages/line_rewarded_video";
}
