using UnityEngine;

/// <summary>
/// The music twin of SfxManager: the first instance registers and persists across scene loads, and the
/// mute preference is kept in PlayerPrefs.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public enum MusicAudioId
    {
        MENUMUSIC, GAMEMUSIC, AMBIENCE
    }

    [Header ("References")]
    public GameAudio menuMusic;
    public GameAudio gameMusic;
    public GameAudio ambience;

    public static MusicManager Instance;

    public bool IsMuted {
        get {
            return PlayerPrefs.GetInt ("MusicMuted") > 0;
        }
    }



    void Awake () {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad (this);
        }

        if (IsMuted) {
            // Re-applies the saved mute, since the audio sources do not keep that state.
            MuteMusic ();
        }
    }



    /// <summary>
    /// Music already playing goes on unless restart is set, so screens can ask for their music freely.
    /// </summary>
    public void PlayMusic (MusicAudioId id, float delay = 0f, bool restart = false) {
        GameAudio music = GetMusicAudio (id);
        if (music.isPlaying && !restart) {
            return;
        }

        music.Play (delay);
    }

    public void StopMusic (MusicAudioId id) {
        GetMusicAudio (id).Stop ();
    }

    public void MuteMusic () {
        menuMusic.Mute ();
        gameMusic.Mute ();
        ambience.Mute ();

        PlayerPrefs.SetInt ("MusicMuted", 1);
        PlayerPrefs.Save ();
    }

    public void UnMuteMusic () {
        menuMusic.UnMute ();
        gameMusic.UnMute ();
        ambience.UnMute ();

        PlayerPrefs.SetInt ("MusicMuted", 0);
        PlayerPrefs.Save ();
    }



    GameAudio GetMusicAudio (MusicAudioId id) {
        switch (id) {
            case MusicAudioId.MENUMUSIC:
                return menuMusic;
            case MusicAudioId.GAMEMUSIC:
                return gameMusic;
            default:
                return ambience;
        }
    }
}
