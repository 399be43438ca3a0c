/*
 * Follows the player's x at one twenty-fifth, adds shake offsets, and drifts the background colour
 * at random within a dark range; ShakeIt runs random shake offsets for 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class GameCamera : MonoBehaviour {

	[SerializeField] private Transform playerTransform;

	private float shakeAmt = 0;
	private float quakeAmtX = 0.0f;
	private float quakeAmtY = 0.0f;
	
	
	// Update is called once per frame
	void Update () {
		// A player at x = 500 puts the camera at x = 20; y is only the shake offset.
		transform.position = new Vector3(playerTransform.position.x / 25 + quakeAmtX, quakeAmtY, -100);
	}

	// Use this for initialization
	void Start () {
		StartCoroutine (ShiftColor ());
	}

	IEnumerator ShiftColor() {
		while (true) {
			// Every three seconds each channel picks a new rate within ±5, scaled by 1/100 to at
			// most 0.05 per second.
			Vector3 incrementColor = new Vector3(Random.Range (-5f, 5f), Random.Range (-5f, 5f), Random.Range (-5f, 5f));
			for (float i = 0; i < 3; i += Time.deltaTime) {
				float red = camera.backgroundColor.r + incrementColor.x * Time.deltaTime / 100;
				float green = camera.backgroundColor.g + incrementColor.y * Time.deltaTime / 100;
				float blue = camera.backgroundColor.b + incrementColor.z * Time.deltaTime / 100;
				// Clamping keeps each channel between 0 and 0.25.
				red = Mathf.Max (0, Mathf.Min (0.25f, red));
				green = Mathf.Max (0, Mathf.Min (0.25f, green));
				blue = Mathf.Max (0, Mathf.Min (0.25f, blue));
				camera.backgroundColor = new Color(red, green, blue);
				yield return null;
			}
		}
	}

	public void ShakeIt() {
		shakeAmt = 15.0f;
		InvokeRepeating("CameraShake", 0, .01f);
		Invoke("StopShaking", 0.3f);
	}
	
	void CameraShake()
	{
		if(shakeAmt>0) 
		{
			// Each offset is uniform between -15 and 15.
			quakeAmtX = Random.value*shakeAmt*2 - shakeAmt;
			quakeAmtY = Random.value*shakeAmt*2 - shakeAmt;
		}
	}
	
	void StopShaking()
	{
		CancelInvoke("CameraShake");
		// Zeroing the offsets lets Update return to the unshaken position.
		quakeAmtX = quakeAmtY = 0.0f;
	}

}
