/*
 * Binds a UI toggle to the musicOn preference and passes each change to MusicManager.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneVik;

public class MusicUpdater : MonoBehaviour
{

    Toggle toggle;

    void Start()
    {
        toggle = GetComponent<Toggle>();
        // Without a Toggle the component does nothing.
        if (toggle == null)
        {
            return;
        }

        toggle.onValueChanged.AddListener(ToggleSound);
        // The listener is added first, so when this assignment changes the toggle it also runs
        // ToggleSound and reapplies the volume.
        toggle.isOn = PlayerPrefsX.GetBool("musicOn", true);

    }

    void ToggleSound(bool isOn)
    {
        PlayerPrefsX.SetBool("musicOn", isOn);

        
        SingletonPrefab<MusicManager>.Instance.UpdateMusicStatus();

    }

}
