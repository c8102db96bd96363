/*
 * Runs ThreadFunction on a worker thread. WaitFor is a coroutine that ends once the job is done,
 * after OnFinished has run on the main thread.
 */
using System.Collections;
using System.Threading;

public abstract class ThreadedJob
{
	private readonly object _lock = new object();
	private bool _isDone;
	private Thread _thread;

	private bool IsDone
	{
		get { lock (_lock) { return _isDone; } }
		set { lock (_lock) { _isDone = value; } }
	}

	public void Start()
	{
		_thread = new Thread(Run);
		_thread.IsBackground = true;
		_thread.Start();
	}

	protected abstract void ThreadFunction();

	protected virtual void OnFinished()
	{
	}

	public IEnumerator WaitFor()
	{
		while (!IsDone)
		{
			yield return null;
		}
		OnFinished();
	}

	private void Run()
	{
		try
		{
			ThreadFunction();
		}
		finally
		{
			IsDone = true;
		}
	}
}
