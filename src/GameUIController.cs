/*
 * HUD and controls switcher. EpicGame sends speed, gear and distance here every frame, and this
 * class turns the speedometer needle and sets the labels. It shows one of two control sets
 * depending on isSimple, which Start takes from GameSettings.
 */
using UnityEngine;

public class GameUIController : MonoBehaviour {

    public static GameUIController Instance;

    public GameObject controlsContainer;
    public bool isSimple;
    public GameObject accelerometerControls;
    public GameObject simpleControls;

    public UILabel gearLabel;
    public UILabel distanceLabel;

    public Transform speedometerSprite;
    /// <summary>
    /// Needle angle at zero speed (x) and at top speed (y).
    /// </summary>
    public Vector2 speedometerAngles = new Vector2(132, -132);
    Vector3 speedometerRotation;
    public float nStep = 0.5f;

    public GameObject buttonTake;

    void Awake() {
        Instance = this;
        // Needle angle for zero speed, used until the first speed update.
        speedometerRotation = new Vector3(0, 0, speedometerAngles.x);
    }

    void Start() {
        // The menu's choice (ControlsChooser) is kept on GameSettings across level loads.
        isSimple = GameSettings.Instance.controlsType == ControlsType.Simple;
    }

    public void UpdateGearLabel(int gearValue, float speedValue) {
        // Example with nStep 0.5: speed -1 shows "R", 0.3 shows "P", and 5 with gearValue 1 shows
        // "2".
        string text = (gearValue + 1).ToString();
        if (speedValue <= -nStep) {
            text = "R";
        }
        else if (speedValue < nStep && speedValue > -nStep) {
            text = "P";
        }
        gearLabel.text = text;
    }

    public void UpdateDistanceLabel(int value) {
        distanceLabel.text = value.ToString();
    }

    public void UpdateSpeedometer(float value) {
        // 4.5 degrees per unit of speed: speed 10 gives 132 - 45 = 87, and the -132 end is reached
        // near speed 58.7.
        speedometerRotation.z = Mathf.Clamp(speedometerAngles.x - value * 4.5f, speedometerAngles.y, speedometerAngles.x);
        speedometerSprite.localRotation = Quaternion.Euler(speedometerRotation);
    }

    public void OpenControlsChooser() {
        controlsContainer.SetActive(true);
    }

    public void CloseControlsChooser() {
        controlsContainer.SetActive(false);
    }

    public void SelectAcceleration() {
        isSimple = false;

        OpenFlyControlls();
    }

    public void SelectSimpleControls() {
        isSimple = true;

        OpenFlyControlls();
    }

    public void ButtonTakeSetActive(bool _active) {
        buttonTake.SetActive(_active);
    }

    public void OpenFlyControlls() {
        // Both sets drive "Vertical": the old set is hidden first, so its buttons' removal of the axis
        // does not take the one the new set's buttons register.
        CloseAlControlls();
        simpleControls.SetActive(isSimple);
        accelerometerControls.SetActive(!isSimple);
    }

    public void CloseAlControlls() {
        simpleControls.SetActive(false);
        accelerometerControls.SetActive(false);
    }
}
