/*
 * Plays the jump sound on only every third Play call, counting down from three and resetting after
 * each sound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BunnyAudio : GameAudio {
    private const int SPACES_BETWEEN_SOUNDS = 3;
    private int spacesLeft = SPACES_BETWEEN_SOUNDS;

    public void Play(float delay = 0) {
        spacesLeft--;
        if (spacesLeft < 1) {
            base.Play(delay);
            spacesLeft = SPACES_BETWEEN_SOUNDS;
        }
    }
}
