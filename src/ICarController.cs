/*
 * The steering of a car: GetControl gives the input this frame (-1 to 1), Destroy releases it.
 */
public interface ICarController
{
	float GetControl();
	void Destroy();
}
