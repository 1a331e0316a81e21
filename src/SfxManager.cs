/*
 * Plays sound effects by id. The first instance maps each SfxAudioId to its index in sfxList and
 * survives scene loads; play, stop and pitch calls look the id up there. Muting is saved as
 * SfxMuted in PlayerPrefs, reapplied on Awake, and also passed to BunniesManager's bunnies.
 */
using UnityEngine;
using System.Collections.Generic;

public class SfxManager : MonoBehaviour
{
    public enum SfxAudioId
    {
        NONE, SQUASH, JUMP, BOUNCEBACK, LAND, SMACK, GAMEOVER, WATERFALL,
        SPLASH, CARROT, HEADSTART, PURCHASE, UICLICK
    }

    [Header ("References")]
    public SfxAudio[] sfxList;

    public static SfxManager Instance;

    Dictionary<SfxAudioId, int> sfxIndices = new Dictionary<SfxAudioId, int> ();

                                            
    public bool IsMuted {
        get {
            // A missing key reads as 0, so sound starts unmuted.
            return PlayerPrefs.GetInt ("SfxMuted") > 0;
        }
    }



    void Awake () {
        // A later copy neither replaces Instance nor builds its own index.
        if (Instance == null) {
            Instance = this;
            LoadSfxList ();
            DontDestroyOnLoad (this);
        }

        if (IsMuted) {
            MuteSfx ();
        }
    }

                                             
    // Options
    public void PlaySfx (SfxAudioId id, float delay = 0f) {
        SfxAudio sfx = GetSfxAudio (id);
        // Ids absent from sfxList, including NONE unless it is listed, are ignored.
        if (sfx == null) {
            return;
        }

        sfx.Play (delay);
    }
    public void PlayJumpSfx () {
        PlaySfx (SfxAudioId.JUMP);
        // The generic jump plays first, then the selected bunny's own jumpAudio if it has one.
        if (BunniesManager.Instance.SelectedBunny.jumpAudio != null) {
            BunniesManager.Instance.SelectedBunny.jumpAudio.Play (0f);
        }
    }
    public void PlayUIClick () {
        PlaySfx (SfxAudioId.UICLICK);
    }

    public void StopSfx (SfxAudioId id) {
        SfxAudio sfx = GetSfxAudio (id);
        if (sfx == null) {
            return;
        }

        sfx.Stop ();
    }

    public void MuteSfx () {
        foreach (SfxAudio sfx in sfxList) {
            sfx.Mute ();
        }
        BunniesManager.Instance.MuteBunnies ();

        PlayerPrefs.SetInt ("SfxMuted", 1);
        PlayerPrefs.Save ();
    }

    public void UnMuteSfx () {
        foreach (SfxAudio sfx in sfxList) {
            sfx.UnMute ();
        }
        BunniesManager.Instance.UnMuteBunnies ();

        PlayerPrefs.SetInt ("SfxMuted", 0);
        PlayerPrefs.Save ();
    }

    public void SetSfxPitch (SfxAudioId id, float pitch) {
        SfxAudio sfx = GetSfxAudio (id);
        // Expects the id to be registered in sfxList.
        sfx.SetPitch (pitch);
    }



    // Utility
    SfxAudio GetSfxAudio (SfxAudioId id) {
        SfxAudio sfx;
        int index;
        bool result = sfxIndices.TryGetValue (id, out index);
        if (!result) {
            return null;
        }

        sfx = sfxList [index];
        return sfx;
    }



    // Loading
    void LoadSfxList () {
        for (int i = 0; i < sfxList.Length; i++) {
            SfxAudio sfx = sfxList [i];
            // Dictionary.Add rejects a repeated key, so each id may appear only once in sfxList.
            sfxIndices.Add (sfx.id, i);
        }
    }
}
