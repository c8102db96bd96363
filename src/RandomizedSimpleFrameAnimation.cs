/*
 * Variant of the frame animation that shows a randomly chosen frame each step, so the same frame
 * can repeat.
 */
using UnityEngine;

public class RandomizedSimpleFrameAnimation : SimpleFrameAnimation
{
	protected override void Update()
	{
		timer += Time.deltaTime;
		if ( timer >= timeBetweenFrames )
		{
			_spriteRenderer.sprite = animationFrames[_nextFrame];
			_nextFrame = Random.Range(0, animationFrames.Length);
			timer = 0;
		}
	}
}
