/*
 * Inspector entry of the car selection screen for one event game mode: the mission it starts,
 * whether helmets may be chosen, and the screen elements shown or hidden for it.
 */
using System;
using UnityEngine;
using Utils;

[Serializable]
public class EventMissionTemplate
{
	public GameMode requiredGameMode;
	public MissionTemplate missionTemplate;
	public bool allowChoosingHelmets;
	public GameObject[] elementsEnabled;
	public GameObject[] elementsDisabled;
}
