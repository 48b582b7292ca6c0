using UnityEngine;

/// <summary>
/// An item of the collect mode: while the Player is inside its trigger, the Take button takes it.
/// </summary>
public class PickUpItem : MonoBehaviour {

    void OnTriggerEnter(Collider other) {
        EpicGame.Instance.SetPickItem(this);
    }

    void OnTriggerExit(Collider other) {
        EpicGame.Instance.SetPickItem(null);
    }

    public void PickItem() {
        EpicGame.Instance.IncraseCountPickUpItems();
        AudioPlayer.Instance.PlaySound(EpicGame.Instance.pickUpItemSound);
        gameObject.SetActive(false);
        EpicGame.Instance.SetPickItem(null);
    }
}
