using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Drives the Player on the water while it has control: throttle from the "Vertical" axis, steering
/// from the "Horizontal" axis with simple controls or from the device's tilt with the accelerometer.
/// </summary>
public class WaterMoveController : MonoBehaviour {
    public static WaterMoveController Instance;

    public float maxSpeed = 50f;
    public float turnSpeed = 90f;
    public float gameOverDelay = 2f;

    // Signed speed in units per second; negative when reversing.
    [HideInInspector]
    public float deltaDistance;

    bool isControll;

    void Awake() {
        Instance = this;
    }

    void Update() {
        if (!isControll) {
            return;
        }

        deltaDistance = CrossPlatformInputManager.GetAxis("Vertical") * maxSpeed;
        EpicGame.Instance.carSpeed = deltaDistance;

        float steer = GameUIController.Instance.isSimple ? CrossPlatformInputManager.GetAxis("Horizontal") : Input.acceleration.x;
        transform.Rotate(Vector3.up, steer * turnSpeed * Time.deltaTime);
        transform.position += transform.forward * (deltaDistance * Time.deltaTime);
    }

    public void StartFly() {
        isControll = true;
        AudioPlayer.Instance.PlaySound(EpicGame.Instance.startEngine);
    }

    /// <summary>
    /// Reached at the last checkpoint: the vehicle stops and the session ends after gameOverDelay.
    /// </summary>
    public void DisableControll() {
        isControll = false;
        deltaDistance = 0f;
        EpicGame.Instance.carSpeed = 0f;
        EpicGame.Instance.GameOverCoroutine(gameOverDelay);
    }

    // EpicGame counts only the targeted checkpoint; other triggers just refresh the score.
    void OnTriggerEnter(Collider other) {
        EpicGame.Instance.NextCheckpoint(other.gameObject);
    }
}
