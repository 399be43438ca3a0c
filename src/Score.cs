/*
 * Counts the shown score up by one per frame toward score, drops it at once when score falls, and
 * shows nothing while score is -1.
 */
using UnityEngine;

public class Score : MonoBehaviour {

    private static Score instance;

    private int displayScore = 0;
    public int score = -1;
    public int orbCount = 0;

    [SerializeField]
    private tk2dTextMesh scoreText;

	void Update () {
        if (score < displayScore)
        {
            displayScore = score;
        }
        else if (score > displayScore)
        {
            displayScore++;
        }

        if (score == -1)
        {
            scoreText.text = string.Empty;
        }
        else
        {
            scoreText.text = displayScore.ToString();
        }
	}
}
