/*
 * Carousel that picks an item index, wrapping around at both ends. It keeps up to three parallel
 * arrays in step so that only the entry at itemIndex is active, and it switches between the
 * selection, game and end-game panels. Load passes itemIndex to EpicGame.Open, and ShowEndGame
 * reads EpicGame's counters to print the score. Other scripts use the static Instance and read
 * itemIndex for reward multipliers.
 */
using UnityEngine;

public class EpicSelect : MonoBehaviour {
    public static EpicSelect Instance;

    public GameObject selectContainer;
    public GameObject gameContainer;
    public GameObject endGameContainer;
    public GameObject select3dContainer;

    public int itemIndex;
    public GameObject[] selectItems;
    public GameObject[] selectItemsModels;
    public GameObject[] selectItemsModels2;

    int maxIndex;
    int prevIndex;

    void Awake() {
        Instance = this;
        // selectItems must not be empty; a non-empty model array is indexed with the same index,
        // so it needs at least as many entries.
        maxIndex = selectItems.Length - 1;
        selectItems[0].SetActive(true);

        if (selectItemsModels.Length != 0)
            selectItemsModels[0].SetActive(true);

        if (selectItemsModels2.Length != 0)
            selectItemsModels2[0].SetActive(true);
    }

    void Start() {
        ShowSelect();
    }

    public void SwitchLeft() {
        prevIndex = itemIndex;

        // Example with 4 items: left from 0 goes to 3, and right from 3 goes back to 0.
        if (itemIndex == 0) {
            itemIndex = maxIndex;
        }
        else {
            itemIndex--;
        }

        // The old entry is hidden before the new one is shown, so with a single item, where both
        // indexes match, it stays active.
        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);

        if (selectItemsModels.Length != 0) {
            selectItemsModels[prevIndex].SetActive(false);
            selectItemsModels[itemIndex].SetActive(true);
        }

        if (selectItemsModels2.Length != 0) {
            selectItemsModels2[prevIndex].SetActive(false);
            selectItemsModels2[itemIndex].SetActive(true);
        }
    }

    public void SwitchRight() {
        prevIndex = itemIndex;

        if (itemIndex == maxIndex) {
            itemIndex = 0;
        }
        else {
            itemIndex++;
        }

        selectItems[prevIndex].SetActive(false);
        selectItems[itemIndex].SetActive(true);

        if (selectItemsModels.Length != 0) {
            selectItemsModels[prevIndex].SetActive(false);
            selectItemsModels[itemIndex].SetActive(true);
        }

        if (selectItemsModels2.Length != 0) {
            selectItemsModels2[prevIndex].SetActive(false);
            selectItemsModels2[itemIndex].SetActive(true);
        }
    }

    public void ShowSelect() {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
        GameUIController.Instance.simpleControls.SetActive(false);
        GameUIController.Instance.accelerometerControls.SetActive(false);
        endGameContainer.SetActive(false);
    }

    public void CloseSelect() {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
    }

    public void CloseSelect3D() {
        select3dContainer.SetActive(false);
    }

    public void ShowEndGame() {
        gameContainer.SetActive(false);
        GameUIController.Instance.simpleControls.SetActive(false);
        GameUIController.Instance.accelerometerControls.SetActive(false);
        endGameContainer.SetActive(true);

        if (EpicGame.Instance.gameType == GameType.LimitedFuel) {
            EpicGame.Instance.EndGameScoreLabel.text = "Score : " + (int)EpicGame.Instance.currentDistance;
        }
        else if (EpicGame.Instance.gameType == GameType.CollectedItem) {
            // The score text uses the same factors as EpicGame.AddCurrencyByType: 500 per item,
            // and coutCheckPoints * 20 * the multiplier for checkpoints.
            EpicGame.Instance.EndGameScoreLabel.text = "Score : " + EpicGame.Instance.countPickUpItems * 500;
        }
        else if (EpicGame.Instance.gameType == GameType.Checkpoints) {
            EpicGame.Instance.EndGameScoreLabel.text = "Score : " + EpicGame.Instance.coutCheckPoints * 20 * RewardedVideoController.Instance.itemsRewardMultiplier[itemIndex];
        }
    }

    public void Load() {
        // The game is opened before the selection panels are closed, so the round is set up before
        // the game container appears.
        EpicGame.Instance.Open(itemIndex);
        CloseSelect();
        CloseSelect3D();
    }
}
