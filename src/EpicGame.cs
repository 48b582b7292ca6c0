/*
 * Runs one round in the mode given by gameType: driving on limited fuel for distance, collecting
 * items against a timer, or passing through a chain of checkpoints. Open places the player at a
 * random spawn, lays out the checkpoints, sets up the mode's HUD and sets isStart. Update then
 * runs an optional countdown and, once timerCountdown is at or below zero, updates the mode's
 * counters, speedometer and gear every frame. Other scripts feed it through Instance with passed
 * checkpoints, picked-up items, fuel cans, carSpeed and carGear. GameOver stops play, saves a
 * record and awards currency from a per-mode score, then shows the end screen and sets
 * Time.timeScale to 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Each value selects one branch in Update, GameSettingsInitialization, UpdateUI,
/// SaveRecordsByTypeGame, AddCurrencyByType and EpicSelect.ShowEndGame.
/// </summary>
public enum GameType {
    LimitedFuel,
    CollectedItem,
    Checkpoints
}

public class EpicGame : MonoBehaviour {
    public static EpicGame Instance;

    GameUIController GameUI;

    [Header("Game Starded?")]
    public bool isStart = false;

    [Header("Player")]
    public GameObject Player;
    public GameObject[] playerSpawns;

    [Header("3D Location")]
    public GameObject gameWorld;

    [Header("Game Mods")]
    public GameType gameType;

    [Header("Game Distance")]
    public GameObject distanceContainer;

    /// <summary>
    /// Distance covered this frame; UpdateDistance sets it and UpdateFuelValue reads it in the same
    /// frame, so that call order in Update matters.
    /// </summary>
    float distance;
    public float currentDistance = 0f;

    [Header("Game Collected Item")]
    public GameObject collectedItemContainer;
    public int countPickUpItems;
    public UILabel countPickUpItemsLabel;

    [Header("Game Checkpoint")]
    public GameObject checkpointContainer;
    public GameObject checkpointsParent;
    public GameObject[] checkpoints;
    public GameObject nextCheckpoint;
    public int nextCheckpointIndex;
    /// <summary>
    /// Checkpoints passed; the score is coutCheckPoints * 20 * the reward multiplier of the
    /// selected item, e.g. 5 checkpoints at multiplier 1.5 give 150.
    /// </summary>
    [HideInInspector]
    public int coutCheckPoints;

    [Header("Arrow Pointer")]
    public Transform ArrowPointer;

    public UILabel distanceLabel;
    public UILabel timerIncreaseLabel;

    public float distanceToNextChepoint;

    [Header("Car Dashboard")]
    public float carSpeed;
    public int carGear;

    [Header("Settings for Fuel")]
    public UISlider fuelSlider;
    /// <summary>
    /// Fuel level: UpdateFuelValue drains it, clamps it to 1 when above, and uses a spare can once
    /// it drops below 0.
    /// </summary>
    [Range(0, 1)]
    public float fuelValue;

    public float factorFuelDecrease;
    public float jerrycanValue;
    public float jerrycanValueRandom;
    /// <summary>
    /// Margin kept at each end of the slider: with 0.1, fuel from 0 to 1 maps to slider values 0.1
    /// to 0.9.
    /// </summary>
    public float helpFactorFuelSlider;
    public int countFuel;
    public UI2DSprite[] fuelCountUI;
    public Sprite fuel_On;
    public Sprite fuel_Off;

    [Header("Timer")]
    public bool isIncraseTimer;
    public UILabel timerDecreaseLabel;
    public float timeToGameOver;
    /// <summary>
    /// Set to timeToGameOver only for CollectedItem mode in GameSettingsInitialization; counts
    /// down, or counts up when isIncraseTimer is set.
    /// </summary>
    float timeInSeconds;
    int seconds;
    int minutes;

    [Header("Countdown")]
    public bool isCountdown;
    /// <summary>
    /// Seconds left in the pre-start countdown; mode updates in Update run only once it is at or
    /// below 0, and it is forced to 0 when isCountdown is false.
    /// </summary>
    public float timerCountdown;
    public UI2DSprite countdownSprite;
    public TweenScale countdownScale;
    public Sprite[] countdown;
    public AudioClip[] countDownSounds;

    [Header("Game Sounds")]
    public AudioClip pickUpItemSound;
    public AudioClip startEngine;

    [Header("GameOver")]
    public UILabel EndGameScoreLabel;

    RaycastHit hit;

    void Awake() {
        Instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // GameOver leaves timeScale at 0, so setting it to 1 here lets a newly loaded scene run.
        Time.timeScale = 1f;
    }

    void Start() {
        GameUI = GameUIController.Instance;
    }

    public void Init() {
        // Random.Range with ints excludes the upper bound, so any spawn can be picked;
        // playerSpawns must not be empty.
        int randomSpawn = UnityEngine.Random.Range(0, playerSpawns.Length);
        Player.transform.position = playerSpawns[randomSpawn].transform.position;
        Player.transform.rotation = playerSpawns[randomSpawn].transform.rotation;
        // Range(0, 2) returns 0 or 1, so the player faces the opposite direction half the time.
        if (UnityEngine.Random.Range(0, 2) == 1) {
            Player.transform.Rotate(Vector3.up, 180f);
        }

        foreach (var point in checkpoints) {
            point.SetActive(false);
        }

        checkpoints[0].SetActive(true);

        // Moving the parent onto the player makes the checkpoint chain follow the random spawn and
        // facing.
        checkpointsParent.transform.position = Player.transform.position;
        checkpointsParent.transform.rotation = Player.transform.rotation;

        // The first three and last three checkpoints keep their positions. Each other one is moved
        // up or down by up to 5 units, then a ray from 150 units above it reaching 155 units down
        // places it 8.5 above the hit. Example: a checkpoint at y 20 moved to 23 casts from 173 to
        // 18; ground at 10 puts it at 18.5, and without a hit it stays at 23.
        for (int i = 3; i < checkpoints.Length - 3; i++) {
            checkpoints[i].transform.position += Vector3.up * UnityEngine.Random.Range(-5f, 5f);
            if (Physics.Raycast(checkpoints[i].transform.position + Vector3.up * 150f, Vector3.down, out hit, 155f)) {
                checkpoints[i].transform.position = hit.point + Vector3.up * 8.5f;
            }
        }
    }

    public void NextCheckpoint(GameObject currentCheckpoint) {
        // Only the checkpoint currently expected counts; a trigger from any other still refreshes
        // the score below.
        if(currentCheckpoint == nextCheckpoint) {
            if (nextCheckpointIndex < checkpoints.Length - 1) {
                nextCheckpointIndex++;
                nextCheckpoint = checkpoints[nextCheckpointIndex];
                currentCheckpoint.SetActive(false);
                nextCheckpoint.SetActive(true);

                coutCheckPoints++;
            }
            else if (nextCheckpointIndex == checkpoints.Length - 1) {
                coutCheckPoints++;
                WaterMoveController.Instance.DisableControll();
            }
        }
        UpdateUI();
    }

    void Update() {
        if (isStart) {
            if (isCountdown) {
                Countdown();
            }

            // Example: with a 3.5 s countdown the mode updates start about 3.5 s after Open;
            // without a countdown they start on the first frame.
            if (timerCountdown <= 0f) {
                if (gameType == GameType.LimitedFuel) {
                    UpdateDistance();
                    UpdateFuelValue();
                }
                else if (gameType == GameType.CollectedItem) {
                    UpdateTime();
                    countPickUpItemsLabel.text = countPickUpItems.ToString();
                }
                else if (gameType == GameType.Checkpoints) {
                    distanceToNextChepoint = Vector3.Distance(Player.transform.position, nextCheckpoint.transform.position);
                    UpdateTime();
                    // The custom format "0 m" rounds to a whole number and appends " m", e.g. 42.6
                    // shows "43 m".
                    distanceLabel.text = distanceToNextChepoint.ToString("0 m");
                }
                
                UpdateSpeed();
                UpdateGear();
            }
        }

        // Runs whether or not the round has started; after LookAt, only the local y angle is kept,
        // so the arrow turns flat around the vertical.
        if (ArrowPointer.gameObject.activeSelf && gameType == GameType.Checkpoints && nextCheckpoint != null) {
            ArrowPointer.transform.LookAt(nextCheckpoint.transform.position, Vector3.up);
            ArrowPointer.transform.localEulerAngles = new Vector3(0f, ArrowPointer.transform.localEulerAngles.y, 0f);
        }
    }

    public void Open(int index) {
        // Init activates checkpoints[0] after hiding all of them, so it must run before
        // GameSettingsInitialization picks the first target; Init indexes checkpoints[0] in every
        // mode, so the array must not be empty.
        Init();
        Player.SetActive(true);
        GameSettingsInitialization();
        gameWorld.SetActive(true);
        Time.timeScale = 1f;
        WaterMoveController.Instance.StartFly();
        isStart = true;
    }

    public void Close() {
        gameWorld.SetActive(false);
    }

    void UpdateTime() {
        if (!isIncraseTimer) {
            if (timeInSeconds > 0f) {
                timeInSeconds -= Time.deltaTime;
            }
            else {
                Debug.Log("gameover");
                GameOver();
            }
            // Example: 125.7 s shows "02:05". A small negative value on the last frame truncates
            // toward zero and shows "00:00". GameOver clears isStart, so this code does not run
            // again.
            seconds = (int)(timeInSeconds % 60);
            minutes = (int)(timeInSeconds / 60);
            timerDecreaseLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
        else {
            timeInSeconds += Time.deltaTime;
            seconds = (int)(timeInSeconds % 60);
            minutes = (int)(timeInSeconds / 60);
            timerIncreaseLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }

    void UpdateUI() {
        // Called from NextCheckpoint, so the current score is sent to BestScore whenever a
        // checkpoint trigger arrives.
        if (gameType == GameType.CollectedItem) {
            BestScore.Instance.UpdateCurrentScore(countPickUpItems, 0);
        }
        else if (gameType == GameType.LimitedFuel) {
            BestScore.Instance.UpdateCurrentScore((int)currentDistance, 0);
        }
        else if (gameType == GameType.Checkpoints) {
            BestScore.Instance.UpdateCurrentScore((int)(coutCheckPoints * 20 * RewardedVideoController.Instance.itemsRewardMultiplier[EpicSelect.Instance.itemIndex]), 0);
        }
    }

    /// <summary>
    /// Each mode shows its own HUD container and hides the other two; only Checkpoints mode shows
    /// the arrow.
    /// </summary>
    void GameSettingsInitialization() {
        if (gameType == GameType.CollectedItem) {
            countPickUpItems = 0;

            timeInSeconds = timeToGameOver;

            distanceContainer.SetActive(false);
            collectedItemContainer.SetActive(true);
            checkpointContainer.SetActive(false);
            ArrowPointer.gameObject.SetActive(false);
        }
        else if (gameType == GameType.LimitedFuel) {
            currentDistance = 0f;

            distanceContainer.SetActive(true);
            collectedItemContainer.SetActive(false);
            checkpointContainer.SetActive(false);
            ArrowPointer.gameObject.SetActive(false);
        }
        else if (gameType == GameType.Checkpoints) {
            nextCheckpointIndex = 0;
            if(checkpoints.Length > 0) {
                nextCheckpoint = checkpoints[nextCheckpointIndex];
                nextCheckpoint.SetActive(true);
            }

            distanceContainer.SetActive(false);
            collectedItemContainer.SetActive(false);
            checkpointContainer.SetActive(true);
            ArrowPointer.gameObject.SetActive(true);
        }

        if (!isCountdown) {
            timerCountdown = 0f;
        }
    }

    void UpdateDistance() {
        // Example: deltaDistance 50 at deltaTime 0.02 adds 0.1 per frame; the total stays a float
        // and the label shows it truncated.
        distance = Mathf.Abs(WaterMoveController.Instance.deltaDistance * Time.deltaTime * 0.1f);
        currentDistance += distance;
        GameUI.UpdateDistanceLabel((int)currentDistance);
    }

    void UpdateSpeed() {
        GameUI.UpdateSpeedometer(carSpeed);
    }

    void UpdateGear() {
        GameUI.UpdateGearLabel(carGear, carSpeed);
    }

    void Countdown() {
        // The timer falls until it passes -1 and then stays there. Example from 3.5: from 3.5 down
        // to 3 the sprite is shown but unchanged; the next three one-second stages show
        // countdown[0], [1] and [2] with countDownSounds[1]; from 0 to -0.9 it shows countdown[3]
        // with countDownSounds[0]; below that the sprite is hidden.
        if (timerCountdown > -1f) {
            timerCountdown -= Time.deltaTime;
            if (!countdownSprite.gameObject.activeSelf) {
                countdownSprite.gameObject.SetActive(true);
            }
        }

        if (timerCountdown >= 3f) {
        }
        else if (timerCountdown >= 2f) {
            // Comparing sprites makes each stage run only on its first frame.
            if (countdownSprite.sprite2D != countdown[0]) {
                countdownSprite.sprite2D = countdown[0];
                AudioPlayer.Instance.PlaySound(countDownSounds[1]);
                countdownScale.PlayForward();
            }
        }
        else if (timerCountdown >= 1f) {
            if (countdownSprite.sprite2D != countdown[1]) {
                countdownSprite.sprite2D = countdown[1];
                AudioPlayer.Instance.PlaySound(countDownSounds[1]);
                // Later stages rewind the tween before playing so the scale animation restarts;
                // the first stage only plays it forward.
                countdownScale.ResetToBeginning();
                countdownScale.PlayForward();
            }
        }
        else if (timerCountdown >= 0f) {
            if (countdownSprite.sprite2D != countdown[2]) {
                countdownSprite.sprite2D = countdown[2];
                AudioPlayer.Instance.PlaySound(countDownSounds[1]);
                countdownScale.ResetToBeginning();
                countdownScale.PlayForward();
            }
        }
        else if (timerCountdown >= -.9f) {
            if (countdownSprite.sprite2D != countdown[3]) {
                countdownSprite.sprite2D = countdown[3];
                AudioPlayer.Instance.PlaySound(countDownSounds[0]);
                countdownScale.ResetToBeginning();
                countdownScale.PlayForward();
            }
        }
        else {
            countdownSprite.gameObject.SetActive(false);
        }
    }

    void UpdateFuelValue() {
        // A value above 1 is only clamped in that frame, with no drain. Example drain: distance
        // 0.1, factor 2 and deltaTime 0.02 give 0.1*2*0.01 + 0.01*0.02 = 0.0022.
        if (fuelValue > 1) {
            fuelValue = 1;
        }
        else if(fuelValue <= 1 && fuelValue >= 0) {
            fuelValue -= distance * factorFuelDecrease * 0.01f + 0.01f * Time.deltaTime;
            fuelSlider.value = fuelValue * (1 - helpFactorFuelSlider * 2) + helpFactorFuelSlider;
        }
        else if(fuelValue < 0) {
            DecraseFuelCount();
        }
    }

    public void IncraseFuelValue() {
        // The result can go above 1; UpdateFuelValue clamps it on the next update.
        fuelValue += jerrycanValue + Random.Range(-jerrycanValueRandom, jerrycanValueRandom);
    }

    public void IncraseFuelCount() {
        // At most three spare cans; the icon at the current count is lit before the count goes up,
        // so fuelCountUI needs at least three entries.
        if(countFuel < 3) {
            fuelCountUI[countFuel].sprite2D = fuel_On;
            countFuel++;
        }
    }

    public void DecraseFuelCount() {
        if (countFuel > 0) {
            // Turns off the highest lit icon and refills the tank from that spare.
            fuelCountUI[countFuel-1].sprite2D = fuel_Off;
            countFuel--;
            fuelValue = 1;
        }
        else {
            // With no spare left the round ends; isStart becomes false, so this is not reached
            // again.
            GameOver();
        }
    }

    // Take Item
    PickUpItem item;

    /// <summary>
    /// Set through SetPickItem when an item comes into range; it must not be null here, and a null
    /// item hides the take button.
    /// </summary>
    public void PickItem() {
        item.PickItem();
    }

    public void SetPickItem(PickUpItem _item) {
        item = _item;

        if (item != null)
            GameUIController.Instance.ButtonTakeSetActive(true);
        else
            GameUIController.Instance.ButtonTakeSetActive(false);
    }
    // Take Item end

    public void IncraseCountPickUpItems() {
        countPickUpItems++;
    }

    public void GameOver() {
        isStart = false;
        Player.SetActive(false);

        // The record is saved and the currency awarded before the end screen reads the same
        // counters, and time is frozen last.
        SaveRecordsByTypeGame();
        AddCurrencyByType();

        EpicSelect.Instance.ShowEndGame();

        ArrowPointer.gameObject.SetActive(false);

        Time.timeScale = 0f;
    }

    public void SaveRecordsByTypeGame() {
        if (gameType == GameType.CollectedItem) {
            BestScore.Instance.SaveRecords(countPickUpItems);
        }
        else if (gameType == GameType.LimitedFuel) {
            BestScore.Instance.SaveRecords((int)currentDistance);
        }
        else if (gameType == GameType.Checkpoints) {
            BestScore.Instance.SaveRecords((int)(coutCheckPoints * 20 * RewardedVideoController.Instance.itemsRewardMultiplier[EpicSelect.Instance.itemIndex]));
        }
    }

    public void AddCurrencyByType() {
        if (gameType == GameType.CollectedItem) {
            // Currency per mode: 500 per item, one per whole unit of distance, and the checkpoint
            // score along with the item index.
            RewardedVideoController.Instance.AddCurrency(countPickUpItems * 500, -1);
        } else if (gameType == GameType.LimitedFuel) {
            RewardedVideoController.Instance.AddCurrency((int)currentDistance, -1);
        } else if (gameType == GameType.Checkpoints) {
            RewardedVideoController.Instance.AddCurrency((int)(coutCheckPoints * 20 * RewardedVideoController.Instance.itemsRewardMultiplier[EpicSelect.Instance.itemIndex]), EpicSelect.Instance.itemIndex);
        }
    }

    public void GameOverCoroutine(float sec) {
        // WaitForSeconds uses scaled time, so the delay does not finish while Time.timeScale is 0.
        StartCoroutine(GameOverCor(sec));
    }

    IEnumerator GameOverCor(float sec) {
        yield return new WaitForSeconds(sec);
        GameOver();
    }
}
