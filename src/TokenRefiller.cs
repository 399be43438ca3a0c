using UnityEngine;
using System.Collections;
using Soomla.Store.Example;

public class TokenRefiller : MonoBehaviour
{
	System.DateTime lastTokenRefillTime;

	void Start() 
	{
		StartCoroutine(CountDown());
	}

	/// <summary>
	/// Re-runs the refill check once a second for as long as this object lives.
	/// </summary>
	IEnumerator CountDown() {
		while(true) {
			int remainderMin;
			ProcessTimer(out remainderMin);
			yield return new WaitForSeconds(1);
		}
	}

	//refill the token based off of current time difference between when they last refilled, and current real time.
	public int ProcessTimer(out int remainderMin)
	{	
		int refillSecond = SocialGlobalVar.secToRefill;
		if(SocialGlobalVar.tokens < SocialGlobalVar.maxTokens)
		{
			// The stored time is moved back by the leftover seconds so partial progress toward the
			// next token is kept.
			double timeElapsed = getElapsedTime();
			//number os seconds used to refill tokens more than max
			double numSecUsed = timeElapsed % refillSecond;

			//starting from the current time -> minus the remainder, that's when we originally refilled the token...									
			PlayerPrefs.SetString("LastRefillTime", System.DateTime.Now.AddSeconds(-numSecUsed).ToString());

			// E.g. 2000 s elapsed at 900 s per token: 2 tokens, 200 s carried over, 700 s to the
			// next.
			int numToRefill = (int)(timeElapsed / refillSecond);
			int secToNext = (int)(refillSecond - numSecUsed);

			//this is as much chances as we can refill.
			if(numToRefill + SocialGlobalVar.tokens > SocialGlobalVar.maxTokens)
			{
				// Caps the grant so tokens never exceed maxTokens; surplus elapsed time is
				// dropped.
				numToRefill = SocialGlobalVar.maxTokens - SocialGlobalVar.tokens;
			}

			GameStore.Instance.GiveToken(numToRefill);
			SocialGlobalVar.refillTime = secToNext;
		} 
		else
		{
			// While full, the stored time follows the clock so waiting at max earns nothing later.
			PlayerPrefs.SetString("LastRefillTime", System.DateTime.Now.ToString());
			SocialGlobalVar.refillTime = -100;
		}

		remainderMin = 0;
		return 0;
	}
	
	double getElapsedTime()
	{
		string lastRefillTime = PlayerPrefs.GetString("LastRefillTime", string.Empty);
		// First run stores the current time, so the first elapsed value is about zero.
		if (lastRefillTime == string.Empty)
		{
				lastRefillTime = System.DateTime.Now.ToString();
				PlayerPrefs.SetString("LastRefillTime", lastRefillTime);
		}
		lastTokenRefillTime = System.DateTime.Parse(lastRefillTime);
		// returns the elapsed during last lastdate.
		return (System.DateTime.Now - lastTokenRefillTime).TotalSeconds;
	}
}
