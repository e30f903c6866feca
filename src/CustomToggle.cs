using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a settings Toggle in step with the profile flags. Each instance handles one setting,
/// chosen by settingsToggleEnum.
/// </summary>
public class CustomToggle : MonoBehaviour
{

    [SerializeField] private Transform trueImage;
    [SerializeField] private Transform falseImage;

    [SerializeField] private SettingsToggleEnum settingsToggleEnum;
    Toggle toggle;

    /// <summary>
    /// Reads the profile every time the object is enabled, so the toggle shows the stored value
    /// whenever the settings screen reopens. Profile values are ints: 0 means off and any other
    /// value means on; the tutorial's stored "seen" flag is the inverse of its tick (see OnToggle).
    /// </summary>
    public void OnEnable()
    {

        toggle = GetComponent<Toggle>();
        if (settingsToggleEnum == SettingsToggleEnum.Tutorial)
        {
            if (GameController.instance.profile.GetHasSeenTutorial() == 0)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
        else if (settingsToggleEnum == SettingsToggleEnum.Sfx)
        {
            if (GameController.instance.profile.GetSFXEnabled() == 0)
            {
                toggle.isOn = false;
            }
            else
            {
                toggle.isOn = true;
            }
        }
        else if (settingsToggleEnum == SettingsToggleEnum.Music)
        {
            if (GameController.instance.profile.GetMusicEnabled() == 0)
            {
                toggle.isOn = false;
            }
            else
            {
                toggle.isOn = true;
            }
        }
    }

    /// <summary>
    /// Only the Tutorial setting is written back to the profile here. Sfx and Music only swap the
    /// true and false images.
    /// </summary>
    public void OnToggle()
    {
        Debug.Log(toggle.isOn);

        if (toggle.isOn)
        {
            trueImage.gameObject.SetActive(true);
            falseImage.gameObject.SetActive(false);

            // The value is inverted on purpose. A checked tutorial toggle stores 0 (not seen), so
            // the tutorial will show again.
            if (settingsToggleEnum == SettingsToggleEnum.Tutorial)
            {
                GameController.instance.profile.SetHasSeenTutorial(0);
            }
                
        }
        else
        {
            trueImage.gameObject.SetActive(false);
            falseImage.gameObject.SetActive(true);

            if (settingsToggleEnum == SettingsToggleEnum.Tutorial)
            {
                GameController.instance.profile.SetHasSeenTutorial(1);
            }
        }
    }

}
