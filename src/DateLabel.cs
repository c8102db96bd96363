/*
 * Shows today's day of the month, as two digits, from the device clock at start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DateLabel : MonoBehaviour
{
	void Start()
	{
		var label = GetComponent<Text>();
		label.text = DateTime.Now.ToString("dd");
	}
}
