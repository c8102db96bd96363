/*
 * A sudden death element of an arena (rising water, lava …) that the Arena invokes, retracts and
 * stops, and that tells which spawn positions it leaves free.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISuddenDeath
{
	void Invoke();
	void Retract(bool fastRetract);
	void Stop();
	List<Vector3> GetFreeSpawnPositions(List<Vector3> positions);
	Utils.SuddenDeathType GetSuddenDeathType();
}
