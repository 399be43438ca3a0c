/*
 * Shows the whole minutes until the next token, plus one: refillTime 130 gives 3. A value of -100
 * gives -0.67, which shows as empty.
 */
using UnityEngine;

public class TokenRefillTime : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh label;

	void FixedUpdate() 
	{	
		float currMinutes = SocialGlobalVar.refillTime / 60.0f + 1;
		if(currMinutes > 0)
		{
			label.text = "" + (int)currMinutes + "minutes";
		}
		else
		{
			label.text = string.Empty;
		}
	}
}
