using UnityEngine;
using System.Threading.Tasks;
using Parse;
using Soomla.Store.Example;

/// <summary>
/// The scene's link to the player's services: spends a token for each round, counts games, records
/// the final score and logs the player in to the online backend.
/// </summary>
public class SocialController : MonoBehaviour
{
    private static SocialController instance;

    private GameStore store;

    public static SocialController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        // Made here so the token balance is loaded before TokenRefiller first counts on it.
        store = GameStore.Instance;
    }

    /// <summary>
    /// The first run registers generated credentials; later runs log in with the stored ones.
    /// </summary>
    void Start()
    {
        SocialPlayerDetails details = SocialPlayerDetails.Instance;
        if (!details.isRegistered())
        {
            details.GenerateUsername();
            details.GeneratePassword();
            ParseUser user = new ParseUser() { Username = details.GetUsername(), Password = details.GetPassword() };
            user.SignUpAsync().ContinueWith(t =>
            {
                if (LoggedIn(t))
                {
                    details.SetRegistered();
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
        else
        {
            ParseUser.LogInAsync(details.GetUsername(), details.GetPassword()).ContinueWith(t => LoggedIn(t), TaskContinuationOptions.ExecuteSynchronously);
        }
    }

    private bool LoggedIn(Task t)
    {
        SocialGlobalVar.isLoggedIn = !t.IsCanceled && !t.IsFaulted;
        Debug.Log(SocialGlobalVar.isLoggedIn ? "Logged in as " + ParseUser.CurrentUser.Username : "Log in failed");
        return SocialGlobalVar.isLoggedIn;
    }

    /// <summary>
    /// True when the unlimited unlock is owned or a token is left to spend; otherwise the player is
    /// told and nothing is spent.
    /// </summary>
    public bool SpendToken()
    {
        if (SocialGlobalVar.boughtUnlock)
        {
            return true;
        }
        if (SocialGlobalVar.tokens > 0)
        {
            store.GiveToken(-1);
            return true;
        }
        Debug.Log(SocialGlobalVar.noTokenTitle + " " + SocialGlobalVar.noTokenDesc);
        return false;
    }

    public void PlayGame()
    {
        SocialPlayerDetails.Instance.AddNewGame();
    }

    public void GameOver(int score)
    {
        SocialGlobalVar.currScore = score;
        Debug.Log("Final score: " + score);
    }
}
