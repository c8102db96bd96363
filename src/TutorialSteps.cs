/*
 * The menu part of the tutorial, after the tutorial scene has stored FirstMenuLoad as its step.
 * The current step and its phase live in PlayerPrefs ("tutorialStep", "tutorialPhase"), so
 * CurrentStep is built from them on each call, and is null once the tutorial is completed or
 * while it is still in the tutorial scene. Each step counts the phases its screens report;
 * NextPhase past the last phase completes the step, which logs it, moves to the next step at
 * phase 0, and after the last step marks the tutorial completed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialSteps
{
	public enum Steps
	{
		TutorialScene = 0,
		FirstMenuLoad = 3,
		PlayPrizeMachineOne,
		PlayClassicMatch,
		CraftVehicle,
		PlayPrizeMachineTwo,
		DailyChallenge
	}

	public class Step
	{
		public readonly Steps type;

		public Step(Steps type)
		{
			this.type = type;
		}

		protected virtual int PhaseCount
		{
			get { return 1; }
		}

		/// <summary>
		/// Phases before this one are not reported by any screen, so the step counts from here.
		/// </summary>
		protected virtual int FirstPhase
		{
			get { return 0; }
		}

		public int GetPhase()
		{
			return Mathf.Max(PlayerPrefs.GetInt("tutorialPhase", 0), FirstPhase);
		}

		public void NextPhase()
		{
			if (GetPhase() + 1 >= PhaseCount)
			{
				Complete();
			}
			else
			{
				SetPhase(GetPhase() + 1);
			}
		}

		public void PreviousPhase()
		{
			SetPhase(Mathf.Max(GetPhase() - 1, 0));
		}

		public void Complete()
		{
			AnalyticsController.GenericAnalyticsEvent("TutorialStepCompleted", new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("stepName", type.ToString())
			});
			PlayerPrefs.SetInt("tutorialStep", (int)type + 1);
			if (type >= Steps.DailyChallenge)
			{
				PlayerPrefs.SetInt("tutorialCompleted", 1);
			}
			SetPhase(0);
		}

		static void SetPhase(int phase)
		{
			PlayerPrefs.SetInt("tutorialPhase", phase);
			PlayerPrefs.Save();
		}
	}

	public static Step CurrentStep
	{
		get
		{
			if (PlayerDataManager.Instance.IsTutorialCompleted())
			{
				return null;
			}
			Steps step = PlayerDataManager.Instance.GetCurrentTutorialStep();
			switch (step)
			{
				case Steps.TutorialScene:
					return null;
				case Steps.PlayClassicMatch:
					return new PlayClassicMatch();
				case Steps.CraftVehicle:
					return new CraftVehicle();
				case Steps.DailyChallenge:
					return new TutorialStepDailyChallenge();
				default:
					return new Step(step);
			}
		}
	}
}
