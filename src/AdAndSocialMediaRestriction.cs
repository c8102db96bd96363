/*
 * Per-region switches of the content references asset: whether ads are shown and whether the
 * social media (Facebook) links are offered to players of that region.
 */
using System;
using UnityEngine;

[Serializable]
public class AdAndSocialMediaRestriction
{
	[SerializeField]
	private CountryCodes _region;
	[SerializeField]
	private bool _adsEnabled = true;
	[SerializeField]
	private bool _faceBookEnabled = true;

	public CountryCodes Region => _region;
	public bool AdsEnabled => _adsEnabled;
	public bool FaceBookEnabled => _faceBookEnabled;
}
