/*
 * Last tutorial step: open the daily challenge (phase 1); playing it or closing its popup
 * completes the step and the tutorial.
 */
public class TutorialStepDailyChallenge : TutorialSteps.Step
{
	public TutorialStepDailyChallenge() : base(TutorialSteps.Steps.DailyChallenge)
	{
	}

	protected override int PhaseCount
	{
		get { return 2; }
	}
}
