/*
 * Steers a computer car: it drives toward the nearest living car of another player, so that the
 * two meet head on. The input sign follows HumanController: positive drives left, negative right.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class AIController : ICarController
{
	protected readonly CarBehavior _car;
	protected readonly List<CarBehavior> _cars;

	public AIController(GameObject car, List<CarBehavior> cars, LevelTheme levelType)
	{
		_car = car.GetComponent<CarBehavior>();
		_cars = cars;
	}

	public float GetControl()
	{
		Transform target = GetTarget();
		if (target == null || _car.Body == null) {
			return 0f;
		}
		return target.position.x < _car.Body.position.x ? 1f : -1f;
	}

	protected virtual Transform GetTarget()
	{
		Transform nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (CarBehavior other in _cars) {
			if (other == null || other == _car || !other.alive || other.GetPlayer() == _car.GetPlayer() || other.Helmet == null) {
				continue;
			}
			float distance = Vector2.Distance(other.Helmet.position, _car.Body.position);
			if (distance < nearestDistance) {
				nearestDistance = distance;
				nearest = other.Helmet.transform;
			}
		}
		return nearest;
	}

	public void Destroy()
	{
	}
}
