/*
 * Constant names of sound clips, kept together so callers share one set of spellings.
 */
using UnityEngine;

class Sounds 
{
	public const string MUSIC = "music";
	public const string BUY_UPGRADE = "buy_upgrade";
	public const string CLICK = "click";
	public const string COIN = "coin";
	public const string HIGHLIGHT_BASE = "correct_";
	public const string NEW_BEST = "new_best";
	public const string FALLING = "fall";
    public const string WATER_SPLASH = "water_splash";


}
