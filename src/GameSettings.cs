/*
 * Keeps the chosen controls type and selected car in a static instance. With dontDestroy set, the
 * object survives scene loads, and a copy arriving in a later scene destroys itself so the first
 * keeps its values.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {

    public static GameSettings Instance;

    public ControlsType controlsType;

    public int selectedCar;

    public bool dontDestroy = true;

    public string totalDistancePrefName = "TotalDistance";
    public string currentDistancePrefName = "CurrentDistance";

    // Use this for initialization
    void Awake() {
        if (dontDestroy) {
            if (Instance != null) {
                Destroy(gameObject);
            }
            else {
                Instance = this;
                DontDestroyOnLoad(this);
            }
        }
        else {
            Instance = this;
        }

        // Reset on every Awake, including on a copy that is being destroyed.
        selectedCar = 0;
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void ReloadNormalBanner() {
    }

    public void ShowInterstitialBanner() {
    }

    public void SaveToLeaderBoard() {
    }

}
