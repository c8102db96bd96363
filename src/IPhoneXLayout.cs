/*
 * Shrinks this RectTransform inward on extra-wide screens so UI avoids the screen edges. Start
 * fills the margin table first and then picks a layout by device model. Two listed iPhone models
 * get one layout and everything else gets the "android" one. Margins are fractions of the rect's
 * own width and height, turned into offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IPhoneXLayout : MonoBehaviour
{
	private void Start()
	{
		this.SetupDeviceValues();
		// On other screens the rect keeps its authored offsets.
		bool flag = SingletonBase<GameManager>.Instance.IsExtraWideScreen();
		if (!flag)
		{
			return;
		}
		string text = string.Empty;
		// In debug builds the model stays empty, so the "android" layout is always used there.
		if (!Debug.isDebugBuild)
		{
			text = SystemInfo.deviceModel;
		}
		IPhoneXLayout.SafeZoneLayout safeZoneLayout;
		if (text.Equals("iPhone10,3") || text.Equals("iPhone10,6"))
		{
			this._safeZones.TryGetValue(text, out safeZoneLayout);
		}
		else
		{
			this._safeZones.TryGetValue("android", out safeZoneLayout);
		}
		RectTransform component = base.GetComponent<RectTransform>();
		// For example, a 1000-unit-wide rect with a 0.054187194 margin gets about 54.19 units of
		// inset on that side.
		float num = safeZoneLayout.LeftMargin * component.rect.width;
		float num2 = safeZoneLayout.RightMargin * component.rect.width;
		float num3 = safeZoneLayout.TopMargin * component.rect.height;
		float num4 = safeZoneLayout.BottomMargin * component.rect.height;
		Debug.Log(string.Concat(new object[]
		{
			"Setup safe zones: ",
			num,
			", ",
			num2,
			", ",
			num3,
			", ",
			num4
		}));
		// offsetMin holds left and bottom insets. offsetMax is negated so the right and top edges
		// move inward.
		component.offsetMin = new Vector2(num, num4);
		component.offsetMax = new Vector2(-num2, -num3);
	}

	private void SetupDeviceValues()
	{
		// Both iPhone keys share this one instance. Only this layout has a bottom margin.
		IPhoneXLayout.SafeZoneLayout safeZoneLayout = new IPhoneXLayout.SafeZoneLayout
		{
			LeftMargin = 0.054187194f,
			RightMargin = 0.054187194f,
			TopMargin = 0f,
			BottomMargin = 0.056f
		};
		IPhoneXLayout.SafeZoneLayout safeZoneLayout2 = new IPhoneXLayout.SafeZoneLayout
		{
			LeftMargin = 0.054187194f,
			RightMargin = 0.054187194f,
			TopMargin = 0f,
			BottomMargin = 0f
		};
		this._safeZones["iPhone10,3"] = safeZoneLayout;
		this._safeZones["iPhone10,6"] = safeZoneLayout;
		this._safeZones["android"] = safeZoneLayout2;
	}

	private Dictionary<string, IPhoneXLayout.SafeZoneLayout> _safeZones = new Dictionary<string, IPhoneXLayout.SafeZoneLayout>();

	private class SafeZoneLayout
	{
		public float LeftMargin { get; set; }

		public float RightMargin { get; set; }

		public float TopMargin { get; set; }

		public float BottomMargin { get; set; }
	}
}
