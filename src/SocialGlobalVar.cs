/*
 * Static, shared state that the game's components read and write with no owning object. It holds
 * flags for the store and purchases, the token count and refill timing, and fixed settings for ads
 * and sharing. In this code, TokenRefiller uses tokens, maxTokens, secToRefill and refillTime.
 * StoreButton toggles storeMenuOpen, isBuying and blockNextAd, and it waits on
 * isIAPStoreInstantiated and boughtUnlock. SocialPlayerDetails uses
 * isSocialPlayerDetailsInstantiated.
 */
using UnityEngine;

public static class SocialGlobalVar
{
    public static bool FBListening;

    public static bool isIAPInstantiated;

    public static bool isIAPStoreInstantiated;

    public static bool isSocialPlayerDetailsInstantiated;

    public static bool isLoggedIn;

    public static bool isBuying;

    public static bool storeReady;

    public static bool boughtUnlock;

    public static bool isOffline;

    public static int currScore;

    public static bool storeMenuOpen;

    public static int tokens;

    /// <summary>
    /// Seconds left until the next token. TokenRefiller writes this, and sets it to -100 when
    /// tokens are at maxTokens.
    /// </summary>
    public static float refillTime;

    public static bool blockFB;

    public static bool hasRewardedThisRound;

    public static bool isPRO;

    public static bool blockNextAd;

    /// <summary>
    /// 900 seconds is 15 minutes per token. TokenRefiller divides the elapsed seconds by this
    /// value.
    /// </summary>
    public static int secToRefill = 900;

    public static string noTokenTitle = "Sorry...";

    public static string noTokenDesc = "You have no tokens left. Wait for it to refill, watch an ad, or buy more from the shop!";

    public static int maxTokens = 5;

    public static int tokenPerRewardVid = 2;

    public static string FBPostTitle = "Beat My Score in Galaxy Space Ship Planet Defender";

    public static string FBPostCaption = string.Empty;

    public static string FBPostDescription = "Be the best shooter and defender of your spaceship base planet in this galaxy space arcade shooter style game. Engage in a galactic dogfight in a UFO blitz that comes in waves and defend your planet from the alien invasion.";

    public static string AppleID = "YOUR_APPLE_APP_ID";

    public static string GooglePlayURL = "https://play.google.com/store/apps/details?id=com.valmerel.pongflux";

    /// <summary>
    /// These four values add up to 100, and so do the three *_Rewarded_Prob values below.
    /// </summary>
    public static int PH_Prob = 30;

    public static int CB_Prob = 30;

    public static int HZ_Prob = 30;

    public static int UA_Prob = 10;

    public static int SecBetweenAds = 30;

    public static int PH_Prob_MENU = 50;

    public static int CB_Rewarded_Prob = 33;

    public static int HZ_Rewarded_Prob = 33;

    public static int UA_Rewarded_Prob = 34;

    public static string androidAppToken = "YOUR_ANDROID_APP_TOKEN";

    public static string androidAppSecret = "YOUR_ANDROID_APP_SECRET";

    public static string iosAppToken = "YOUR_IOS_APP_TOKEN";

    public static string iosAppSecret = "YOUR_IOS_APP_SECRET";

    public static string heyZapID = "YOUR_HEYZAP_PUBLISHER_ID";

    public static string UnityAdGameID = "YOUR_UNITY_ADS_GAME_ID";
}
