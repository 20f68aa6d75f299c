using UnityEngine;

/// <summary>
/// A decoration a page runs and stops: shown while it runs.
/// </summary>
public class Effect : MonoBehaviour
{
	public void Run()
	{
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	public bool IsRun()
	{
		return gameObject.activeSelf;
	}
}
