/*
 * Cycles a SpriteRenderer through animationFrames, one frame every timeBetweenFrames seconds, and
 * can swap frames to the other team colour by sprite name through AssetManager.
 */
using UnityEngine;

public class SimpleFrameAnimation : MonoBehaviour
{
	public Sprite[] animationFrames;
	public float timeBetweenFrames;
	protected int _nextFrame;
	protected float timer;
	protected SpriteRenderer _spriteRenderer;

	protected virtual void Start()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	protected void ChangeFrameColors(bool toRed)
	{
		// Renames each frame, so with toRed both car_blue_1 and Car_Blue_1 turn red, then loads
		// that sprite, and names without the colour load unchanged.
		Sprite[] colorFrames = new Sprite[animationFrames.Length];

		string convertFrom = toRed ? "blue" : "red";
		string convertTo = toRed ? "red" : "blue";
		string convertFromUp = toRed ? "Blue" : "Red";
		string convertToUp = toRed ? "Red" : "Blue";
		for ( int i = 0; i < animationFrames.Length; ++i )
		{
			string name = animationFrames[i].name;
			name = name.Replace(convertFrom, convertTo);
			name = name.Replace(convertFromUp, convertToUp);

			colorFrames[i] = SingletonBase<AssetManager>.Instance.GetSprite(name);
		}

		animationFrames = colorFrames;
	}

	protected void ChangeStartingFrame()
	{
		// A name containing red becomes blue, otherwise blue becomes red, and the capitalised
		// words are checked separately against the original name.
		string currentFrameName = _spriteRenderer.sprite.name;
		string newFrameName = string.Empty;
		if ( _spriteRenderer.sprite.name.Contains("red") )
		{
			newFrameName = currentFrameName.Replace("red", "blue");
		}
		else
		{
			newFrameName = currentFrameName.Replace("blue", "red");
		}

		if ( _spriteRenderer.sprite.name.Contains("Red") )
		{
			newFrameName = newFrameName.Replace("Red", "Blue");
		}
		else
		{
			newFrameName = newFrameName.Replace("Blue", "Red");
		}
		_spriteRenderer.sprite = SingletonBase<AssetManager>.Instance.GetSprite(newFrameName);
	}

	protected virtual void Update()
	{
		timer += Time.deltaTime;
		// Needs at least one frame. The timer resets to 0, so leftover time is dropped, and three
		// frames play 0, 1, 2, 0.
		if ( timer >= timeBetweenFrames )
		{
			_spriteRenderer.sprite = animationFrames[_nextFrame];
			_nextFrame++;
			if ( _nextFrame >= animationFrames.Length )
			{
				_nextFrame = 0;
			}

			timer = 0f;
		}
	}
}
