/*
 * Overlay of shortcut keys shown over another page. It records when it opened and maps keys and
 * buttons to m_Touch.Shortcut calls. When it closes over a running exercise, it moves that page's
 * start time later by the time spent here.
 */
using UnityEngine;

public class PageShortcut : PageAbstract
{
	private float m_fShortcutTime;
	private bool m_bAlready;

	protected override void Start()
	{
		m_fShortcutTime = Time.time;
		base.Start();
		PageAbstract page = m_Touch.GetPrevPage(this);
		if( page.m_strName == "High" || page.m_strName == "High2" ){
			((PageHigh)page).StopCoolEffect();
		}
	}

	public override void OnHideComplete()
	{
		if( IsPlay() ){
			// The start time is shifted by the time the overlay was open, so the paused time is
			// not counted by that page's timer.
			m_Touch.GetPrevPage(this).GetMyType().ShiftStartTime(Time.time-m_fShortcutTime);
		}
		base.OnHideComplete();
	}
	
	public void OnClick(int number)
	{
		// m_bAlready allows only one shortcut per opening.
		if( m_bAlready ){ return; }
		if( m_bTransition ){ return; }
		if( !m_Touch.IsFrontPage(this) ){ return; }

		int nType = number;
		int num = 0;
		// Buttons 0-2 map to type 1, 3-4 to type 2 with num 0-1, and 5 upward to type 3. Negative
		// values from F and J pass through as the type with num 0.
		if( number >= 0 && number <= 2 ){ nType = 1; num = number; }
		if( number >= 3 && number <= 4 ){ nType = 2; num = number-3; }
		if( number >= 5 ){ nType = 3; num = number-5; }

		if( m_Touch.IsPractice() ){
			m_Touch.PlayBgm(0);
		}
		m_Touch.PlaySE(SE_IDX.OK);
		m_bAlready = true;
		m_Touch.Shortcut(nType, num);
	}

	public void OnExit()
	{
		Application.Quit();
	}

	public override void Update()
	{
		// -3 means no key was pressed. When several keys go down in one frame, the last check
		// wins.
		int i = -3;
		if( Input.GetKeyDown(KeyCode.F) ){ i = -1; }
		if( Input.GetKeyDown(KeyCode.J) ){ i = -2; }

		if( Input.GetKeyDown(KeyCode.A) ){ i = 0; }
		if( Input.GetKeyDown(KeyCode.S) ){ i = 2; }
		if( Input.GetKeyDown(KeyCode.D) ){ i = 1; }
		if( Input.GetKeyDown(KeyCode.K) ){ i = 4; }
		if( Input.GetKeyDown(KeyCode.L) ){ i = 3; }
		if( Input.GetKeyDown(KeyCode.G) ){ i = 6; }
		if( Input.GetKeyDown(KeyCode.H) ){ i = 5; }
		if( i >= -2 ){
			OnClick(i);
			return;
		} else {
			if( Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift) ){
				if( Input.GetKeyDown(KeyCode.Return) ){
					OnCloseButtonClick();
					return;
				}
			}
			if( Input.GetKeyDown(KeyCode.Escape) ){
				m_Touch.Hold = false;
			}
		}
		base.Update();
	}

	protected override void OnCloseButtonClick()
	{
		m_Touch.Hold = false;
		base.OnCloseButtonClick();
	}

	private bool IsPlay()
	{
		bool bRtn = false;
		// Counts as play only for these menu and page-count combinations; menu 4 also needs page 2
		// to be a Speed page.
		if( m_Touch.GetMenu(0) == 1 || m_Touch.GetMenu(0) == 2 ){
			if( m_Touch.GetPageNum() == 6 ){ bRtn = true; }
		}
		if( m_Touch.GetMenu(0) == 3 && m_Touch.GetPageNum() == 5 ){ bRtn = true;} 
		if( m_Touch.GetMenu(0) == 4 && m_Touch.GetMenu(1) == 0 && m_Touch.GetPageNum() == 4 ){
			PageAbstract page = m_Touch.GetPage(2);
			if( page.m_strName == "Speed" || page.m_strName == "Speed2" || page.m_strName == "Speed3" ){ bRtn = true; }
		}
		return bRtn;
	}
}
