/*
 * Drives one on/off toggle on the settings screen, with the serialized enum choosing which profile
 * flag it shows and flips: music, sound effects, tutorial or notifications. Start decides which of
 * the two button objects is visible from the flag's stored 0 or 1. SettingsButtonCallback reads
 * the flag again, writes the opposite value, swaps the objects and applies side effects. For music
 * and sound effects these are an analytics event and an AudioManager update; switching
 * notifications off cancels pending notifications. The tutorial toggle is inverted, so a stored 0
 * for having seen it shows the on state.
 */
using System.Collections.Generic;
using UnityEngine;


public class SettingsButton : MonoBehaviour
{
    [SerializeField]
    SettingsToggleEnum settingsToggleEnum;
    [SerializeField]
    GameObject onButton;
    [SerializeField]
    GameObject offButton;

    /// <summary>
    /// Mirrors the state shown by the two button objects and is set alongside them.
    /// </summary>
    bool isOn = true;

    // Start is called before the first frame update
    void Start()
    {
        // Defaults to the on state, so a stored value other than 0 or 1 leaves on showing.
        onButton.gameObject.SetActive(true);
        offButton.gameObject.SetActive(false);

        if (settingsToggleEnum == SettingsToggleEnum.Music)
        {
            // For music, sound effects and notifications, 0 means off and 1 means on.
            if (GameController.instance.profile.GetMusicEnabled() == 0) {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);
            }
            else if (GameController.instance.profile.GetMusicEnabled() == 1) {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);
            }
        }
        else if (settingsToggleEnum == SettingsToggleEnum.Sfx)
        {

            if (GameController.instance.profile.GetSFXEnabled() == 0)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);
            }
            else if (GameController.instance.profile.GetSFXEnabled() == 1)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);
            }
        }
        else if (settingsToggleEnum == SettingsToggleEnum.Tutorial)
        {
            // Inverted: 0 means the tutorial has not been seen and shows as on, while 1 means seen
            // and shows as off.
            if (GameController.instance.profile.GetHasSeenTutorial() == 0)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);
            }
            else if (GameController.instance.profile.GetHasSeenTutorial() == 1)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);
            }
        }
        else if (settingsToggleEnum == SettingsToggleEnum.Notification)
        {
            if (GameController.instance.profile.GetCanSeenNotification() == 0)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);
            }
            else if (GameController.instance.profile.GetCanSeenNotification() == 1)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Flips the stored flag and shows the new state. The branch is picked from the profile's value
    /// rather than from isOn, so the button follows what is saved. A stored value other than 0 or 1
    /// matches no branch and leaves the flag as it is.
    /// </summary>
    public void SettingsButtonCallback()
    {
        if (settingsToggleEnum == SettingsToggleEnum.Music)
        {
            if (GameController.instance.profile.GetMusicEnabled() == 0)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);

                GameController.instance.profile.SetMusicEnabled(1);

                // The analytics state is sent as the text true or false, describing the setting
                // after the flip.
                Dictionary<string, object> props = new Dictionary<string, object>();
                props.Add("state", "true");
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.music_toggle.ToString(), props);

            }
            else if (GameController.instance.profile.GetMusicEnabled() == 1)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);

                GameController.instance.profile.SetMusicEnabled(0);

                Dictionary<string, object> props = new Dictionary<string, object>();
                props.Add("state", "false");
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.music_toggle.ToString(), props);
            }

            // Runs after either branch with the value now stored, so the audio follows the profile
            // even when no branch ran.
            AudioManager.instance.SetMusicActive(GameController.instance.profile.GetMusicEnabled());

        }
        else if (settingsToggleEnum == SettingsToggleEnum.Sfx)
        {
            if (GameController.instance.profile.GetSFXEnabled() == 0)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);

                GameController.instance.profile.SetSFXEnabled(1);


                Dictionary<string, object> props = new Dictionary<string, object>();
                props.Add("state", "true");
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.sfx_toggle.ToString(), props);

            }
            else if (GameController.instance.profile.GetSFXEnabled() == 1)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);

                GameController.instance.profile.SetSFXEnabled(0);
                Dictionary<string, object> props = new Dictionary<string, object>();
                props.Add("state", "false");
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.sfx_toggle.ToString(), props);
            }

            // As for music, the stored value is passed to AudioManager after the flip.
            AudioManager.instance.SetSoundEffectsActive(GameController.instance.profile.GetSFXEnabled());
        }
        else if (settingsToggleEnum == SettingsToggleEnum.Tutorial)
        {
            if (GameController.instance.profile.GetHasSeenTutorial() == 0)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);

                // Marking the tutorial as seen shows the off state, and setting it back to 0 shows
                // on again.
                GameController.instance.profile.SetHasSeenTutorial(1);
            }
            else if (GameController.instance.profile.GetHasSeenTutorial() == 1)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);

                GameController.instance.profile.SetHasSeenTutorial(0);
            }


        }
        else if(settingsToggleEnum == SettingsToggleEnum.Notification)
        {
            // This branch checks 1 before 0, but the two values are exclusive, so the order
            // changes nothing.
            if (GameController.instance.profile.GetCanSeenNotification() == 1)
            {
                isOn = false;
                onButton.gameObject.SetActive(false);
                offButton.gameObject.SetActive(true);

                GameController.instance.profile.SetCanSeenNotification(0);
                Debug.Log("Notofications Off:::" + GameController.instance.profile.GetCanSeenNotification());
                // Turning notifications off also cancels every pending local notification. Turning
                // them back on schedules nothing here.
                LocalNotificationManager.instance.CancelAllNotifications();
            }
            else if (GameController.instance.profile.GetCanSeenNotification() == 0)
            {
                isOn = true;
                onButton.gameObject.SetActive(true);
                offButton.gameObject.SetActive(false);

                GameController.instance.profile.SetCanSeenNotification(1);
                Debug.Log("Notofications On:::" + GameController.instance.profile.GetCanSeenNotification());
            }
        }

    }

    

    private void Update()
    {
        
    }
}
