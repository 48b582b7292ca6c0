// Stand-in for the NGUI widgets that the game's scripts use (NGUI is an asset-store toolkit that no
// registry serves): only the members src/ calls. Drawing them is the renderer's part, not kept here.
using UnityEngine;

public class UILabel : MonoBehaviour {
    public string text;
}

public class UISlider : MonoBehaviour {
    float sliderValue;

    // Kept within 0..1, as NGUI keeps it.
    public float value {
        get { return sliderValue; }
        set { sliderValue = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UI2DSprite : MonoBehaviour {
    public Sprite sprite2D;
}

/// <summary>
/// The tween's progress from 0 to 1 over duration; scaling the widget by it is the renderer's part.
/// </summary>
public class TweenScale : MonoBehaviour {
    public float duration = 1f;
    public float tweenFactor;
    bool isPlaying;

    public void PlayForward() {
        isPlaying = true;
    }

    public void ResetToBeginning() {
        tweenFactor = 0f;
    }

    void Update() {
        if (isPlaying) {
            tweenFactor = Mathf.MoveTowards(tweenFactor, 1f, Time.deltaTime / duration);
            isPlaying = tweenFactor < 1f;
        }
    }
}
