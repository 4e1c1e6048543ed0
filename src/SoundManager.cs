/*
 * Plays short effects through one non-looping source with no clip, made at startup. It switches
 * all listener-affected audio on or off through the soundOn preference. MusicManager also uses
 * NewAudioSource to create its music source as a child object.
 */
using UnityEngine;


public class SoundManager : SingletonPrefab<SoundManager>
{



    public AudioClip clickBlock;


    public AudioClip dropBlock;






    public AudioClip finishAudioClip;



    
    AudioSource m_audioSourceMain;

    protected override void Awake()
    {
        base.Awake();
        
        m_audioSourceMain = NewAudioSource(gameObject, "Sound", 500, 500, 1, null, false, false, false, false);
        m_audioSourceMain.enabled = true;

    }






    /// <summary>
    /// Plays the same clip as PlayClickSound.
    /// </summary>
    public void PlayClickBlockSound()
    {
        m_audioSourceMain.PlayOneShot(clickBlock);
    }

    public void PlayClickSound()
    {
        m_audioSourceMain.PlayOneShot(clickBlock);
    }

    public void PlayDropBlockSound()
    {
        m_audioSourceMain.PlayOneShot(dropBlock);
    }





    public void PlayFinishSound()
    {
        m_audioSourceMain.PlayOneShot(finishAudioClip);
    }








    public void UpdateSoundStats()
    {
        // AudioListener.volume is global, so this mutes every source except those ignoring
        // listener volume, such as the music.
        AudioListener.volume = (PlayerPrefsX.GetBool("soundOn", true) ? 1 : 0);
    }








    /// <summary>
    /// Creates a child object at go's position with a 2D source (spatialBlend 0), so min and max
    /// distance don't change loudness. With destroyAfterFinished the object is removed after the
    /// clip's length, or at once when there is no clip.
    /// </summary>
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool playOnAwake, bool destroyAfterFinished)
    {
        //create the new audio source component on the game object and set up its properties
        GameObject tempGO = new GameObject(audioName);
        tempGO.transform.position = go.transform.position;
        tempGO.transform.rotation = go.transform.rotation;
        tempGO.transform.parent = go.transform;

        AudioSource newAudio = tempGO.AddComponent<AudioSource>();
        newAudio.minDistance = minDistance;
        newAudio.maxDistance = maxDistance;
        newAudio.volume = volume;
        newAudio.clip = audioClip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playOnAwake;
        newAudio.spatialBlend = 0;


        if (playNow)
        {
            newAudio.Play();
        }

        if (destroyAfterFinished)
        {
            if (audioClip)
                Destroy(tempGO, audioClip.length);
            else
                Destroy(tempGO);
        }

        // Sources are grouped under a child named "All Audio Sources" when go has one; otherwise
        // they stay direct children of go.
        if (go.transform.FindChild("All Audio Sources"))
            tempGO.transform.SetParent(go.transform.FindChild("All Audio Sources"));
        else
            tempGO.transform.SetParent(go.transform, false);
        return newAudio;






    }




	






}
