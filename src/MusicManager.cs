/*
 * Plays one looping music track, picked at random from GameConstructor's musicMain on startup, at
 * 0.6 volume or silent depending on the musicOn preference. The track's source ignores listener
 * volume, so the global sound switch in SoundManager never mutes music. FadeIn and FadeOut change
 * the volume gradually in a coroutine.
 */
using UnityEngine;
using System.Collections;
using CyneVik;
using CyneVik.GameConstructor;

public class MusicManager : SingletonPrefab<MusicManager>
{

    AudioSource m_audioSourceMain;

    AudioSource currentAudioSourceMusic;

    protected override void Awake()
    {
        base.Awake();
        // The source loops, starts playing at once and plays on awake, and is not destroyed.
        m_audioSourceMain = SoundManager.NewAudioSource(gameObject, "Music", 500, 500, 0.6f,
            MyUtils.GetRandomElement(SingletonPrefab<GameConstructor>.Instance.musicMain), true, true, true, false);
        m_audioSourceMain.enabled = true;
        SetMainMusic();
    }

    

    public void UpdateMusicStatus()
    {
        // Set on every update so the global AudioListener.volume used for sound effects does not
        // affect music.
        currentAudioSourceMusic.ignoreListenerVolume = true;
        currentAudioSourceMusic.volume = GetVolumeMusic();
    }

	private float GetVolumeMusic ()
	{
		return (PlayerPrefsX.GetBool ("musicOn",true)) ? 0.6f : 0;
	}

    public void SetMainMusic()
    {
        currentAudioSourceMusic = m_audioSourceMain;
        currentAudioSourceMusic.enabled = true;
        UpdateMusicStatus();

    }


   

    enum Fade
    {
        In,Out
    }



    public void FadeIn()
    {
        // Only starts from silence and only when music is enabled; FadeOut is the reverse.
        if (currentAudioSourceMusic.volume <= 0 && PlayerPrefsX.GetBool("musicOn", true))
        {
            StartCoroutine(FadeAudio(1, Fade.In));
        }
    }

    public void FadeOut()
    {
        if (currentAudioSourceMusic.volume > 0 && !PlayerPrefsX.GetBool("musicOn", true))
        {
            StartCoroutine(FadeAudio(1, Fade.Out));
        }
    }




    /// <summary>
    /// i grows by deltaTime / time on each pass, so with time 1 the volume reaches end after about
    /// one second of frames. A fade in ends at the preference volume.
    /// </summary>
    IEnumerator FadeAudio(float time, Fade fadeType)
    {
        float start = (fadeType == Fade.In) ? 0 : currentAudioSourceMusic.volume;
        
        float end = (fadeType == Fade.In) ? GetVolumeMusic() : 0;
        float i = 0.0f;
        var step = 1.0f / time;
        while (i <= 1.0f)
        {
            i += step * Time.deltaTime;
            currentAudioSourceMusic.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step * Time.deltaTime);
        }
    }




}
