using UnityEngine;
using UnityEngine.UI;


/// <summary>
///  Manage the score 
/// </summary>
public class ScoreManagerScript : MonoBehaviour
{
    private float score;
    public Text scoreText;

    void Start()
    {
        scoreText.text = score.ToString();
    }

    public void addScore(float scoreToAdd)
    {
        score += scoreToAdd;
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Save the scores the player as made in the game
    /// </summary>
    public void SaveScore()
    {
        // score only ever grows, so each call adds the whole total so far to the saved money.
        PlayerPrefs.SetFloat("Money", PlayerPrefs.GetFloat("Money") + score);
    }
}
