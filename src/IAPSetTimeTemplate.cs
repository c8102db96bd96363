/*
 * A set of store offers that runs for a period. The rotation controller shows IapContent while
 * the set is active, swaps in offers from FillContent where needed, and orders the set's offers
 * by SetPriority. The period runs from startDate to endDate inclusive (yyyy-MM-dd); an empty
 * date leaves that end open.
 */
using System;
using System.Globalization;
using IapControllers;
using UnityEngine;

[CreateAssetMenu(fileName = "IAPSetTimeTemplate", menuName = "IAPSetTimeTemplate")]
public class IAPSetTimeTemplate : ScriptableObject
{
	[SerializeField]
	private string startDate;
	[SerializeField]
	private string endDate;
	[SerializeField]
	private int _setPriority;
	[SerializeField]
	private IAPContentInfo[] _iapContent;
	[SerializeField]
	private IAPContentInfo[] _fillContent;

	public int SetPriority => _setPriority;
	public IAPContentInfo[] IapContent => _iapContent;
	public IAPContentInfo[] FillContent => _fillContent;

	public bool isActive(DateTime day)
	{
		return (string.IsNullOrEmpty(startDate) || day.Date >= ParseDate(startDate))
			&& (string.IsNullOrEmpty(endDate) || day.Date <= ParseDate(endDate));
	}

	static DateTime ParseDate(string date)
	{
		return DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
	}
}
