/*
 * Base of the game's scene managers. Awake registers the first copy as the instance and keeps
 * its (root) object alive across scene loads; a copy that a later scene brings destroys itself
 * before its OnAwake runs. Registration happens before OnAwake, so overrides that skip
 * base.OnAwake() are still registered. Instance looks the object up when Awake has not run yet
 * and answers null when there is none: managers are placed in scenes, never created here.
 */
using UnityEngine;

public abstract class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	protected void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this as T;
		DontDestroyOnLoad(gameObject);
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
