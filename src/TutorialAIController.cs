/*
 * Steers with a random value that is picked every 0.5–3 s and halved toward zero on each call.
 */
using UnityEngine;

public class TutorialAIController : ICarController
{
	int phase = 0;
	float timer = 0;
	float dir = 0;
	public void Destroy()
	{
		
	}

	public float GetControl()
	{
		timer -= Time.deltaTime;
		if(timer <= 0)
		{
			timer = Random.Range(0.5f,3);
			dir = Random.Range(-1f,1f);
		}
		dir = Mathf.Lerp(dir,0,0.5f);
		if(dir < 0.01f && dir > -0.01f)
		{
			dir = 0;
		}
		return dir;
	}
}
