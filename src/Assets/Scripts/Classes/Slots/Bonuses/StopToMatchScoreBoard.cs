using UnityEngine;

public class StopToMatchScoreBoard : MonoBehaviour
{
    /// <summary>
    /// Text component to be updated with current score.
    /// </summary>
    public TMPro.TextMeshPro _scoreText;

    /// <summary>
    /// The score.
    /// </summary>
    private int score;

    /// <summary>
    /// Score text wrapper, used to display score to user.
    /// </summary>
    public int Score { 
        get { 
            return score; }
        set { 
            score = value;
            _scoreText.text = score.ToString();
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
