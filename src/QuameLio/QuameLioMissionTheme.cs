/*
 * Inspector entry of the debug tools' mission buttons: the colour and icon a mission button gets
 * for missions of one stadium.
 */
using System;
using Serializer;
using UnityEngine;

[Serializable]
public class QuameLioMissionTheme
{
	public MissionPoolType theme;
	public Color activeColor;
	public Sprite icon;
}
