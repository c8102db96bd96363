/*
 * Tutorial step: craft a vehicle in the inventory. Phases: 2 choosing an item, 3 its dialog open
 * (closing it goes back to choosing), 4 crafted; closing the dialog then completes the step.
 * Phases 0 and 1, reaching the inventory, are not reported, so the step starts at 2.
 */
public class CraftVehicle : TutorialSteps.Step
{
	public CraftVehicle() : base(TutorialSteps.Steps.CraftVehicle)
	{
	}

	protected override int PhaseCount
	{
		get { return 5; }
	}

	protected override int FirstPhase
	{
		get { return 2; }
	}
}
