using UnityEngine;

public class TokenRefillTime : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh label;

	void FixedUpdate() 
	{	
		// E.g. 890 s gives 15; the -100 full marker gives -0.67, so the label blanks.
		float currSeconds = SocialGlobalVar.refillTime / 60.0f + 1;
		if(currSeconds > 0)
		{
			label.text = "" + (int)currSeconds + "minutes";
		}
		else
		{
			label.text = string.Empty;
		}
	}
}
