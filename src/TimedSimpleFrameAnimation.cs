/*
 * Loops a SpriteRenderer through frames that each carry their own display time, and lets
 * subclasses swap every frame between its blue and red version by sprite name.
 */
using UnityEngine;


[System.Serializable]
public struct TimedFrame
{
    public Sprite frame;
    /// <summary>
    /// How long this frame stays before the next one appears.
    /// </summary>
    public float time;

    public TimedFrame(Sprite sprite, float time)
    {
        this.frame = sprite;
        this.time = time;
    }

    
}

public class TimedSimpleFrameAnimation : MonoBehaviour
{
    /// <summary>
    /// Index whose time is being waited out; after the first switch it is also the frame on screen.
    /// </summary>
    protected int _nextFrame = 0;
    protected float _timer = 0;

    [SerializeField] private TimedFrame[] _frames;
    public TimedFrame[] Frames
    {
        get { return _frames; }
    }

    protected SpriteRenderer _spriteRenderer;

    protected virtual void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected virtual void Update()
    {
        _timer += Time.deltaTime;
        // Needs at least one frame. Leftover time carries over, so with 0.1 s frames a 0.15 s tick
        // switches and keeps 0.05 s; only one frame advances per Update.
        if (_timer >= _frames[_nextFrame].time)
        {
            _timer -= _frames[_nextFrame].time;
            _nextFrame++;
            if (_nextFrame >= _frames.Length)
            {
                _nextFrame = 0;
            }

            _spriteRenderer.sprite = _frames[_nextFrame].frame;
        }
    }

    protected Sprite ChangeSpriteColor(string spriteName)
    {
        string colouredSpriteName = string.Empty;
        // The first match among blue, Blue, red and Red wins, and every occurrence of it is
        // swapped, so "carBlue" becomes "carRed".
        if (spriteName.Contains("blue"))
        {
            colouredSpriteName = spriteName.Replace("blue", "red");
        }
        else if (spriteName.Contains("Blue"))
        {
            colouredSpriteName = spriteName.Replace("Blue", "Red");
        }
        else if (spriteName.Contains("red"))
        {
            colouredSpriteName = spriteName.Replace("red", "blue");
        }
        else if (spriteName.Contains("Red"))
        {
            colouredSpriteName = spriteName.Replace("Red", "Blue");
        }
        return AssetManager.Instance.GetSprite(colouredSpriteName);
    }

    protected void ChangeFrameColors()
    {
        for (var i = 0; i < _frames.Length; i++)
        {
            _frames[i].frame = ChangeSpriteColor(_frames[i].frame.name);

        }
    }

}
