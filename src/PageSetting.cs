/*
 * Settings screen for the rome mode, BGM track, theme preview and background choice. Start mirrors
 * user flags into toggle indices and lists backgrounds ten per page. It also locks BGM tracks and
 * background pages above the reward levels in user.m_nRewardLV. BGM and background picks are
 * written to the user at once. The rome and animation choices are written back only in
 * OnHideComplete, together with Global.rome and a save.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageSetting : PageAbstract
{
	public Toggle[] m_RomeToggle = new Toggle[2];
	public Toggle[] m_BgmToggle = new Toggle[4];
	public Text[] m_BgmText = new Text[4];
	public GameObject[] m_gTheme;
	public Image[] m_ThemeAlphabet;
	public RectTransform m_rtTheme;
	public Image[] m_BkgndImage = new Image[10];
	public Image m_Focus;
	public Text m_PageText;
	private int m_nPage;
	private int m_nRome;
	private int m_nAnime;
	
	protected override void Start()
	{
		User user = m_Touch.GetUser();
		// Index 0 stands for true and 1 for false, matching the order of the toggles.
		m_nRome = 1;
		if( user.m_bRomeMode ){ m_nRome = 0; }
		m_nAnime = 1;
		if( user.m_bAnimation ){ m_nAnime = 0; }

		for( int i = 0; i < 2; i++ ){
			if( i == m_nRome ){
				m_RomeToggle[i].isOn = true;
			}
		}

		RefreshTheme(user);

		Color textColor, lockedTextColor;
		Color lockedColor;
		UnityEngine.UI.ColorBlock colorBlock;
		textColor = new Color(0.196078f, 0.196078f, 0.196078f);
		lockedTextColor = new Color(0.196078f, 0.196078f, 0.196078f, 0.4f);
		lockedColor = new Color(1, 1 ,1, FADE_TIME);
		for( int i = 0; i < 4; i++ ){
			if( i == user.m_nBgm ){
				m_BgmToggle[i].isOn = true;
			}
			// Tracks up to the reward level are unlocked; level 1 enables tracks 0 and 1 and dims
			// tracks 2 and 3.
			if( i <= user.m_nRewardLV[Achieve.BGM] ){
				m_BgmToggle[i].interactable = true;
				colorBlock = m_BgmToggle[i].colors;
				colorBlock.normalColor = Color.white;
				m_BgmToggle[i].colors = colorBlock;
				m_BgmText[i].color = textColor;
			} else{
				m_BgmToggle[i].interactable = false;
				colorBlock = m_BgmToggle[i].colors;
				colorBlock.normalColor = lockedColor;
				m_BgmToggle[i].colors = colorBlock;
				m_BgmText[i].color = lockedTextColor;
			}
		}

		// Pages are counted from BkgndNum at ten per page, so 25 backgrounds give (25-1)/10 = 2,
		// shown as "1/3".
		int nMaxPage = (m_Touch.BkgndNum-1)/10;
		m_PageText.text = (m_nPage+1).ToString() + "/" + (nMaxPage+1).ToString();
		SetBkgndList();
		m_Touch.FirstTheme = false;

		base.Start();
	}

	protected override void Refresh()
	{
		User user = m_Touch.GetUser();
		RefreshTheme(user);
	}

	private void RefreshTheme(User user)
	{
		int nRomeID;
		Sprite sp;
		for( int i = 0; i < 3; i++ ){
			m_gTheme[i].SetActive(false);
		}
		// Only the chosen one of the three theme objects stays active.
		m_gTheme[user.m_nTheme].SetActive(true);
		// The three alphabet slots follow the first config value: 0 gives thumbnails 0, 1, 4; 2
		// gives 2, 4, 0; 5 gives 5, 1, 0.
		nRomeID = user.m_nConfig[0][0];
		sp = m_Touch.GetThumbnail(nRomeID);
		m_ThemeAlphabet[0].sprite = sp;
		sp = m_Touch.GetThumbnail(1);
		if( nRomeID >= 1 && nRomeID <= 3 ){
			sp = m_Touch.GetThumbnail(4);
		}
		m_ThemeAlphabet[1].sprite = sp;
		sp = m_Touch.GetThumbnail(4);
		if( nRomeID >= 1 ){
			sp = m_Touch.GetThumbnail(0);
		}
		m_ThemeAlphabet[2].sprite = sp;

		if( user.m_nTheme == 0 ){ C.SetLocalX(m_rtTheme, 0); }
		if( user.m_nTheme == 1 ){ C.SetLocalX(m_rtTheme, -20); }
		if( user.m_nTheme == 2 ){ C.SetLocalX(m_rtTheme, 28); }
	}

	public void OnRomeToggle(int number)
	{
		// Ignores the call made when a toggle switches off. The sound plays only when m_bStart is
		// true, and Start sets isOn before it calls base.Start.
		if( !m_RomeToggle[number].isOn ){ return; }
		m_nRome = number;
		if( m_bStart ){ m_Touch.PlaySE(SE_IDX.OK); }
	}

	public void OnBgmToggle(int number)
	{
		if( !m_BgmToggle[number].isOn ){ return; }
		User user = m_Touch.GetUser();
		user.m_nBgm = number;
		if( m_bStart ){
			m_Touch.PlaySE(SE_IDX.OK);
			m_Touch.PlayBgm(0);
		}
	}

	public void OnClick(int number)
	{
		if( !m_BkgndImage[number].enabled ){ return; }
		User user = m_Touch.GetUser();
		// Disabled slots past the last background, and pages above the reward level, are ignored.
		// Page 1, slot 3 selects background 13.
		if( m_nPage > user.m_nRewardLV[Achieve.BKGND] ){ return; }
		user.m_nBkgnd = m_nPage*10+number;     
		m_Focus.enabled = true;
		m_Touch.SetBkgnd(user.m_nBkgnd);
		RectTransform rt1, rt2;
		rt1 = m_Focus.GetComponent<RectTransform>();
		rt2 = m_BkgndImage[number].GetComponent<RectTransform>();
		rt1.localPosition = rt2.localPosition;
		m_Touch.PlaySE(SE_IDX.OK);
	}

	public void OnChangePage()
	{
		// Pages cycle 0, 1, 2 and then back to 0.
		int nMaxPage = 2;
		m_nPage++;
		if( m_nPage > nMaxPage ){ m_nPage = 0; }
		m_PageText.text = (m_nPage+1).ToString() + "/" + (nMaxPage+1).ToString();
		SetBkgndList();
		m_Touch.PlaySE(SE_IDX.OK);
	}

	public override void OnHideComplete()
	{
		User user = m_Touch.GetUser();
		user.m_bRomeMode = (m_nRome == 0) ? true : false;
		user.m_bAnimation = (m_nAnime == 0) ? true : false;
		Global.rome = user.m_bRomeMode;
		m_Touch.SaveUser();
		base.OnHideComplete();
	}

	private void SetBkgndList()
	{
		int nBgNum;
		Color color;
		User user = m_Touch.GetUser();
		// Locked pages are still listed but drawn at 40% opacity.
		if( m_nPage <= user.m_nRewardLV[Achieve.BKGND] ){
			color = Color.white;
		} else {
			color = new Color(1, 1, 1, 0.4f);
		}

		for( int i = 0; i < 10; i++ ){
			nBgNum = m_nPage*10+i;
			if( nBgNum < m_Touch.BkgndNum ){
				m_BkgndImage[i].enabled = true;
				m_BkgndImage[i].sprite = m_Touch.GetBkgndS(nBgNum);
				m_BkgndImage[i].color = color;
			} else {
				m_BkgndImage[i].enabled = false;
			}
		}

		// The focus frame appears only when the chosen background is on this page; background 13
		// on page 1 marks slot 3.
		if( user.m_nBkgnd >= m_nPage*10 && user.m_nBkgnd < (m_nPage+1)*10 ){
			int ii = user.m_nBkgnd % 10;
			m_Focus.enabled = true;
			RectTransform rt1, rt2;
			rt1 = m_Focus.GetComponent<RectTransform>();
			rt2 = m_BkgndImage[ii].GetComponent<RectTransform>();
			rt1.localPosition = rt2.localPosition;
		} else{
			m_Focus.enabled = false;
		}
	}
}
