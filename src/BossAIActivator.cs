/*
 * A component with no behaviour; its constructor and Unity callbacks are empty.
 */
using UnityEngine;
public class BossAIActivator : MonoBehaviour
{
	public BossAIActivator()
	{
	}

	void Start()
	{
	}
	void Update()
	{
	}
}
