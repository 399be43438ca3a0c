// Stand-ins for the ad services: Ads (the more-games page) and UnityEngine.Advertisements (video
// ads). They show nothing; each request is written to the log.
using UnityEngine;

public class Ads
{
    static readonly Ads instance = new Ads();

    public static Ads Instance { get { return instance; } }

    public void ShowMoreGames()
    {
        Debug.Log("Ads: more games page shown");
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Debug.Log("Ads: initialized for game " + gameId);
        }

        public static bool isReady() { return initialized; }

        public static void Show()
        {
            Debug.Log("Ads: video ad shown");
        }
    }
}
