/*
 * Persistent singleton that maps Music and SFX keys to clips and plays them through copies of an
 * AudioSource prefab. Awake pairs the inspector key and clip arrays by index into two dictionaries
 * and loads the saved on/off preferences; the static Instance getter instantiates the manager from
 * Resources on first use. Music runs on one looping source that is replaced whenever the key
 * changes, optionally after a one-second iTween fade, while each sound effect gets its own source
 * that is destroyed after its clip ends. Toggling music mutes the current source, toggling effects
 * only gates later calls, and both write the preferences back through SaveManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Paired by index with musicClips: musicKeys[i] names musicClips[i].
    /// </summary>
    public Music[] musicKeys;
    public AudioClip[] musicClips;

    /// <summary>
    /// Paired by index with sfxClips, the same way as the music arrays.
    /// </summary>
    public SFX[] sfxKeys;
    public AudioClip[] sfxClips;

    public AudioSource audioSourcePrefab;

    /// <summary>
    /// The single live music source; it is replaced rather than reused when the track changes.
    /// </summary>
    private AudioSource playingMusic;
    private Dictionary<SFX, AudioClip> sfx = new Dictionary<SFX, AudioClip>();
    private Dictionary<Music, AudioClip> music = new Dictionary<Music, AudioClip>();

    bool musicEnabled = true;
    bool sfxEnabled = true;

    Music playingMusicKey = Music.None;

    /// <summary>
    /// Applied only when a music source is created; a fade lowers the live source's volume without
    /// changing this value.
    /// </summary>
    float musicVolume = 0.5f;
    float sfxVolume = 1;

    private static AudioManager _instance = null;

    public static AudioManager Instance
    {
        get
        {
            // Instantiate runs the new object's Awake at once, which sets _instance too; the
            // assignment below sets the same component.
            if (_instance == null)
            {
                GameObject inst = (GameObject)GameObject.Instantiate(Resources.Load("Support/_AudioManager"));
                _instance = inst.GetComponent<AudioManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Only the first manager to wake claims the static slot.
        if (_instance == null)
        {
            _instance = this;
        }
        DontDestroyOnLoad(gameObject);

        int musicKeysLength = musicKeys.Length;
        int musicClipsLength = musicClips.Length;
        int sfxKeysLength = sfxKeys.Length;
        int sfxClipsLength = sfxClips.Length;

        // Mismatched lengths are only logged; the loops below still index both arrays by the clip
        // count.
        if (musicKeysLength != musicClipsLength || sfxKeysLength != sfxClipsLength)
        {
            Debug.Log("AudioManager error - Check that all audioclips have paired with key");
        }

        for (int i = 0; i < musicClipsLength; i++)
        {
            Music key = musicKeys[i];
            AudioClip clip = musicClips[i];
            // Dictionary.Add throws on a key already added, so each key may appear only once in
            // its array.
            music.Add(key, clip);
        }

        for (int i = 0; i < sfxClipsLength; i++)
        {
            SFX key = sfxKeys[i];
            AudioClip clip = sfxClips[i];
            sfx.Add(key, clip);
        }
        SaveManager.GetAudioPreferences(out musicEnabled, out sfxEnabled);
    }

    void OnApplicationQuit()
    {
        GameObject.Destroy(this.gameObject);
        // Clears the static reference so a later Instance call does not return the destroyed
        // manager.
        _instance = null;
    }

    //Public functions

    public void ChangeMusicWithFade(Music m)
    {
        // A fade runs only when a source exists and the key differs; otherwise PlayMusic starts
        // the track at once, or does nothing if it is already the current key.
        if (playingMusic != null && m != playingMusicKey)
        {
            // iTween lowers the volume to 0 over 1 second, then calls callbackMusicFadeOut by name
            // on this object with m, so that method name must stay unchanged.
            Hashtable hash = iTween.Hash("time", 1.0f, "volume", 0.0f, "oncomplete", "callbackMusicFadeOut",
                "oncompleteparams", m, "oncompletetarget", this.gameObject);
            iTween.AudioTo(playingMusic.gameObject, hash);
        }
        else
        {
            PlayMusic(m);
        }
    }

    /// <summary>
    /// Completion target of the fade started in ChangeMusicWithFade; it receives the requested key.
    /// </summary>
    public void callbackMusicFadeOut(Music m)
    {
        PlayMusic(m);
    }

    public void PlayMusic(Music m)
    {
        AudioClip clip = null;
        // Music.None means silence: it clears the current key and stops the source.
        if (m == Music.None)
        {
            playingMusicKey = Music.None;
            StopMusic();
            return;
        }
        if (!music.TryGetValue(m, out clip))
        {
            Debug.Log("AudioManager error - AudioClip does not exists: " + m);
            return;
        }
        // Requesting the track already playing does nothing, so repeated calls do not restart it.
        if (playingMusicKey != m)
        {
            if (playingMusic != null)
            {
                playingMusic.Stop();
                Destroy(playingMusic.gameObject);
                playingMusic = null;
                playingMusicKey = Music.None;
            }
            AudioSource audioSource = (AudioSource)Instantiate(audioSourcePrefab);
            audioSource.volume = musicVolume;
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
            playingMusic = audioSource;
            playingMusicKey = m;
            // Parenting under the manager keeps the source alive across scene loads, since the
            // manager is marked DontDestroyOnLoad.
            audioSource.transform.parent = this.gameObject.transform;
            // Disabled music still plays muted, so ToggleMusic can unmute it without restarting
            // the track.
            audioSource.mute = !musicEnabled;
        }
    }

    /// <summary>
    /// Stops the source but keeps it and its key.
    /// </summary>
    public void StopMusic()
    {
        if (playingMusic != null)
        {
            if (playingMusic.isPlaying)
            {
                playingMusic.Stop();
            }
        }
    }

    public void PauseMusic()
    {
        if (playingMusic != null)
        {
            if (playingMusic.isPlaying)
            {
                playingMusic.Pause();
            }
        }
    }

    public void PlaySfx(SFX s)
    {
        // Disabled effects are skipped entirely rather than muted.
        if (!sfxEnabled)
        {
            return;
        }
        AudioClip clip = null;
        if (!sfx.TryGetValue(s, out clip))
        {
            Debug.Log("AudioManager error - AudioClip does not exists: " + s);
            return;
        }
        // Each effect gets its own source, so several effects can overlap.
        AudioSource audioSource = (AudioSource)Instantiate(audioSourcePrefab);
        audioSource.volume = sfxVolume;
        audioSource.clip = clip;
        audioSource.transform.parent = this.gameObject.transform;
        StartCoroutine(PlayAndDestroyAudioSource(audioSource));
    }

    IEnumerator PlayAndDestroyAudioSource(AudioSource audioSource)
    {
        audioSource.Play();
        // Waits the clip length plus 0.2 s before destroying the source; a 1.5 s clip is destroyed
        // after 1.7 s.
        yield return new WaitForSeconds(audioSource.clip.length + 0.2f);
        Destroy(audioSource.gameObject);
    }

    public void ToggleMusic()
    {
        if (musicEnabled)
        {
            musicEnabled = false;
        }
        else
        {
            musicEnabled = true;
        }
        // Both flags are saved together each time either one changes.
        SaveManager.SetAudioPreferences(musicEnabled, sfxEnabled);
        if (playingMusic != null)
        {
            // Only the live music source needs updating; new sources read musicEnabled when they
            // are created.
            playingMusic.mute = !musicEnabled;
        }
    }

    public void ToggleSfx()
    {
        if (sfxEnabled)
        {
            sfxEnabled = false;
        }
        else
        {
            sfxEnabled = true;
        }
        // Effects already playing are unaffected; only later PlaySfx calls check the flag.
        SaveManager.SetAudioPreferences(musicEnabled, sfxEnabled);
    }

    public bool IsSoundEnabled()
    {
        return sfxEnabled;
    }

    public bool IsMusicEnabled()
    {
        return musicEnabled;
    }

    /// <summary>
    /// The underscore static methods forward to Instance, so calling one can create the manager.
    /// </summary>
    public static void _PlayMusic(Music music)
    {
        Instance.PlayMusic(music);
    }
    /// <summary>
    /// DeckManagement maps to DeckEditor and any state other than MainGame maps to Theme. MainGame
    /// gets InGame only when a game exists and is not a local AI match; otherwise it gets
    /// Music.None, which stops the music.
    /// </summary>
    private static Music _GetMusicForState(STATES state)
    {
        Music music = Music.None;
        if (state == STATES.DeckManagement)
        {
            music = Music.DeckEditor;
        }
        else if (state == STATES.MainGame)
        {
            if (GarbeRio.GameEngine.Game.Instance != null && GarbeRio.GameEngine.Game.Instance.Type != GarbeRio.GameEngine.Game.GameType.LOCAL_AI)
            {
                music = Music.InGame;
            }
        }
        else
        {
            music = Music.Theme;
        }
        return music;
    }
    // used to request audio change with state change
    public static void _PlayMusicForState(STATES state)
    {
        _PlayMusic(_GetMusicForState(state));
    }
    public static void _ChangeMusicForState(STATES state)
    {
        // With Music.None and a track playing, the track fades out and is then stopped.
        Instance.ChangeMusicWithFade(_GetMusicForState(state));
    }

    public static void _PlaySfx(SFX sfx)
    {
        Instance.PlaySfx(sfx);
    }

    public static void _StopMusic()
    {
        Instance.StopMusic();
    }

    public static void _PauseMusic()
    {
        Instance.PauseMusic();
    }
}
