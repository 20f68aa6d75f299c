using UnityEngine;

/// <summary>
/// A decoration a page runs and stops: shown while it runs.
/// </summary>
public class Effect : MonoBehaviour
{
	bool m_bRun;

	public void Run()
	{
		m_bRun = true;
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		m_bRun = false;
		gameObject.SetActive(false);
	}

	public bool IsRun()
	{
		return m_bRun;
	}
}
