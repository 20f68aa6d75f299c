using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The cat-touch typing game behind PageCatPopup. While playing, one of the page's m_Alpha images
/// (index 0-25 = A-Z) shows the key to type; the page reads and resets InputCat, MissCat and
/// Critical each frame.
/// </summary>
public class CatType
{
	private const float CRITICAL_TIME = 0.5f;	// a hit within this time of the key may be critical
	private const int CRITICAL_RATE = 2;		// one quick hit in this many is critical
	private const int CRITICAL_HIT = 2;			// gauge steps a critical adds to the hit's one
	private const float POP_TIME = 0.5f;

	private PageCatPopup m_Page;
	private Touch m_Touch;

	private int m_nKey = -1;			// m_Alpha shown, -1 for none
	private bool m_bPlay;
	private bool m_bClear;
	private float m_fFocusTime;
	private int m_nPop;

	private bool m_bInputCat;
	private bool m_bMissCat;
	private bool m_bCritical;

	public bool InputCat { get { return m_bInputCat; } set { m_bInputCat = value; } }
	public bool MissCat { get { return m_bMissCat; } set { m_bMissCat = value; } }
	public bool Critical { get { return m_bCritical; } set { m_bCritical = value; } }
	public int CriticalHit { get { return CRITICAL_HIT; } }
	public float FocusTime { get { return m_fFocusTime; } }

	public void SetCat(PageCatPopup page, Touch touch)
	{
		m_Page = page;
		m_Touch = touch;
	}

	// Every cat plays the same game
	public void SetCatID(int nCatID)
	{
	}

	public void Reset()
	{
		m_bPlay = false;
		m_bClear = false;
		m_bInputCat = false;
		m_bMissCat = false;
		m_bCritical = false;
		for (int cnt = 0; cnt < m_Page.m_Alpha.Length; cnt++)
		{
			m_Page.m_Alpha[cnt].gameObject.SetActive(false);
		}
		for (int cnt = 0; cnt < m_Page.m_Plus.Length; cnt++)
		{
			C.SetAlpha(m_Page.m_Plus[cnt], 0.0f);
		}
		for (int cnt = 0; cnt < m_Page.m_Critical.Length; cnt++)
		{
			C.SetAlpha(m_Page.m_Critical[cnt], 0.0f);
		}
		ShowKey(-1);
	}

	// After ClearStop nothing starts again until Reset
	public void Play()
	{
		if (m_bClear == true)
		{
			return;
		}
		m_bPlay = true;
		NextKey();
	}

	public void Stop()
	{
		m_bPlay = false;
		ShowKey(-1);
	}

	public void ClearStop()
	{
		m_bClear = true;
		Stop();
	}

	public void Update()
	{
		if (m_bPlay == false || Input.inputString.Length == 0)
		{
			return;
		}
		// Only the first character typed this frame is judged.
		char c = Input.inputString[0];
		if (C.IsPrint(c) == false)
		{
			return;
		}
		if (char.ToUpper(c) != (char)('A' + m_nKey))
		{
			// ミス
			m_bMissCat = true;
			m_Touch.PlaySE(2);
			return;
		}

		// タッチ
		m_bInputCat = true;
		User user = m_Touch.GetUser();
		user.m_nCatTouch++;
		m_Page.m_TouchText.text = user.m_nCatTouch.ToString();
		Pop(m_Page.m_Plus);
		if ((Time.time - m_fFocusTime < CRITICAL_TIME) && (Random.Range(0, CRITICAL_RATE) == 0))
		{
			m_bCritical = true;
			Pop(m_Page.m_Critical);
		}
		m_Touch.PlaySE(m_bCritical ? 9 : 1);
		m_nPop++;
		NextKey();
	}

	// Finger and foot of the key shown, read while one is shown (FocusTime not 0)
	public int GetFinger()
	{
		return Keyboard.GetKey((char)('A' + m_nKey)).finger;
	}

	public int GetFoot()
	{
		return Keyboard.GetKey((char)('A' + m_nKey)).foot;
	}

	// A different letter from the last one
	private void NextKey()
	{
		int nKey;
		do
		{
			nKey = Random.Range(0, m_Page.m_Alpha.Length);
		} while (nKey == m_nKey);
		ShowKey(nKey);
	}

	// Shows key nKey (-1 none) and clears the hand hint of the last one
	private void ShowKey(int nKey)
	{
		if (m_nKey >= 0)
		{
			m_Page.m_Alpha[m_nKey].gameObject.SetActive(false);
		}
		m_nKey = nKey;
		m_fFocusTime = 0.0f;
		if (m_nKey >= 0)
		{
			m_Page.m_Alpha[m_nKey].gameObject.SetActive(true);
			m_fFocusTime = Time.time;
		}

		HandNode hand = m_Page.m_HandNode;
		for (int cnt = 0; cnt < 2; cnt++)
		{
			hand.arrow[cnt].enabled = false;
			hand.focus[cnt].enabled = false;
		}
		for (int cnt = 0; cnt < hand.finger.Length; cnt++)
		{
			C.SetColor(hand.finger[cnt], Color.white);
		}
	}

	// "+" or critical mark on the letter, fading out; the images take turns
	private void Pop(Image[] img)
	{
		Image image = img[m_nPop % img.Length];
		image.transform.position = m_Page.m_Alpha[m_nKey].transform.position;
		C.SetAlpha(image, 1.0f);
		image.DOFade(0.0f, POP_TIME);
	}
}
