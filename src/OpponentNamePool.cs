/*
 * Builds random opponent names from word lists filled in the inspector, joining an optional
 * prefix, a first part, a secondary part and an optional suffix in that order. Each part is drawn
 * with UnityEngine.Random, and an empty list gives an empty part, so a pool whose lists are all
 * empty returns an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class OpponentNamePool : ScriptableObject
{
	[SerializeField]
	private List<string> _prefixes;

	[SerializeField]
	private List<string> _suffixes;

	[SerializeField]
	private List<string> _firstParts;

	[SerializeField]
	private List<string> _secondaryParts;

	[SerializeField]
	private bool _tester;

	public string GetName()
	{
		return(string.Format("{0}{1}{2}{3}", GetPrefix(), GetFirstPart(), GetSecondaryPart(), GetSuffix()));
	}

	private string GetPrefix()
	{
		// The float Random.Range can return its maximum of 1.0, and the strict > 0.5 test gives a
		// prefix about half the time. An empty list never gives one.
		bool hasPrefix = (Random.Range(0.0f, 1.0f) > 0.5f) && (_prefixes.Count > 0);

		if (hasPrefix)
		{
			return (string.Format("{0}", _prefixes[Random.Range(0, _prefixes.Count)]));
		}
		else
		{
			return string.Empty;
		}
	}
	
	private string GetSuffix()
	{
		bool hasSuffix = (Random.Range(0.0f, 1.0f) > 0.5f) && (_suffixes.Count > 0);

		if (hasSuffix)
		{
			// The integer Random.Range excludes its maximum, so this picks from -1 to Count-1. A
			// result of -1, with chance 1/(Count+1), replaces the listed suffix with a number from
			// 10 to 998; with 3 suffixes that is one draw in 4.
			int rangePar = Random.Range(-1, _suffixes.Count);
			if (rangePar < 0)
			{
				return Random.Range(10, 999).ToString();
			}
			else
			{
				return (string.Format("{0}", _suffixes[rangePar]));
			}
		}
		else
		{
			return string.Empty;
		}
	}

	private string GetFirstPart()
	{
		int poolCount = _firstParts.Count;
	
		if (poolCount > 0)
		{
			return (string.Format("{0}", _firstParts[Random.Range(0, poolCount)]));
		}
		else
		{
			return string.Empty;
		}
	}

	private string GetSecondaryPart()
	{
		int poolCount = _secondaryParts.Count;
		
		if (poolCount > 0)
		{
			return (string.Format("{0}", _secondaryParts[Random.Range(0, poolCount)]));
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Ticking _tester in the inspector logs one sample name and clears the box, so each tick gives
	/// one preview.
	/// </summary>
	void OnValidate()
	{
		if(_tester)
		{
			Debug.Log(GetName());
			_tester = false;
		}
	}
}
