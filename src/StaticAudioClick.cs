/*
 * Plays the shared menu click sound when wired to a UI event.
 */
using UnityEngine;

public class StaticAudioClick : MonoBehaviour {
    public void onClick() {
        MenuAudioManager.playClickSound();
    }
}
