/*
 * Plays music on one AudioSource and sound effects on a pool of sources, all found among this
 * object's children by name. The first instance becomes the static Current. Every half second
 * Update applies the music setting: it starts the next game track when nothing is playing and
 * music is enabled, and it stops playback when music is disabled. Before a game starts, volume is
 * tweened and the title music gives way to the game tracks. At game over the volume is raised.
 * PlaySfx uses the first idle effect source, or reuses the first source if all are busy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance's Awake; later instances skip all setup and leave their
    /// source fields null.
    /// </summary>
    public static AudioManager Current;

    /// <summary>
    /// Throttles the music check in Update to at most once per half second.
    /// </summary>
    private const float UPDATE_EVERY_X_SECS = 0.5f;

    public AudioClip musicTitle;

    public AudioClip[] musicGame;

    public AudioClip sfxButtonClick;
    public AudioClip sfxGameStart;
    public AudioClip sfxGameOver;
    public AudioClip sfxAddBlocks2;
    public AudioClip sfxAddBlocks4;
    public AudioClip sfxAddBlocks6;
    public AudioClip sfxAddBlocks8;
    public AudioClip sfxCompleteSquare;
    public AudioClip sfxSlideBlocks;
    public AudioClip sfxBombExplode;
    public AudioClip sfxNewHighscore;

    List<AudioSource> sfxSources;

    AudioSource musicSource;

    /// <summary>
    /// Starts at -1 so the first PlayNextMusicTrack call increments it to 0, the first game track.
    /// </summary>
    int currentMusicTrack = -1;

    float lastUpdateCheck;

    #region Unity Methods

    void Awake()
    {
        if (Current == null)
        {
            Current = this;

            sfxSources = new List<AudioSource>();

            // Collects children named Sfx1Source, Sfx2Source and so on, stopping at the first
            // missing number. For example, with Sfx1Source, Sfx2Source and Sfx4Source, only two
            // sources are collected.
            var i = 1;
            var t = this.transform.Find("Sfx" + i + "Source");

            while (t != null)
            {
                sfxSources.Add(t.GetComponent<AudioSource>());
                i++;
                t = this.transform.Find("Sfx" + i + "Source");
            }

            // The MusicSource child must exist, otherwise GetComponent is called on null.
            musicSource = this.transform.Find("MusicSource").GetComponent<AudioSource>();
        }
    }

    private void OnEnable()
    {
        EventManager.Current.OnBeforeBeginGameStart += OnBeforeBeginGameStartHandler;
        EventManager.Current.OnBeginGameOver += OnBeginGameOverHandler;
    }

    private void OnDisable()
    {
        EventManager.Current.OnBeforeBeginGameStart -= OnBeforeBeginGameStartHandler;
        EventManager.Current.OnBeginGameOver -= OnBeginGameOverHandler;
    }

    // Use this for initialization
    void Start()
    {
        // The title clip plays only if music is enabled. Once it stops playing, the check in
        // Update moves playback on to the game tracks.
        TryPlayTitleMusic();
    }

    // Update is called once per frame
    void Update()
    {
        // lastUpdateCheck starts at 0, so the first check happens once half a second of game time
        // has passed.
        if (Time.time - lastUpdateCheck > UPDATE_EVERY_X_SECS)
        {
            if (AppDataManager.AppData.isMusicEnabled)
            {
                if (!musicSource.isPlaying)
                {
                    StartCoroutine(PlayNextMusicTrack(0));
                }
            }
            else
            {
                if (musicSource.isPlaying)
                {
                    musicSource.Stop();
                }
            }

            lastUpdateCheck = Time.time;
        }
    }

    #endregion
    #region Event Handlers

    void OnBeforeBeginGameStartHandler(System.EventArgs e)
    {
        if (AppDataManager.AppData.isMusicEnabled)
        {
            if (AppDataManager.AppData.isSoundEnabled)
            {
                // If coming from title view, fade in and then play track audio.
                if (musicSource.clip.name == musicTitle.name)
                {
                    // Coming from the title, the volume fades to 0 quickly, then a fade to 0.3
                    // runs over the tweener's own time, and the switch to a game track is delayed
                    // by that same time.
                    StartCoroutine(musicSource.GetComponent<VolumeTweener>().ChangeTo(0, 0.1f));

                    var transitionTime = musicSource.GetComponent<VolumeTweener>().time;

                    StartCoroutine(musicSource.GetComponent<VolumeTweener>().ChangeTo(0.3f, transitionTime));

                    StartCoroutine(PlayNextMusicTrack(transitionTime));
                }
                else
                {
                    // Already on a game track, only the volume drops to 0.3.
                    StartCoroutine(musicSource.GetComponent<VolumeTweener>().ChangeTo(0.3f, 0.1f));
                }
            }
            else
            {
                // With sound effects off, music is kept at full volume during play instead of 0.3.
                StartCoroutine(musicSource.GetComponent<VolumeTweener>().ChangeTo(1.0f, 0.1f));
            }
        }
    }

    void OnBeginGameOverHandler(MultiBlockEventArgs e)
    {
        // Increase volume.
        if (AppDataManager.AppData.isMusicEnabled)
        {
            // Restores full volume over 1.5 seconds when the game ends.
            StartCoroutine(musicSource.GetComponent<VolumeTweener>().ChangeTo(1.0f, 1.5f));
        }
    }

    #endregion
    #region Helper Methods

    void TryPlayTitleMusic()
    {
        if (AppDataManager.AppData.isMusicEnabled)
        {
            musicSource.clip = musicTitle;
            musicSource.Play();
        }
    }

    IEnumerator PlayNextMusicTrack(float delay)
    {
        yield return new WaitForSeconds(delay);

        currentMusicTrack++;

        // Wraps to the first track. With three game tracks, the order runs 0, 1, 2, 0.
        if (currentMusicTrack >= musicGame.Length)
        {
            currentMusicTrack = 0;
        }

        musicSource.clip = musicGame[currentMusicTrack];
        musicSource.Play();
    }

    #endregion
    #region Interface

    public void PlaySfx(AudioClip clip)
    {
        if (!AppDataManager.AppData.isSoundEnabled)
        {
            return;
        }

        // Requires at least one Sfx source; with none, indexing sfxSources[0] fails.
        var audioSource = GetAvailableSfxSource();
        audioSource.clip = clip;
        audioSource.Play();
    }

    AudioSource GetAvailableSfxSource()
    {
        foreach (AudioSource a in sfxSources)
        {
            if (!a.isPlaying)
            {
                return a;
            }
        }

        // When every source is busy, the first one is reused and its current effect is cut off.
        return sfxSources[0];
    }

    #endregion
}
