/*
 * Builds new missions from a fixed cycle of six templates, picked by serial number modulo the
 * template count. For each template it derives a target, a description, a skip cost and a reward
 * from the serial number. Only the event type, data type, data ID, attempts limit and title are
 * read from a template; everything else is recomputed. The single instance is created and filled
 * with templates on first access to SharedInstance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionGenerator
{
	/// <summary>
	/// Stays null until SharedInstance is first read; creating the generator with the public
	/// constructor leaves templateMissions null.
	/// </summary>
	static MissionGenerator instance = null;
	List<Mission> templateMissions;

	public static MissionGenerator SharedInstance
	{
		get
		{
			Debug.Log("DEBUG: Mission Generator Instance: " + instance);
			// Initialize runs only on this path, so the templates exist for the shared instance
			// but not for instances built with new.
			if(instance == null)
			{
				instance = new MissionGenerator();
				instance.Initialize();
			}

			return instance;
		}
	}
	
	public MissionGenerator() 
	{ 
		
	}

	private void Initialize()
	{
		templateMissions = ListTemplateMissions();
		Debug.Log("DEBUG: Mission Generator Initialized. Template Missions: " + templateMissions.Count);
	}

	public Mission GenerateMission(int givenSerialNumber)
	{
		// The serial number doubles as the new mission's ID, so the manager passes its current
		// list count to get sequential IDs.
		Mission template = GetATemplateMission(givenSerialNumber);

		var eventType = template.Event.Type;
		var dataType = template.Event.Data.Type;
		int? referenceId = template.Event.Data.DataID;
		var attemptsLimit = template.AttemptsLimit;
		string title = template.Title;

		int targetCount = GetTargetCount(givenTemplate: template, serialNumber: givenSerialNumber);
		string description = GetDescription(givenTemplate: template, givenTarget: targetCount);

		Cost skipCost = GetSkipCost(givenTemplate: template, serialNumber: givenSerialNumber);
		Cost rewardCost = GetReward(givenTemplate: template, serialNumber: givenSerialNumber);

		// The value slot stays null, because only incoming events carry step amounts.
		var eventData = new MissionEventData(dataType, referenceId, null);
		var eventObject = new MissionEvent(eventType, eventData);

		Mission newMission = new Mission(	givenEvent: eventObject, 
											givenID: givenSerialNumber, 
											givenTargetCount: targetCount, 
											givenAttemptsLimit: attemptsLimit, 
											givenSkipCost: skipCost, 
											givenReward: rewardCost,
											givenTitle: title, 
											givenDescription: description);

		return newMission;
	}

	/// <summary>
	/// Returns 100 when no branch matches. Examples: cash with serial 6 gives 24 × 7 = 168. Mystery
	/// boxes with serial 7 give round(3.2) = 3, raised to the floor of 5. Races with serial 5 give
	/// round(1.2) = 1.
	/// </summary>
	int GetTargetCount(Mission givenTemplate, int serialNumber)
	{
		var targetCount = 100;

		if(givenTemplate.Event.Type == MissionEventType.CollectInGameplay)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.Currency)
			{
				if(givenTemplate.AttemptsLimit == 1)
				{
					targetCount = 24 * (1 + serialNumber);
				}
			}
			else if(givenTemplate.Event.Data.Type == MissionEventDataType.MysteryBox && givenTemplate.AttemptsLimit == -1)
			{
				// The floor of 5 holds until 0.4 × (1 + serial) rounds above 5; serial 13 gives
				// round(5.6) = 6.
				targetCount = Mathf.Max(5, Mathf.RoundToInt(0.4f * (1 + serialNumber)));
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.Score)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.Unspecified && givenTemplate.AttemptsLimit == 1)
			{
				// Scales with the stats multiplier read at generation time: serial 2 with
				// multiplier 2 gives 200 × 3 × 2 = 1200.
				targetCount = 200 * (1 + serialNumber) * ProgressManager.Stats.ScoreMultiplier;
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.Evade)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.Unspecified && givenTemplate.AttemptsLimit == 1)
			{
				// Serial 3 gives round(0.8) = 1, and serial 9 gives 2.
				targetCount = Mathf.Max(1, Mathf.RoundToInt(0.2f * (1 + serialNumber)));
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.JumpOn)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.TrafficVehicle && givenTemplate.AttemptsLimit == 1)
			{
				// Unity's RoundToInt sends halves to the even integer, so serial 2 gives 4.5 → 4,
				// while serial 4 gives 7.5 → 8.
				targetCount = Mathf.RoundToInt(1.5f * (1 + serialNumber));
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.FinishRace)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.RacePosition && givenTemplate.AttemptsLimit == -1)
			{
				targetCount = Mathf.Max(1, Mathf.RoundToInt(0.2f * (1 + serialNumber)));
			}
		}

		return targetCount;
	}

	string GetDescription(Mission givenTemplate, int givenTarget)
	{
		var description = string.Empty;

		// Repeats the same branch conditions as GetTargetCount; if one is changed, the other must
		// be changed to match. An unmatched template gets an empty description.
		if(givenTemplate.Event.Type == MissionEventType.CollectInGameplay)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.Currency)
			{
				if(givenTemplate.AttemptsLimit == 1)
				{
					description = "Collect " + givenTarget + " cash in a run.";
				}
			}
			else if(givenTemplate.Event.Data.Type == MissionEventDataType.MysteryBox && givenTemplate.AttemptsLimit == -1)
			{
				description = "Collect " + givenTarget + " mystery boxes.";
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.Score)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.Unspecified && givenTemplate.AttemptsLimit == 1)
			{
				description = "Score " + givenTarget + " in a run.";
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.Evade)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.Unspecified && givenTemplate.AttemptsLimit == 1)
			{
				description = "Evade the cops " + givenTarget + " times in a run.";
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.JumpOn)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.TrafficVehicle && givenTemplate.AttemptsLimit == 1)
			{
				description = "Jump on " + givenTarget + " normal vehicles in a run.";
			}
		}
		else if(givenTemplate.Event.Type == MissionEventType.FinishRace)
		{
			if(givenTemplate.Event.Data.Type == MissionEventDataType.RacePosition && givenTemplate.AttemptsLimit == -1)
			{
				description = "Win a race " + givenTarget + " times.";
			}
		}
		return description;
	}

	Cost GetSkipCost(Mission givenTemplate, int serialNumber)
	{
		// Serial 6 costs 40 × 7 = 280 standard currency; the template argument is not read.
		Cost cost = new Cost(40 * (1 + serialNumber), CurrencyType.Standard);

		return cost;
	}

	Cost GetReward(Mission givenTemplate, int serialNumber)
	{
		// Serial 6 rewards 2 × 7 = 14 car parts.
		Cost cost = new Cost(2 * (1 + serialNumber), CurrencyType.CarParts);

		return cost;
	}

	Mission GetATemplateMission(int givenSerialNumber)
	{
		// The list built by ListTemplateMissions always has six entries, so serials 0 to 5 map to
		// cash, mystery boxes, score, evade, jump and race, and serial 6 wraps back to cash.
		int templateIndex = givenSerialNumber % templateMissions.Count;
		Debug.Log("DEBUG: Given Serial: " + givenSerialNumber + ", Index: " + templateIndex);
		Debug.Log("DEBUG: Template Missions: " + templateMissions.Count);
		return templateMissions[templateIndex];
	}

	List<Mission> ListTemplateMissions()
	{
		MissionEventType referenceType = MissionEventType.Unspecified;
		MissionEventDataType referenceDataType = MissionEventDataType.Unspecified;
		int? referenceId = null;
		int attemptsLimit = -1;
		string title = string.Empty;
		string description = string.Empty;

		// For Template, not required, but keeping it anyway
		var eventData = new MissionEventData(referenceDataType, referenceId, null);
		var eventObject = new MissionEvent(referenceType, eventData);
		Mission template = new Mission(	givenEvent: eventObject, 
											givenID: 0, 
											givenTargetCount: 0, 
											givenAttemptsLimit: attemptsLimit, 
											givenSkipCost: new Cost(0, CurrencyType.Standard), 
											givenReward: new Cost(0, CurrencyType.Standard),
											givenTitle: title, 
											givenDescription: description);

		List<Mission> templates = new List<Mission>();
		// Cash - 1 per run
		referenceType = MissionEventType.CollectInGameplay;
		referenceDataType = MissionEventDataType.Currency;
		referenceId = null;
		attemptsLimit = 1;
		title = string.Empty;
		description = "Collect Cash";
		eventData = new MissionEventData(referenceDataType, referenceId, null);
		eventObject = new MissionEvent(referenceType, eventData);
		// Target, skip cost and reward are zero here because GenerateMission recomputes all three;
		// the description is also replaced by GetDescription.
		template = new Mission(	givenEvent: eventObject, 
								givenID: 0, 
								givenTargetCount: 0, 
								givenAttemptsLimit: attemptsLimit, 
								givenSkipCost: new Cost(0, CurrencyType.Standard), 
								givenReward: new Cost(0, CurrencyType.Standard),
								givenTitle: title, 
								givenDescription: description);

		templates.Add(template);

		// Mystery Boxes - Collect cumulatively All the remaining games (-1) attempts per mission
		referenceType = MissionEventType.CollectInGameplay;
		referenceDataType = MissionEventDataType.MysteryBox;
		referenceId = null;
		attemptsLimit = -1;
		title = string.Empty;
		description = "Collect Mystery Boxes";
		eventData = new MissionEventData(referenceDataType, referenceId, null);
		eventObject = new MissionEvent(referenceType, eventData);
		// Attempts limit -1 makes progress accumulate across runs, because CountAttempt never
		// fails a mission whose limit is not above 0.
		template = new Mission(	givenEvent: eventObject, 
								givenID: 0, 
								givenTargetCount: 0, 
								givenAttemptsLimit: attemptsLimit, 
								givenSkipCost: new Cost(0, CurrencyType.Standard), 
								givenReward: new Cost(0, CurrencyType.Standard),
								givenTitle: title, 
								givenDescription: description);

		templates.Add(template);

		// Score - 1 per run
		referenceType = MissionEventType.Score;
		referenceDataType = MissionEventDataType.Unspecified;
		referenceId = null;
		attemptsLimit = 1;
		title = string.Empty;
		description = "Score";
		eventData = new MissionEventData(referenceDataType, referenceId, null);
		eventObject = new MissionEvent(referenceType, eventData);
		template = new Mission(	givenEvent: eventObject, 
								givenID: 0, 
								givenTargetCount: 0, 
								givenAttemptsLimit: attemptsLimit, 
								givenSkipCost: new Cost(0, CurrencyType.Standard), 
								givenReward: new Cost(0, CurrencyType.Standard),
								givenTitle: title, 
								givenDescription: description);

		templates.Add(template);

		// Evade - 1 per run
		referenceType = MissionEventType.Evade;
		referenceDataType = MissionEventDataType.Unspecified;
		referenceId = null;
		attemptsLimit = 1;
		title = string.Empty;
		description = "Evade";
		eventData = new MissionEventData(referenceDataType, referenceId, null);
		eventObject = new MissionEvent(referenceType, eventData);
		template = new Mission(	givenEvent: eventObject, 
								givenID: 0, 
								givenTargetCount: 0, 
								givenAttemptsLimit: attemptsLimit, 
								givenSkipCost: new Cost(0, CurrencyType.Standard), 
								givenReward: new Cost(0, CurrencyType.Standard),
								givenTitle: title, 
								givenDescription: description);

		templates.Add(template);
		
		// Jump - 1 per run
		referenceType = MissionEventType.JumpOn;
		referenceDataType = MissionEventDataType.TrafficVehicle;
		referenceId = null;
		attemptsLimit = 1;
		title = string.Empty;
		description = "Jump";
		eventData = new MissionEventData(referenceDataType, referenceId, null);
		eventObject = new MissionEvent(referenceType, eventData);
		template = new Mission(	givenEvent: eventObject, 
								givenID: 0, 
								givenTargetCount: 0, 
								givenAttemptsLimit: attemptsLimit, 
								givenSkipCost: new Cost(0, CurrencyType.Standard), 
								givenReward: new Cost(0, CurrencyType.Standard),
								givenTitle: title, 
								givenDescription: description);
		templates.Add(template);

		// Race - cumulative
		referenceType = MissionEventType.FinishRace;
		// With this data type and ID set, only race events carrying the same ID count toward
		// progress.
		referenceDataType = MissionEventDataType.RacePosition;
		referenceId = 1;	// To mean, Race Position == 1 ( First )
		attemptsLimit = -1;
		title = string.Empty;
		description = "Win Races";
		eventData = new MissionEventData(referenceDataType, referenceId, null);
		eventObject = new MissionEvent(referenceType, eventData);
		template = new Mission(	givenEvent: eventObject, 
								givenID: 0, 
								givenTargetCount: 0, 
								givenAttemptsLimit: attemptsLimit, 
								givenSkipCost: new Cost(0, CurrencyType.Standard), 
								givenReward: new Cost(0, CurrencyType.Standard),
								givenTitle: title, 
								givenDescription: description);
		templates.Add(template);

		return templates;
	}
}
