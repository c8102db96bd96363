/*
 * Shows at most one preview car. SetCar destroys the first CarBehavior found among the children,
 * spawns the new car's prefab under this object, initializes it and moves it to the spawn point.
 */
using UnityEngine;

public class CarPreview : MonoBehaviour
{
	[SerializeField]
	private Transform _spawn;

	public void SetCar(CarContentInfoScriptable carInfo)
	{
		Clear();

		GameObject carInstance = Object.Instantiate(carInfo.Prefab, transform);
		carInstance.GetComponent<CarBehavior>().InitCar(1, 1, true, null);
		carInstance.transform.position = _spawn.position;
	}

	public void Clear()
	{
		CarBehavior _currentCar = GetComponentInChildren<CarBehavior>();
		if (_currentCar != null)
		{
			Destroy(_currentCar.gameObject);
		}
	}
}
