using UnityEngine;

/// <summary>
/// One piece of music on its own AudioSource, looping, with fades. SoundPlayer calls update()
/// every frame to move them. Made with no resource name it has no clip and plays nothing.
/// </summary>
public class BGMPlayer
{
	const int WAIT = 0;		// not started yet
	const int PLAY = 1;
	const int PAUSE = 2;
	const int STOP = 3;

	AudioSource	m_Source;
	int			m_nState = WAIT;
	bool		m_bStop;			// fading out to stop
	float		m_fVolume = 1f;		// SetVolume
	float		m_fLevel = 1f;		// changeVolume
	float		m_fRate = 1f;		// level now, moving to m_fTarget
	float		m_fTarget = 1f;
	float		m_fSpeed;			// fade per second

	public BGMPlayer()
	{
		m_Source = new GameObject("BGMPlayer").AddComponent<AudioSource>();
		m_Source.loop = true;
	}

	public BGMPlayer(string strFile) : this()
	{
		m_Source.clip = Resources.Load<AudioClip>(strFile);
	}

	// Starts at full level when not started yet, or resumes a pause.
	public void playBGM()
	{
		if (m_nState == WAIT)
		{
			playBGM(0);
		}
		if (m_nState == PAUSE)
		{
			m_Source.Play();
			m_nState = PLAY;
		}
	}

	// Starts, resumes or stops a fade-out, fading in over fFade seconds.
	public void playBGM(float fFade)
	{
		if (m_nState != PLAY)
		{
			if (m_nState != PAUSE)
			{
				m_fRate = 0;
			}
			m_Source.Play();
			m_nState = PLAY;
		}
		m_bStop = false;
		Fade(m_fLevel, fFade);
	}

	public void pauseBGM()
	{
		if (m_nState != PLAY)
		{
			return;
		}
		m_Source.Pause();
		m_nState = PAUSE;
	}

	// Fades out over fFade seconds, then stops; a paused player fades on when resumed.
	public void stopBGM(float fFade)
	{
		if (m_nState == STOP)
		{
			return;
		}
		if (m_nState == WAIT)
		{
			fFade = 0;
		}
		m_bStop = true;
		Fade(0, fFade);
	}

	// Moves the level to fChange (0-1) over fFade seconds; a fade-out goes on.
	public void changeVolume(float fChange, float fFade)
	{
		m_fLevel = fChange;
		if (m_bStop)
		{
			return;
		}
		Fade(fChange, fFade);
	}

	public void SetVolume(float fVolume)
	{
		m_fVolume = fVolume;
		Step(0);
	}

	public void update()
	{
		if (m_nState == PLAY)
		{
			Step(Time.deltaTime);
		}
	}

	public void destory()
	{
		Object.Destroy(m_Source.gameObject);
	}

	void Fade(float fTarget, float fTime)
	{
		m_fTarget = fTarget;
		if (fTime > 0)
		{
			m_fSpeed = System.Math.Abs(fTarget - m_fRate) / fTime;
		}
		else
		{
			m_fRate = fTarget;
		}
		Step(0);
	}

	void Step(float fTime)
	{
		float d = m_fTarget - m_fRate;
		float s = m_fSpeed * fTime;
		m_fRate = (System.Math.Abs(d) <= s) ? m_fTarget : m_fRate + ((d > 0) ? s : -s);
		m_Source.volume = m_fVolume * m_fRate;
		if (m_bStop && m_fRate == m_fTarget)
		{
			m_Source.Stop();
			m_bStop = false;
			m_nState = STOP;
		}
	}
}
