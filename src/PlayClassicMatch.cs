/*
 * Tutorial step: win a classic match. Phases: 0 main menu, 1 mode selection, 2 car selection,
 * 3 in the match; winning it completes the step.
 */
public class PlayClassicMatch : TutorialSteps.Step
{
	public PlayClassicMatch() : base(TutorialSteps.Steps.PlayClassicMatch)
	{
	}

	protected override int PhaseCount
	{
		get { return 4; }
	}
}
