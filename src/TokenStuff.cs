/*
 * Enable and Disable show or hide this object. While it is active, Update hides it once canShow is
 * cleared or boughtUnlock is set.
 */
using UnityEngine;

public class TokenStuff : MonoBehaviour 
{
	bool canShow = true;

	public void Enable()
	{
		canShow = true;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if(canShow && !SocialGlobalVar.boughtUnlock)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void Disable()
	{
		canShow = false;
		gameObject.SetActive(false);
	}
}
