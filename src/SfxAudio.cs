/*
 * Tags a GameAudio with the id SfxManager uses to find it.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class SfxAudio : GameAudio
{
    [Header ("Sfx ID")]
    public SfxManager.SfxAudioId id;
}
