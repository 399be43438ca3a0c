/*
 * Starts Unity Ads and shows an ad when its GUI button is pressed, if an ad is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class unityadtest : MonoBehaviour
{
    void Start()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }

    void OnGUI()
    {
        if (GUILayout.Button("PRESS ME") && Advertisement.isReady())
        {
            Advertisement.Show();
        }
    }
}
