using UnityEngine;

/// <summary>
/// The player's currency, kept in PlayerPrefs, and each vehicle's reward multiplier.
/// </summary>
public class RewardedVideoController : MonoBehaviour {
    public static RewardedVideoController Instance;

    // One per vehicle, indexed by EpicSelect.itemIndex.
    public float[] itemsRewardMultiplier;

    public string currencyPrefName = "Currency";

    void Awake() {
        Instance = this;
    }

    public void AddCurrency(int amount, int itemIndex) {
        PlayerPrefs.SetInt(currencyPrefName, PlayerPrefs.GetInt(currencyPrefName) + amount);
    }
}
