/*
 * A component that lives for the whole session and keeps the player's local identity and counters
 * in PlayerPrefs. These cover whether the player has played before, whether they are registered, a
 * generated username and password, a name-submitted flag and the number of games played. It also
 * sends a display name to the current Parse user. Instance creates the host GameObject on first
 * access. Awake then records the instance and keeps the object across scene loads.
 */
using UnityEngine;
using System.Text;
using System;
using System.Security.Cryptography;
using Parse;

public class SocialPlayerDetails : MonoBehaviour
{
    private static SocialPlayerDetails instance;
    private static readonly RandomNumberGenerator rng = new RNGCryptoServiceProvider();
    public bool submittedName = false;
    //instantiate this as game object for networking & registration of name
    public static SocialPlayerDetails Instance
    {
        // The first call sets the global flag, creates the object and returns the new component.
        // Later calls return the field that Awake filled. The flag decides which branch runs, not
        // a null check.
        get
        {
            if (!SocialGlobalVar.isSocialPlayerDetailsInstantiated)
            {
                SocialGlobalVar.isSocialPlayerDetailsInstantiated = true;
                return new GameObject("GLOBAL_SocialPlayerDetails").AddComponent<SocialPlayerDetails>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Builds a string of uppercase letters. Bytes of 234 or more are drawn again, because 234 is 9
    /// × 26, so the remaining values 0–233 spread evenly over A–Z. For example, byte 27 gives 27 %
    /// 26 = 1, which is 65 + 1, or 'B'.
    /// </summary>
    string RandomString(int size)
    {
        StringBuilder builder = new StringBuilder();
        byte[] buffer = new byte[1];
        for (int i = 0; i < size; i++)
        {
            do
            {
                rng.GetBytes(buffer);
            } while (buffer[0] >= 234);
            builder.Append(Convert.ToChar(buffer[0] % 26 + 65));
        }
        return builder.ToString();
    }

    public bool hasPlayedBefore()
    {
        return (PlayerPrefs.GetInt("PlayedBefore", 0) == 1);
    }

    public void SetPlayedBefore()
    {
        PlayerPrefs.SetInt("PlayedBefore", 1);
    }

    public bool isRegistered()
    {
        return (PlayerPrefs.GetInt("Registered", 0) == 1);
    }

    public void SetRegistered()
    {
        PlayerPrefs.SetInt("Registered", 1);
    }

    public string GetUsername()
    {
        return PlayerPrefs.GetString("Username", string.Empty);
    }

    public string GetPassword()
    {
        return PlayerPrefs.GetString("Password", string.Empty);
    }

    public void GenerateUsername()
    {
        PlayerPrefs.SetString("Username", RandomString(32));
    }

    public void GeneratePassword()
    {
        PlayerPrefs.SetString("Password", RandomString(32));
    }

    /// <summary>
    /// The default of -1 stands for a missing key. Any stored value other than -1 counts as
    /// submitted.
    /// </summary>
    public bool HasSubmittedName()
    {
        return PlayerPrefs.GetInt("SubmittedName", -1) != -1;
    }

    public void SubmittedName()
    {
        PlayerPrefs.SetInt("SubmittedName", 1);
    }

    /// <summary>
    /// The submittedName field is set only when the save finishes without being cancelled or
    /// faulted. The PlayerPrefs flag is written separately by SubmittedName().
    /// </summary>
    public void SubmitName(string name)
    {
        ParseUser user = ParseUser.CurrentUser;
        user["Name"] = name;
        user.SaveAsync().ContinueWith(t =>
        {
            if (!t.IsCanceled && !t.IsFaulted)
            {
                submittedName = true;
            }
        });
    }

    /// <summary>
    /// Reads, increments and writes back the "TimesPlayed" count. The first game stores 1.
    /// </summary>
    public void AddNewGame()
    {
        //update games played
        int gamesPlayed = GetGamesPlayed();
        gamesPlayed++;
        PlayerPrefs.SetInt("TimesPlayed", gamesPlayed);
    }

    public int GetGamesPlayed()
    {
        return PlayerPrefs.GetInt("TimesPlayed", 0);
    }
}
