/*
 * Settings page opened over a lesson page, whose name (Low, Low2, Low3, Middle, High, Middle2 or
 * High2) decides which option blocks are shown, where they sit and which saved values they load.
 * Start copies values from the User's m_nConfig, m_nEffect and flag fields into the m_n* indices
 * and m_bCheck, arranges the blocks, then switches on the matching toggles and places the alphabet
 * focus. Each handler writes the new choice back into the same User slot it was read from, tells
 * the previous page through its PageLow, PageMiddle or PageHigh method, and calls SaveUser.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PageCustom : PageAbstract
{
	/// <summary>
	/// Two choices: index 1 means the User's m_bNormalHome is false, index 0 means true.
	/// </summary>
	public Toggle[] m_TypeToggle	= new Toggle[2];
	/// <summary>
	/// Index 0 stands for User.m_bWordSet true and index 1 for false, the reverse of how the
	/// boolean reads.
	/// </summary>
	public Toggle[] m_WordSetToggle	= new Toggle[2];

	public Toggle[]		m_GageToggle	= new Toggle[3];
	public Toggle[]		m_FrameToggle	= new Toggle[3];
	public Toggle[]		m_EffectToggle	= new Toggle[4];
	/// <summary>
	/// Checkboxes indexed by YAKU, RUBY and INPUT; m_bCheck holds their loaded states in the same
	/// order.
	/// </summary>
	public Toggle[]		m_Check			= new Toggle[3];
	/// <summary>
	/// m_nAlphabet and the number passed to OnAlphabetClick index this array, so they must stay
	/// within 0 to 6.
	/// </summary>
	public Image[]		m_AlphabetBox	= new Image[7];
	public GameObject	m_Fillter;
	public Image		m_Focus;
	public Image		m_Cat;
	public Text			m_EffectText;

	/// <summary>
	/// RefreshWordSet dims both groups and blocks their input when word set 0 is chosen;
	/// OnAlphabetClick checks group 1 before accepting a click.
	/// </summary>
	public CanvasGroup[]	m_BlockGroup = new CanvasGroup[2];
	public GameObject[]		m_Block = new GameObject[11];
	public RectTransform[]	m_rtBlock = new RectTransform[11];

	private	bool[]	m_bCheck = new bool[3];

	/// <summary>
	/// Indices into m_Block and m_rtBlock, 0 to 10, matching their eleven entries.
	/// </summary>
	private	const int	BASIC	= 0;
	private const int	LOW		= 1;
	private const int	JP		= 2;
	private	const int	GAGE	= 3;
	private const int	TYPE	= 4;
	private	const int	EFFECT	= 5;
	private	const int	WORD_SET= 6;
	private	const int	WAYAKU	= 7;
	private	const int	MENU	= 8;
	private	const int	TITLE	= 9;
	private const int	CLOSE	= 10;

	private	const int	YAKU	= 0;
	private const int	RUBY	= 1;
	private const int	INPUT	= 2;

	private	int	m_nGage		= 0;
	private	int	m_nFrame	= 0;
	private	int	m_nEffect	= 0;
	private	int	m_nType		= 0;
	private	int	m_nWordSet	= 0;
	private	int	m_nAlphabet	= 0;

	/// <summary>
	/// Time.time when Start ran, used by OnHideComplete to measure how long this page stayed open.
	/// </summary>
	private float	m_fCustomTime;

	protected override void Start()
	{
		m_nGage		= 0;
		m_nFrame	= 0;
		m_nEffect	= 0;
		m_nType		= 0;
		m_nAlphabet	= 0;
		for(int i=0; i<3; i++)
		{
			m_bCheck[i] = false;
		}

		m_fCustomTime = Time.time;

		User		user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);

		// Both Low pages get the larger 740 by 660 menu and a placed LOW block; every other page
		// gets 600 by 460 and leaves LOW where the scene put it.
		if(page.m_strName == "Low" || page.m_strName == "Low2")
		{
			C.SetSizeDelta(m_rtBlock[MENU], 740, 660);
			C.SetLocalPosition(m_rtBlock[BASIC], -290, -100);
			C.SetLocalPosition(m_rtBlock[LOW], 34, -15);

			C.SetLocalPosition(m_rtBlock[TITLE], -193, 275);
			C.SetLocalPosition(m_rtBlock[CLOSE], 316, 278);
		}
		else
		{
			C.SetSizeDelta(m_rtBlock[MENU], 600, 460);
			C.SetLocalPosition(m_rtBlock[BASIC], -215, 12);

			C.SetLocalPosition(m_rtBlock[TITLE], -120, 176);
			C.SetLocalPosition(m_rtBlock[CLOSE], 246, 176);
		}

		if(page.m_strName == "Low")
		{
			m_nType		= !user.m_bNormalHome ? 1 : 0;
			m_nAlphabet	= user.m_nConfig[0][0];
			m_nGage		= user.m_nConfig[0][1];
			m_nFrame	= user.m_nConfig[0][2];
			m_nEffect	= user.m_nEffect[0];

			m_Block[EFFECT].SetActive(true);
			m_Cat.enabled = true;
		}

		if(page.m_strName == "Low2")
		{
			// Low2 keeps its own alphabet in config row 1 and effect in m_nEffect[1] but shares
			// gage and frame with Low in row 0.
			m_nWordSet	= !user.m_bWordSet ? 1 : 0;
			m_nAlphabet	= user.m_nConfig[1][0];
			m_bCheck[YAKU]	= user.m_bTranslate;
			m_nGage		= user.m_nConfig[0][1];
			m_nFrame	= user.m_nConfig[0][2];
			m_nEffect	= user.m_nEffect[1];

			m_Block[WORD_SET].SetActive(true);
			m_Block[EFFECT].SetActive(true);
			m_Block[TYPE].SetActive(false);
			m_Block[WAYAKU].SetActive(true);
			// Word set 0 hides the cat image and moves the WAYAKU block to (530, 52); set 1 shows
			// the cat and moves it to (570, 276). OnWordSetChanged repeats this same layout.
			if(m_nWordSet == 0)
			{
				m_Cat.enabled = false;

				C.SetLocalPosition(m_rtBlock[WAYAKU], 530, 52);
			}
			else
			{
				m_Cat.enabled = true;

				C.SetLocalPosition(m_rtBlock[WAYAKU], 570, 276);
			}

			RefreshWordSet();
		}

		if(page.m_strName == "Low3")
		{
			//スキン 低速3用
			m_nGage		= user.m_nConfig[0][1];
			m_nFrame	= user.m_nConfig[0][2];
			m_Block[LOW].SetActive(false);
		}

		if(page.m_strName == "Middle" || page.m_strName == "High")
		{
			// エフェクト 中速/高速用
			if(page.m_strName == "Middle")
			{
				// Middle pages read frame from row 3 and High pages from row 5, the same rows
				// OnFrameChanged writes.
				m_nFrame	= user.m_nConfig[3][2];
			}
			else
			{
				m_nFrame	= user.m_nConfig[5][2];
			}

			m_Block[LOW].SetActive(false);
			m_Block[GAGE].SetActive(false);
			C.SetLocalY(m_rtBlock[BASIC], 110);
		}

		if(page.m_strName == "Middle2" || page.m_strName == "High2")
		{
			// wayaku, ruby, input 中速/高速用
			if(page.m_strName == "Middle2")
			{
				m_nFrame	= user.m_nConfig[3][2];
				// Checkboxes are stored as 1 for on, so any other value loads as off. Row 4
				// belongs to Middle2 and row 6 to High2, with column 0 for input and 1 for ruby.
				m_bCheck[RUBY]	= user.m_nConfig[4][1] == 1 ? true : false;
				m_bCheck[INPUT]	= user.m_nConfig[4][0] == 1 ? true : false;
			}
			else
			{
				m_nFrame	= user.m_nConfig[5][2];
				m_bCheck[RUBY]	= user.m_nConfig[6][1] == 1 ? true : false;
				m_bCheck[INPUT]	= user.m_nConfig[6][0] == 1 ? true : false;
			}

			m_Block[LOW].SetActive(false);
			m_Block[GAGE].SetActive(false);
			m_Block[JP].SetActive(true);
			C.SetLocalY(m_rtBlock[BASIC], 110);
			C.SetLocalPosition(m_rtBlock[JP], 105, -200);
		}

		// Only a toggle whose own GameObject is active and whose index matches the loaded value is
		// switched on; the others keep their scene state.
		for(int i=0; i<2; i++)
		{
			if(m_TypeToggle[i].gameObject.activeSelf && i==m_nType)
			{
				m_TypeToggle[i].isOn = true;
			}
		}

		for(int i=0; i<3; i++)
		{
			if(m_GageToggle[i].gameObject.activeSelf && i==m_nGage)
			{
				m_GageToggle[i].isOn = true;
			}
			if(m_FrameToggle[i].gameObject.activeSelf && i==m_nFrame)
			{
				m_FrameToggle[i].isOn = true;
			}
		}

		for(int i=0; i<4; i++)
		{
			if(m_EffectToggle[i].gameObject.activeSelf && i==m_nEffect)
			{
				m_EffectToggle[i].isOn = true;
			}
		}

		for(int i=0; i<2; i++)
		{
			if(m_WordSetToggle[i].gameObject.activeSelf && i==m_nWordSet)
			{
				m_WordSetToggle[i].isOn = true;
			}
		}

		for(int i=0; i<3; i++)
		{
			// Checkboxes test activeInHierarchy, so one inside a hidden block keeps its scene
			// state even if its own object is active.
			if(m_Check[i].gameObject.activeInHierarchy)
			{
				m_Check[i].isOn = m_bCheck[i];
			}
		}

		SetAlphabet();

		base.Start();
	}

	override public void	OnHideComplete()
	{
		// Only when menu 0 is 2 or 3 does the previous page's type get the seconds spent here:
		// opened at 10.0 and hidden at 14.5 passes 4.5 to ShiftStartTime.
		if(m_Touch.GetMenu(0) == 2 || m_Touch.GetMenu(0) == 3)
		{
			m_Touch.GetPrevPage(this).GetMyType().ShiftStartTime(Time.time - m_fCustomTime);
		}

		base.OnHideComplete();
	}

	public void	OnTypeChanged(int number)
	{
		// Setting isOn inside Start can raise this handler; it does nothing until m_bStart is set,
		// and the same guard opens every toggle handler below.
		if(!m_bStart){
			return;
		}
		// The toggle being switched off also calls in; returning unless it is on lets only the
		// newly chosen toggle write the value.
		if(!m_TypeToggle[number].isOn){
			return;
		}

		m_nType = number;
		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		PageLow	low = (PageLow)page;
		if(page.m_strName == "Low")
		{
			bool	bOld = user.m_bNormalHome;
			// Choice 1 stores false, any other choice true; OnHomeChanged runs only when the
			// stored flag flips, while SaveUser runs on every accepted change.
			user.m_bNormalHome = m_nType != 1 ? true : false;
			if(user.m_bNormalHome != bOld)
			{
				low.OnHomeChanged();
			}
		}
		m_Touch.SaveUser();
	}

	public void	OnAlphabetClick(int number)
	{
		// Clicks on hidden boxes, or while word set 0 has made group 1 non-interactive, are
		// ignored; there is no m_bStart check because this is a click, not a toggle event.
		if(!m_AlphabetBox[number].enabled)
		{
			return;
		}
		if(!m_BlockGroup[1].interactable)
		{
			return;
		}

		RectTransform	rtFocus		= m_Focus.GetComponent<RectTransform>();
		RectTransform	rtAlphabet	= m_AlphabetBox[number].GetComponent<RectTransform>();
		rtFocus.localPosition = rtAlphabet.localPosition;

		m_Touch.PlaySE(SE_IDX.OK);

		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		PageLow	low = (PageLow)page;
		// Low writes row 0 and Low2 row 1, the rows Start read; OnAlphabetChanged is called
		// whatever the page name.
		if(page.m_strName == "Low")
		{
			user.m_nConfig[0][0] = number;
		}
		if(page.m_strName == "Low2")
		{
			user.m_nConfig[1][0] = number;
		}
		low.OnAlphabetChanged();

		m_Touch.SaveUser();
	}

	public void	OnGageChanged(int number)
	{
		if(!m_bStart){
			return;
		}
		if(!m_GageToggle[number].isOn){
			return;
		}

		m_nGage = number;
		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		PageLow	low = (PageLow)page;
		// IndexOf matches Low, Low2 and Low3 alike, so all three share the gage value in config
		// row 0; on other pages the choice is only saved.
		if(page.m_strName.IndexOf("Low") >= 0)
		{
			user.m_nConfig[0][1] = m_nGage;
			low.OnGageChanged(m_nGage);
		}
		m_Touch.SaveUser();
	}

	public void	OnFrameChanged(int number)
	{
		if(!m_bStart){
			return;
		}
		if(!m_FrameToggle[number].isOn){
			return;
		}

		m_nFrame = number;
		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		// Each page name contains at most one of Low, Middle and High, so one branch runs: Low
		// pages write row 0, Middle and Middle2 row 3, High and High2 row 5, column 2 in each
		// case.
		if(page.m_strName.IndexOf("Low") >= 0)
		{
			PageLow	low = (PageLow)page;
			user.m_nConfig[0][2] = m_nFrame;
			low.OnFrameChanged(m_nFrame);
		}
		if(page.m_strName.IndexOf("Middle") >= 0)
		{
			PageMiddle	middle = (PageMiddle)page;
			user.m_nConfig[3][2] = m_nFrame;
			middle.FrameChanged(m_nFrame);
		}
		if(page.m_strName.IndexOf("High") >= 0)
		{
			PageHigh	high = (PageHigh)page;
			user.m_nConfig[5][2] = m_nFrame;
			high.FrameChanged(m_nFrame);
		}

		m_Touch.SaveUser();
	}

	public void	OnEffectChanged(int number)
	{
		if(!m_bStart){
			return;
		}
		if(!m_EffectToggle[number].isOn){
			return;
		}

		m_nEffect = number;
		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		// Low and Low2 keep separate effect slots 0 and 1; OnEffectChanged is sent to the previous
		// page whatever its name.
		if(page.m_strName == "Low")
		{
			user.m_nEffect[0] = m_nEffect;
		}
		if(page.m_strName == "Low2")
		{
			user.m_nEffect[1] = m_nEffect;
		}
		PageLow	low = (PageLow)page;
		low.OnEffectChanged(m_nEffect);

		m_Touch.SaveUser();
	}

	public void	OnWordSetChanged(int number)
	{
		if(!m_bStart){
			return;
		}
		if(!m_WordSetToggle[number].isOn){
			return;
		}

		m_nWordSet = number;
		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		PageLow	low = (PageLow)page;
		if(page.m_strName == "Low2")
		{
			bool	bOld = user.m_bWordSet;
			// Choice 0 stores true and 1 false, matching how Start derived m_nWordSet; the layout
			// moves even when the flag is unchanged, and OnWordSetChanged runs only on a real
			// change.
			user.m_bWordSet = m_nWordSet != 0 ? false : true;
			if(m_nWordSet == 0)
			{
				m_Cat.enabled = false;

				C.SetLocalPosition(m_rtBlock[WAYAKU], 530, 52);
			}
			else
			{
				m_Cat.enabled = true;

				C.SetLocalPosition(m_rtBlock[WAYAKU], 570, 276);
			}

			if(user.m_bWordSet != bOld)
			{
				low.OnWordSetChanged();
			}
		}

		RefreshWordSet();

		m_Touch.SaveUser();
	}

	private	void	RefreshWordSet()
	{
		// Word set 0 greys both block groups to 40 percent alpha, blocks their input and shows the
		// filter object; set 1 restores full alpha and input and hides it.
		if(m_nWordSet == 0)
		{
			for(int i=0; i<2; i++)
			{
				m_BlockGroup[i].interactable = false;
				m_BlockGroup[i].alpha = 0.4f;
			}

			m_Fillter.SetActive(true);
		}
		else
		{
			for(int i=0; i<2; i++)
			{
				m_BlockGroup[i].interactable = true;
				m_BlockGroup[i].alpha = 1f;
			}

			m_Fillter.SetActive(false);
		}
	}

	public void	OnWayakuChanged()
	{
		if(!m_bStart){
			return;
		}

		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		PageLow	low = (PageLow)page;
		if(page.m_strName == "Low2")
		{
			user.m_bTranslate = m_Check[YAKU].isOn;
			low.OnTranslateChanged(m_Check[YAKU].isOn);
		}
		m_Touch.SaveUser();
	}

	public void	OnRubyChanged()
	{
		if(!m_bStart){
			return;
		}

		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		if(page.m_strName == "Middle2")
		{
			PageMiddle	middle = (PageMiddle)page;
			// Stored as 1 or 0 so Start's == 1 test reads it back; Middle2 uses row 4 and High2
			// row 6, column 1, while OnInputChanged uses column 0.
			user.m_nConfig[4][1] = m_Check[RUBY].isOn ? 1 : 0;
			middle.CheckChanged(m_Check[RUBY].isOn);
		}
		if(page.m_strName == "High2")
		{
			PageHigh	high = (PageHigh)page;
			user.m_nConfig[6][1] = m_Check[RUBY].isOn ? 1 : 0;
			high.CheckChanged(m_Check[RUBY].isOn);
		}
		m_Touch.SaveUser();
	}

	public void	OnInputChanged()
	{
		if(!m_bStart){
			return;
		}

		m_Touch.PlaySE(SE_IDX.OK);
		User	user = m_Touch.GetUser();
		PageAbstract	page = m_Touch.GetPrevPage(this);
		if(page.m_strName == "Middle2")
		{
			PageMiddle	middle = (PageMiddle)page;
			user.m_nConfig[4][0] = m_Check[INPUT].isOn ? 1 : 0;
			middle.CheckChanged2(m_Check[INPUT].isOn);
		}
		if(page.m_strName == "High2")
		{
			PageHigh	high = (PageHigh)page;
			user.m_nConfig[6][0] = m_Check[INPUT].isOn ? 1 : 0;
			high.CheckChanged2(m_Check[INPUT].isOn);
		}
		m_Touch.SaveUser();
	}

	private	void	SetAlphabet()
	{
		// Copies localPosition, so the focus lands on the box only when both sit under the same
		// parent.
		RectTransform	rtFocus		= m_Focus.GetComponent<RectTransform>();
		RectTransform	rtAlphabet	= m_AlphabetBox[m_nAlphabet].GetComponent<RectTransform>();
		rtFocus.localPosition = rtAlphabet.localPosition;
	}
}
