using UnityEngine;

/// <summary>
/// The running score and the records kept in PlayerPrefs under GameSettings' names.
/// </summary>
public class BestScore : MonoBehaviour {
    public static BestScore Instance;

    public UILabel currentScoreLabel;
    public UILabel bestScoreLabel;

    public string bestScorePrefName = "BestScore";

    void Awake() {
        Instance = this;
    }

    public void UpdateCurrentScore(int score, int value) {
        currentScoreLabel.text = score.ToString();
    }

    /// <summary>
    /// Stores the session's score, adds it to the total and raises the best score when it is beaten.
    /// </summary>
    public void SaveRecords(int score) {
        PlayerPrefs.SetInt(GameSettings.Instance.currentDistancePrefName, score);
        PlayerPrefs.SetInt(GameSettings.Instance.totalDistancePrefName, PlayerPrefs.GetInt(GameSettings.Instance.totalDistancePrefName) + score);

        if (score > PlayerPrefs.GetInt(bestScorePrefName)) {
            PlayerPrefs.SetInt(bestScorePrefName, score);
            bestScoreLabel.text = score.ToString();
        }
    }
}
