/*
 * Persists player settings and progress flags in Unity PlayerPrefs, each through a Set/Get pair
 * bound to one fixed key. Integers serve as 0/1 flags, and a missing int key reads back as 0.
 * SetPPForFirstLaunch seeds the defaults on first run.
 */
using UnityEngine;
using System;


public class PlayerProfile : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Headstart count, repair timer and mystery box keys are not seeded here, so they read as 0 or
	/// empty until something sets them.
	/// </summary>
	public void SetPPForFirstLaunch()
	{
		SetHasSeenTutorial(0);
        SetSFXEnabled(1);
        SetMusicEnabled(1);
		SetCanSeenNotification(1);
		SetHasSeenFirstAd(0);
		SetResultGdprSdk(0);
		SetHasSeenGearScreenTutorial(0);
		// For fixing the new Ads and Mystery flow for existing players
		PlayerPrefs.SetInt("BuildNumber", 60);
	}
	public void SetHeadStartCount(int value)
	{
		PlayerPrefs.SetInt("HeadstartCount", value);
	}

	public int GetHeadStartCount()
	{
		return PlayerPrefs.GetInt("HeadstartCount");
	}

	public void SetSFXEnabled(int value)
	{
		PlayerPrefs.SetInt("SFXEnabled", value);
	}

	public int GetSFXEnabled()
	{
		return PlayerPrefs.GetInt("SFXEnabled");
	}

	public void SetMusicEnabled(int value)
	{
		PlayerPrefs.SetInt("MusicEnabled", value);
	}

	public int GetMusicEnabled()
	{
		return PlayerPrefs.GetInt("MusicEnabled");
	}

	public void SetHasSeenTutorial(int value)
	{
		PlayerPrefs.SetInt("HasSeenTutorial", value);
	}

	public int GetHasSeenTutorial()
	{
		return PlayerPrefs.GetInt("HasSeenTutorial");
	}

	public void SetCanSeenNotification(int value)
	{
		// The key is spelled GetCanSeenNotification, and both accessors must keep that exact
		// spelling to share the value.
		PlayerPrefs.SetInt("GetCanSeenNotification", value);
	}

	public int GetCanSeenNotification()
	{
		return PlayerPrefs.GetInt("GetCanSeenNotification");
	}

	public void SetResultGdprSdk(int consent)
	{
		PlayerPrefs.SetInt("result_gdpr_sdk", consent);
	}

	public int GetResultGdprSdk()
	{
		if (!PlayerPrefs.HasKey("result_gdpr_sdk"))
		{
			// Seeds 0 when the key is absent, so after the first call HasKey is true even though
			// no consent was ever recorded.
			PlayerPrefs.SetInt("result_gdpr_sdk", 0);
		}

		return PlayerPrefs.GetInt("result_gdpr_sdk");
	}

	public bool CheckIfRewardedVideoExists()
	{
        // Checks only whether the key exists, so any stored string, even an empty one, counts.
        if(PlayerPrefs.HasKey("FirstRewardedVideoAd"))
        {
			return true;
        }
        else
        {
			return false;
        }
	}

    public void SetFirstRewardedVideoAd(string value)
	{
		Debug.Log("Dev: <color=green> setting mystery box "+value+"</color>");
		PlayerPrefs.SetString("FirstRewardedVideoAd", value);
	}

	public string GetFirstRewardedVideoAd()
	{
		return PlayerPrefs.GetString("FirstRewardedVideoAd");
	}

	public void SetHasSeenFirstAd(int value)
	{
		PlayerPrefs.SetInt("HasSeenFirstAd", value);
	}

	public int GetHasSeenFirstAd()
	{
		return PlayerPrefs.GetInt("HasSeenFirstAd");
	}

	public void SetRepairTimerEndValue(DateTime endVal)
    {
		// Formatted with the current culture and parsed back with the current culture, so saving
		// and loading must run under the same culture.
		PlayerPrefs.SetString("RepairTimerEndValue", endVal.ToString());
    }

	public DateTime GetRepairTimerEndValue()
    {
		// On an unset key GetString returns an empty string, and DateTime.Parse rejects that with
		// a FormatException.
		return System.DateTime.Parse(PlayerPrefs.GetString("RepairTimerEndValue"));
    }

	public void SetRepairTimerEnable(bool val)
    {
		PlayerPrefs.SetInt("RepairTimerEnable", Convert.ToInt32(val));
    }

	public bool GetRepairTimerEnable()
    {
		int interim = PlayerPrefs.GetInt("RepairTimerEnable");
		// Any nonzero value reads as true, while an unset key reads as 0 and so as false;
		// GetRepairTimerEnableKeyExists tells unset apart from disabled.
		return interim==0?false:true;
    }

	public bool GetRepairTimerEnableKeyExists()
	{
		if (PlayerPrefs.HasKey("RepairTimerEnable"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void SetRewardedVideoMysteryBox(int num)
    {
		Debug.Log("Dev: SetRewardedVideoMysteryBox "+num);
		PlayerPrefs.SetInt("RewardedVideoMysteryBox", num);
    }

	public int GetRewardedVideoMysteryBox()
    {
		return PlayerPrefs.GetInt("RewardedVideoMysteryBox");
    }

	public void SetHasSeenGearScreenTutorial(int num)
    {
		PlayerPrefs.SetInt("HasSeenGearScreenTutorial", num);
    }

	public int GetHasSeenGearScreenTutorial()
    {
		return PlayerPrefs.GetInt("HasSeenGearScreenTutorial");
    }
}
