/*
 * On an NGUI click, starts loading the named scene asynchronously. When a LoadingScreen exists, it
 * also starts that screen's animated label and waits on the load.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Similar to LoadLevelOnClick, but uses async operation.
/// </summary>
[AddComponentMenu("NGUI/Examples/Load Level On Click Async")]
public class LoadLevelOnClickAsync : MonoBehaviour {
    public string levelName;

    IEnumerator LoadNewLevel() {
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        if (LoadingScreen.Instance) {
            StartCoroutine(LoadingScreen.Instance.LabelUpdate());
            yield return async;
        }
    }

    void OnClick() {
        // An empty or null level name ignores the click.
        if (!string.IsNullOrEmpty(levelName)) StartCoroutine(LoadNewLevel());
    }
}
