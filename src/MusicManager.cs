using UnityEngine;
using System.Collections;
using CyneVik;
using CyneVik.GameConstructor;

public class MusicManager : SingletonPrefab<MusicManager>
{

    AudioSource m_audioSourceMain;

    AudioSource currentAudoSourceMusic;

    protected override void Awake()
    {
        base.Awake();
        // Picks a random main track and creates a looping source that starts playing at once.
        m_audioSourceMain = SoundManager.NewAudioSource(gameObject, "Music", 500, 500, 0.6f,
            MyUtils.GetRandomElement(SingletonPrefab<GameConstructor>.Instance.musicMain), true, true, true, false);
        m_audioSourceMain.enabled = true;
        SeMainMusic();
    }

    

    public void UpdateMusicStatus()
    {
        // ignoreListenerVolume keeps music separate from the sound toggle, which mutes through
        // AudioListener.volume.
        currentAudoSourceMusic.ignoreListenerVolume = true;
        currentAudoSourceMusic.volume = GetVolumeMusic();
    }

	private float GetVolumeMusic ()
	{
		return (PlayerPrefsX.GetBool ("musicOn",true)) ? 0.6f : 0;
	}

    public void SeMainMusic()
    {
        currentAudoSourceMusic = m_audioSourceMain;
        currentAudoSourceMusic.enabled = true;
        UpdateMusicStatus();

    }


   

    enum Fade
    {
        In,Out
    }



    public void FadeIn()
    {
        if (currentAudoSourceMusic.volume <= 0 && PlayerPrefsX.GetBool("musicOn", true))
        {
            StartCoroutine(FadeAudio(1, Fade.In));
        }
    }

    public void FadeOut()
    {
        if (currentAudoSourceMusic.volume > 0 && !PlayerPrefsX.GetBool("musicOn", true))
        {
            StartCoroutine(FadeAudio(1, Fade.Out));
        }
    }




    IEnumerator FadeAudio(float time, Fade fadeType)
    {
        float start = (fadeType == Fade.In) ? 0 : currentAudoSourceMusic.volume;
        
        float end = (fadeType == Fade.In) ? GetVolumeMusic() : 0;
        float i = 0.0f;
        // step is the fraction of the fade covered per second, so a time of 1 second gives a step
        // of 1.
        var step = 1.0f / time;
        while (i <= 1.0f)
        {
            i += step * Time.deltaTime;
            currentAudoSourceMusic.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step * Time.deltaTime);
        }
    }




}
