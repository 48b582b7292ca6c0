/*
 * Plays sounds only when a clip of the same name was loaded from the Resources "Sounds" folder at
 * Awake, and then plays the loaded clip rather than the object passed in. One-shot sounds go
 * through a single source. Looping sounds go either through a shared loop source or through child
 * objects, each with its own AudioSource, stored under a postfix string. A delayed loop is counted
 * down in Update and then started on the shared source, and stopping the shared loop also cancels
 * a pending delay. Other scripts reach it through the static Instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]

public class AudioPlayer : MonoBehaviour {
    public static AudioPlayer Instance;
    public AudioSource oneShotSoundsSource;
    public AudioSource loopSoundSource;
    public AudioSource[] sources;

    /// <summary>
    /// Keyed by clip name, so every clip in the Sounds folder needs a distinct name: Dictionary.Add
    /// throws on a repeated key.
    /// </summary>
    Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
    SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject>();
    /// <summary>
    /// Seconds left before delayedLoopClip starts; zero means nothing is counting down.
    /// </summary>
    float delayedLoopPlay;
    AudioClip delayedLoopClip, delayedClip;
    /// <summary>
    /// Set when a delay is scheduled; Update counts down only while it is true, and
    /// StopDelayedSound clears the delay only when it is true.
    /// </summary>
    bool canStop;

    void Awake() {
        Instance = this;
        GetAllSounds();
    }

    void Update() {
        // Example: PlayLoopSound(clip, 2) sets the delay to 2; once frames adding up to 2 s have
        // passed, the value reaches zero or below and the clip starts on the shared source.
        if (delayedLoopPlay > 0 && canStop) {
            delayedLoopPlay -= Time.deltaTime;
            if (delayedLoopPlay <= 0) {
                // Setting zero first keeps this branch from running again, and the call passes
                // delay 0 so the clip plays at once instead of being scheduled again.
                delayedLoopPlay = 0;
                PlayLoopSound(delayedLoopClip, 0, string.Empty);
            }
        }
    }

    void GetAllSounds() {
        // The cast below assumes every asset in the folder is an AudioClip; any other asset type
        // makes the cast throw during Awake.
        var objects = Resources.LoadAll("Sounds");
        if (objects.Length > 0) {
            foreach (var obj in objects) {
                AudioClip snd = (AudioClip)obj;
                sounds.Add(snd.name, snd);
            }
        }
        else {
            Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
        }
    }

    public void PlaySound(AudioClip clip) {
        if (clip) {
            if (sounds.ContainsKey(clip.name)) {
                oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
            }
            else {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    /// <summary>
    /// A non-zero delay always schedules the shared loop source, whatever the postfix. An empty
    /// postfix uses the shared source and is ignored while it is already playing. Any other postfix
    /// gets its own looping object, in place of one already playing under it.
    /// </summary>
    public void PlayLoopSound(AudioClip clip, float delay = 0, string postfix = "") {
        if (clip) {
            if (sounds.ContainsKey(clip.name)) {
                if (delay == 0) {
                    if (postfix == string.Empty) {
                        // While the shared source plays, a request for any clip, even a different
                        // one, is ignored; StopLoopSound() must come first to switch clips.
                        if(!loopSoundSource.isPlaying) {
                            loopSoundSource.clip = sounds[clip.name];
                            loopSoundSource.loop = true;
                            loopSoundSource.Play();
                        }
                    }
                    else {
                        CreateLoopObject(clip, postfix);
                    }
                }
                else {
                    // Only one delayed loop can be pending, so a second delayed call replaces the
                    // clip and restarts the countdown.
                    delayedLoopPlay = delay;
                    delayedLoopClip = clip;
                    canStop = true;
                }
            }
            else {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    void CreateLoopObject(AudioClip clip, string postfix) {
        StopLoopSound(postfix);
        GameObject obj = new GameObject();
        // Parenting to this object means the loop objects are removed together with it.
        obj.transform.parent = transform;
        obj.AddComponent<AudioSource>();
        obj.name = "LoopSoundObject_" + postfix;
        obj.GetComponent<AudioSource>().clip = sounds[clip.name];
        obj.GetComponent<AudioSource>().loop = true;
        obj.GetComponent<AudioSource>().Play();
        // A loop already playing under that postfix was stopped above, so Add finds the key free.
        loopObjectsList.Add(postfix, obj);
    }

    public void StopLoopSound(string postfix = "") {
        // An empty postfix means the shared source: its clip and loop flag are cleared and any
        // pending delayed loop is dropped.
        if (postfix == string.Empty) {
            loopSoundSource.Stop();
            loopSoundSource.loop = false;
            loopSoundSource.clip = null;
            StopDelayedSound();
            return;
        }
        // A postfix with no loop object does nothing.
        if (loopObjectsList.ContainsKey(postfix)) {
            // Destroy takes effect at the end of the frame, but the entry is removed right away,
            // so CreateLoopObject can add the same key again at once.
            Destroy(loopObjectsList[postfix].gameObject);
            loopObjectsList.Remove(postfix);
            return;
        }
    }

    void StopDelayedSound() {
        if (canStop) {
            canStop = false;
            delayedLoopPlay = 0;
            delayedLoopClip = null;
        }
    }

    public void MuteSounds(bool flag) {
        // Only the sources assigned in the inspector are muted; loop objects created at runtime
        // are not in this array.
        foreach (AudioSource audioSource in sources) {
            audioSource.mute = flag;
        }
    }

    public void SetLoopPitch(float value) {
        loopSoundSource.pitch = value;
    }

    public void SetLoopVolume(float value) {
        loopSoundSource.volume = value;
        // Playing postfix loops get the new volume too, but loop objects created later start at
        // the AudioSource default volume.
        if (loopObjectsList.Count > 0) {
            foreach (var obj in loopObjectsList.Values) {
                obj.GetComponent<AudioSource>().volume = value;
            }
        }
    }
}
