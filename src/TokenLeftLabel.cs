/*
 * Shows SocialGlobalVar.tokens padded to three digits, so 7 appears as "007", at every physics
 * step.
 */
using UnityEngine;

public class TokenLeftLabel : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh label;

	void FixedUpdate() 
	{
		label.text = addLeadingZeroes(SocialGlobalVar.tokens);
	}

	string addLeadingZeroes(int val)
	{
		return val.ToString("D3");
	}
}
