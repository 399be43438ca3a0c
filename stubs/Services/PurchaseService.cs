// Stand-in for the app store's purchase service: it answers every purchase unpaid, a second of game
// time after it is asked, and owns nothing to restore. Only a test's own call can make it answer paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

public class PurchaseService : MonoBehaviour
{
    /// <summary>
    /// Set by tests alone.
    /// </summary>
    internal static bool answerPaid;
    internal static readonly List<string> owned = new List<string>();
    static PurchaseService instance;

    public static void Initialize(Action onReady)
    {
        instance = new GameObject("PurchaseService").AddComponent<PurchaseService>();
        DontDestroyOnLoad(instance.gameObject);
        onReady();
    }

    public static void Buy(string itemId, Action<bool> onAnswer)
    {
        instance.StartCoroutine(instance.Answer(itemId, onAnswer));
    }

    IEnumerator Answer(string itemId, Action<bool> onAnswer)
    {
        yield return new WaitForSeconds(1);
        Debug.Log("Purchases: " + itemId + (answerPaid ? " paid" : " not paid"));
        if (answerPaid) owned.Add(itemId);
        onAnswer(answerPaid);
    }

    public static void Restore(Action<List<string>> onAnswer)
    {
        onAnswer(new List<string>(owned));
    }
}
