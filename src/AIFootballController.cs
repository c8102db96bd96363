/*
 * Steers a computer car in football: it drives toward the ball, or toward the nearest opponent
 * while the ball is out of play.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class AIFootballController : AIController
{
	private readonly ScoreCounter _scoreCounter;

	public AIFootballController(GameObject car, List<CarBehavior> cars, LevelTheme levelType) : base(car, cars, levelType)
	{
		_scoreCounter = Object.FindObjectOfType<ScoreCounter>();
	}

	protected override Transform GetTarget()
	{
		if (_scoreCounter != null && _scoreCounter.ball != null && _scoreCounter.ball.activeInHierarchy) {
			return _scoreCounter.ball.transform;
		}
		return base.GetTarget();
	}
}
