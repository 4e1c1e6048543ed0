/*
 * Binds a UI toggle to the soundOn preference and applies each change through SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundUpdater : MonoBehaviour
{


    Toggle _toggle;

    void Start()
    {
        _toggle = GetComponent<Toggle>();

        _toggle.onValueChanged.AddListener(ToggleSound);

        // Set after the listener is added, so a changed saved value is applied at once; a Toggle
        // must be on the same object.
        _toggle.isOn = PlayerPrefsX.GetBool("soundOn", true);

    }

    void ToggleSound(bool isOn)
    {
        PlayerPrefsX.SetBool("soundOn", isOn);

        SingletonPrefab<SoundManager>.Instance.UpdateSoundStats();

    }

}
