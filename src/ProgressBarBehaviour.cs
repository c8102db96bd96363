/*
 * Draws a time-trial progress bar with a goal marker at each reward's score threshold, and moves a
 * marker and fill with the current score. SetGoalMarkers must run first: it splits the bar into
 * equal-width sections, one per reward, and creates one marker per reward, keyed by its required
 * score. SetProgressBarLocation and CheckClaimedRewards then use those sections and markers as the
 * score changes. Bar positions are centred, running from minus half to plus half the bar length.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.UI;
using System.Linq;

public class ProgressBarBehaviour : MonoBehaviour
{

	/// <summary>
	/// Set this through the property before SetGoalMarkers, because it selects which event the
	/// already-claimed lookup checks.
	/// </summary>
	private Utils.TimeAttackEvent timeAttackEvent;

	public Utils.TimeAttackEvent TimeAttackEvent {
		set {
			this.timeAttackEvent = value;
		}
	}

	[SerializeField]
	private RectTransform progressBarFill;
	[SerializeField]
	private RectTransform progressMarker;
	[SerializeField]
	private ParticleSystem progressMarkerParticles;
	[SerializeField]
	private GameObject progressBarPosition;
	[SerializeField]
	private GameObject goalMarkerPrefab;
	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private float progressBarLength;

	[Header("Gameover reward images")]
	[SerializeField]
	private Sprite RewardCoins;
	[SerializeField]
	private Sprite RewardBolts;
	[SerializeField]
	private Sprite RewardTickets;
	[SerializeField]
	private Sprite RewardHotBolts;
	[SerializeField]
	private Sprite RewardHotTickets;


	private float _progressBarMaxValue;
	private int _numberOfSections;
	private bool _progressBarFilled;

	[SerializeField]
	private float markersScale = 1.0f;

	[SerializeField]
	private float markerOffset = 25.0f;

	private List<float> _sectionScores = new List<float>();
	private Dictionary<int, TimeAttackGoalMarkerBehaviour> _goalMarkers = new Dictionary<int, TimeAttackGoalMarkerBehaviour>();


	public void SetParticleEffects(bool value)
	{
		if (progressMarkerParticles == null)
		{
			return;
		}
		if (value)
		{
			progressMarkerParticles.Play();
		}
		else
		{
			progressMarkerParticles.Stop();
		}
	}

	public void SetProgressBarLocation(float value)
	{
		this.progressMarker.gameObject.SetActive(true);
		float location = progressBarLocation(value);
		this.progressMarker.anchoredPosition = new Vector2(location, this.progressMarker.anchoredPosition.y);
		// The fill follows the marker, shifted left by half the bar length and then right by 2.5
		// units. With a length of 400 and the marker at 0, the fill lands at -197.5.
		this.progressBarFill.anchoredPosition = new Vector2((location - (this.progressBarLength / 2)) + 2.5f, this.progressBarFill.anchoredPosition.y);

	}

	public void SetGoalMarkers(RuntimeMission mission)
	{
		// Old markers are destroyed first, so calling this again for a new mission neither stacks
		// markers nor hits duplicate keys.
		if (_goalMarkers.Count > 0)
		{
			ClearMarkers();
		}

		// Sections must be computed before markers are added, because each marker's position comes
		// from progressBarLocation.
		CalculateProgressBarSections(mission);
		AddMarkers(mission);
	}

	private void CalculateProgressBarSections(RuntimeMission mission)
	{
		// Each section is the score gap from the previous goal, so rewards are expected in
		// ascending required-score order. An empty reward list makes Last throw.
		_sectionScores.Clear();
		_numberOfSections = mission.timeAttackReward.Count();
		_progressBarMaxValue = mission.timeAttackReward.Last().requiredScore;
		float prevScore = 0f;
		foreach (TimeAttackReward reward in mission.timeAttackReward)
		{
			_sectionScores.Add(reward.requiredScore - prevScore);
			prevScore = reward.requiredScore;
		}
	}

	private void AddMarkers(RuntimeMission mission)
	{
		foreach (TimeAttackReward reward in mission.timeAttackReward)
		{

			bool claimed = PlayerDataManager.Instance.TimeAttackRewardStepReachedBefore(reward.requiredScore, timeAttackEvent);
			CreateGoalMarker(reward, claimed);
		}
	}

	private void ClearMarkers()
	{
		foreach (KeyValuePair<int, TimeAttackGoalMarkerBehaviour> marker in _goalMarkers)
		{
			Object.Destroy(marker.Value.gameObject);
		}

		_goalMarkers.Clear();
	}

	/// <summary>
	/// Marks every uncollected marker whose required score is at or below the score. Markers are
	/// never set back to uncollected here.
	/// </summary>
	public void CheckClaimedRewards(int score)
	{
		foreach (KeyValuePair<int, TimeAttackGoalMarkerBehaviour> marker in _goalMarkers)
		{
			if (score >= marker.Key && !marker.Value.IsCollected)
			{
				marker.Value.SetCollected(true);
			}

		}
	}

	private void CreateGoalMarker(TimeAttackReward reward, bool claimed = false)
	{
		// The y position takes the world y of the bar anchor and shifts it down by markerOffset.
		GameObject marker = GameObject.Instantiate(goalMarkerPrefab, panel.transform) as GameObject;
		marker.GetComponent<RectTransform>().anchoredPosition = new Vector2(progressBarLocation(reward.requiredScore), progressBarPosition.transform.position.y - markerOffset);

		TimeAttackGoalMarkerBehaviour markerB = marker.GetComponent<TimeAttackGoalMarkerBehaviour>();

		switch (reward.rewardType)
		{
		case Utils.TimeAttackRewardType.Coins:
			markerB.SetRewardImage(RewardCoins);
			markerB.UpdateTooltip(reward.value + " " + LocalizationManager.Instance.GetString("coins"), reward.requiredScore);
			break;
		case Utils.TimeAttackRewardType.Bolts:
			markerB.SetRewardImage(RewardBolts);
			markerB.UpdateTooltip(reward.value + " " + LocalizationManager.Instance.GetString("bolts"), reward.requiredScore);
			break;
		case Utils.TimeAttackRewardType.Tickets:
			markerB.SetRewardImage(RewardTickets);
			markerB.UpdateTooltip(LocalizationManager.Instance.GetFormattedString("tickets", reward.value.ToString()), reward.requiredScore);
			break;
		case Utils.TimeAttackRewardType.Car:
			markerB.SetRewardImage(ResourceManagerMono.Instance.GetCarContentInfo(reward.value).Thumb, 2f);
			markerB.UpdateTooltip(LocalizationManager.Instance.GetString(ResourceManagerMono.Instance.GetCarContentInfo(reward.value).LocalizationKey), reward.requiredScore);
			markerB.SetBGSize(1.6f);
			if (TimeAttackMenu.TimeAttackType == Utils.TimeAttackEvent.Special)
			{
				markerB.SetJuicyEffects((GameObject)Resources.Load("Level Items/HWFireballsEffect"));
			}
			break;
		case Utils.TimeAttackRewardType.Helmet:
			markerB.SetRewardImage(ResourceManagerMono.Instance.GetHelmetContentInfo(reward.value).Thumb, 3f);
			markerB.UpdateTooltip(LocalizationManager.Instance.GetString(ResourceManagerMono.Instance.GetHelmetContentInfo(reward.value).LocalizationKey), reward.requiredScore);
			break;
		case Utils.TimeAttackRewardType.Arena:
			markerB.SetRewardImage(ResourceManagerMono.Instance.GetArenaContentInfo(reward.value).Thumb);
			markerB.UpdateTooltip(LocalizationManager.Instance.GetString(ResourceManagerMono.Instance.GetArenaContentInfo(reward.value).LocalizationKey), reward.requiredScore);
			markerB.SetBGSize(1.6f);
			break;
		case Utils.TimeAttackRewardType.HotBolts:
			markerB.SetRewardImage(RewardHotBolts);
			markerB.UpdateTooltip(reward.value + " " + LocalizationManager.Instance.GetString("hot_bolts"), reward.requiredScore);
			break;
		case Utils.TimeAttackRewardType.HotTickets:
			markerB.SetRewardImage(RewardHotTickets);
			markerB.UpdateTooltip(LocalizationManager.Instance.GetFormattedString("hot_tickets", reward.value.ToString()), reward.requiredScore);
			break;
		default:
			break;
		}

		// Scaling happens after the reward image and tooltip are set, and it multiplies whatever
		// scale the prefab had.
		marker.transform.localScale *= markersScale;

		markerB.SetCollected(claimed);

		// Dictionary.Add throws if two rewards share a required score.
		_goalMarkers.Add(reward.requiredScore, markerB);
	}

	/// <summary>
	/// Maps a score to a centred bar x position by walking the sections, each worth an equal share
	/// of the bar whatever its score span. For goals 100, 300 and 600, the sections are 100, 200
	/// and 300. A score of 200 passes the first section (one third) and fills half of the second
	/// (one sixth), giving 0.5, so a bar of length 400 returns 0.
	/// </summary>
	public float progressBarLocation(float score)
	{
		float sectionPercentage = 0.0f;
		float currentSectionWeight = 1.0f / (float)_numberOfSections;

		foreach (float section in _sectionScores)
		{
			if (score > section)
			{
				score = score - section;
				sectionPercentage += currentSectionWeight;
			}
			else
			{
				sectionPercentage += (score / section) * currentSectionWeight;
				break;
			}
		}

		// Scores past the last goal fill every section and clamp to the right end, while a score
		// of 0 gives the left end at minus half the length.
		float val = Mathf.Clamp(progressBarLength * sectionPercentage, 0, progressBarLength);

		return val - (progressBarLength / 2);
	}
}
