/*
 * Animates a loading label by cycling through one, two and three dots every half second in an
 * endless coroutine; OnEnable sets the static Instance and resets the step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour {
    public static LoadingScreen Instance;

    public int loadstate;
    public UILabel label;

    void OnEnable() {
        Instance = this;
        loadstate = 0;
    }

    void Start() {
        StartCoroutine(LabelUpdate());
    }

    public IEnumerator LabelUpdate() {
        for (; ; ) {
            switch (loadstate) {
                case 0:
                    label.text = "Loading.";
                    yield return new WaitForSeconds(.5f);
                    break;
                case 1:
                    label.text = "Loading..";
                    yield return new WaitForSeconds(.5f);
                    break;
                case 2:
                    label.text = "Loading...";
                    yield return new WaitForSeconds(.5f);
                    break;
            }
            // The step wraps from 2 back to 0, and the loop never exits, so it runs until the
            // behaviour that started it stops running.
            loadstate += 1;
            if (loadstate > 2)
                loadstate = 0;
        }
    }
}
