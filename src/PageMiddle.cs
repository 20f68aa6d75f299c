/*
 * A timed typing page: "Middle" runs a TypeWord, and any other name runs a TypeRome with the
 * Middle2 extras. The time limit is the item count times 60 over a per-lesson rate, and ShowTime
 * recomputes the remaining tenths of a second every frame, recolours the text and reports expiry.
 * Update ends the run when the engine finishes or time runs out, sets Clear and Timeout, and loads
 * "Topic2" additively. When the Cool frame is shown, Update also fires two effects on a timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using My;

public class PageMiddle : TypeAbstract {
	private float m_fLimitTime;

	public Text[] m_Input = new Text[ 4];
	public Text[] m_Bar = new Text[ 3];

	public Text m_Text;
	public Text m_InputPart;
	public Text m_Lesson, m_Step, m_Genre, m_Time;

	public Image[] m_Frame = new Image[ 2];

	public RectTransform m_rtTyping;
	
	public Button m_HelpButton;
	
	public Effect[] m_CoolEffect;
	
	Image m_GenrePanel;
	
	float m_fGenreWidth;
	
	float m_fCoolTime;
	
	bool m_bNextDone;
	
	int m_nRestTime10, m_nPrevRest10;
	
	int[] m_nWordTbl, m_nRomeTbl;

    public Text[] m_TempText;

	private string m_strOnGUI = "";
	private string m_strOnUpdate = "";

	protected override void Awake() {
		// Per-lesson rates indexed by m_Touch.Lesson, 14 entries, so Lesson must be 0–13.
		int[] nWordTbl = { 50, 70, 90, 110, 130, 150, 170, 190, 210, 230, 250, 270, 290, 320};
		int[] nRomeTbl = { 60, 80, 100, 120, 140, 160, 180, 200, 220, 240, 260, 280, 310, 340};

		m_nWordTbl = new int[ nWordTbl.Length];
		for( var i = 0; i < nWordTbl.Length; i++)  m_nWordTbl[ i] = nWordTbl[ i];

		m_nRomeTbl = new int[ nRomeTbl.Length];
		for( var i = 0; i < nRomeTbl.Length; i++)  m_nRomeTbl[ i] = nRomeTbl[ i];

		base.Awake();
	}

	protected override void Start() {
        
        var user = m_Touch.GetUser();
        
		if( m_strName == "Middle") {
            
            if( m_Touch.Ready == false)  user.m_nPlayNum[ 3]++;
            
			bd = m_Touch.GetTypeWord();
		}
		else {

            if( m_Touch.Ready == false)  user.m_nPlayNum[ 4]++;

			bd = m_Touch.GetTypeRome();
			var bd2 = bd as TypeRome;
			
			bd2.SetPartInput( m_InputPart, m_Bar);
			bd2.m_Genre = m_Genre;
			
			bd2.Speed(false);
		}

		bd.m_Text = m_Text;
		bd.m_Input = m_Input;
		bd.m_Time = m_Time;

		bd.SetKeyboard(m_Keyboard);
		bd.Reset("");

		SetLimitTime();
		
		if( m_strName == "Middle2") {
			// The panel's base width is captured before SetGenre first widens it.
			m_fGenreWidth = m_BkgndPanel[ 0].GetComponent < RectTransform >().sizeDelta.x;
			SetGenre();
			
			if( m_Touch.Ready == false) {
				// Reading and input-part options come from config row 4 and are applied only on a
				// fresh entry.
				CheckChanged( user.m_nConfig[ 4][ 1] == 1 ? true : false);	// ふりがな
				CheckChanged2( user.m_nConfig[ 4][ 0] == 1 ? true : false);	// 入力部分
			}
		}
		
		
		m_Lesson.text = "Lesson" + ( m_Touch.Lesson + 1);
		m_Step.text = "ステップ" + ( m_Touch.Step + 1);
		
		if(m_Touch.Lesson + 1 >= 10) {
			var textList = new Text[] {m_Step, m_Genre};
			
			foreach(var text in textList) {
				if( text != null) {
					var rtText = text.GetComponent < RectTransform >();
					var localPos = rtText.localPosition;
					
					localPos.x += 25f;
					
					rtText.localPosition = localPos;
				}
			}
			
			if( m_strName == "Middle2" && m_BkgndPanel[ 0] != null) {
				var rt = m_BkgndPanel[ 0].GetComponent < RectTransform >();
                
				var localPos = rt.localPosition;
					
				localPos.x += 25f;
					
				rt.localPosition = localPos;
			}
		}
		
		// The frame comes from config row 3, item 2.
		if( m_Touch.Ready == false)  FrameChanged( user.m_nConfig[ 3][ 2]);
		
		m_fCoolTime = Time.time;
		// Starting with true keeps effect 1 from firing before the first effect 0.
		m_bNextDone = true;

		base.Start();

        m_Touch.PlayBgm(BGM_IDX.TYPING);
	}

	protected override void OnShowComplete() {
		base.OnShowComplete();

		var user = m_Touch.GetUser();

		if( m_strName == "Middle2" && user.m_nPlayNum[ 4] == 1) {
			m_Touch.Notice2("設定変更ボタンで<color=#ff3232>漢字の読み、入力部分の有無</color>|などを設定できます");
		}
	}

	public override void Play() {
		
		base.Play();
		
		// The limit is recomputed after base.Play for the new lesson and count.
		SetLimitTime();

		if( m_strName == "Middle2") {
			SetGenre();
		}
		
		m_Lesson.text = "Lesson" + ( m_Touch.Lesson + 1);
		m_Step.text = "ステップ" + ( m_Touch.Step + 1);
	}

	public override void Update() {
		if( m_Touch.IsFrontPage( this) == false)  return;
		
		base.Update();

		if( m_Frame[ (int)eFrame.Cool].gameObject.activeSelf == true) {
			
			// While the Cool frame shows, effect 0 fires every 3.5 s and effect 1 fires once, 0.5
			// s after each effect 0.
			if( Time.time - m_fCoolTime > 3.5f) {
				m_CoolEffect[ 0].Run();
				m_fCoolTime = Time.time;
				m_bNextDone = false;
			}
			
			if( ( m_bNextDone == false)  &&
				Time.time - m_fCoolTime > 0.5f
			) {
				m_CoolEffect[ 1].Run();
				m_bNextDone = true;
			}
		}

		if( m_bPlay) {
			var bPlaying = bd.Update();
			
			var bTimeEnough = ShowTime();
			
			if( ( bPlaying == false)  ||
				( bTimeEnough == false)
			) {
				m_bPlay = false;
				var bClear = bd.IsClear();

				// A timeout always counts as not cleared, and the engine is stopped explicitly.
				if( !bTimeEnough) {
					bClear = false;
					
                    bd.End();
				}

				m_Touch.Clear = bClear;
				m_Touch.Timeout = !bTimeEnough;
				
				m_Touch.LoadScene = true;
				
                SceneManager.LoadSceneAsync(
                    "Topic2",
                    LoadSceneMode.Additive
                );
			}
		}
	}

	void SetGenre() {
		// Only in dark mode: the panel widens by 23 units per full-width character and 0.45 of
		// that per ASCII character. Example: "ABC" adds 1.35*23 = 31.05.
		if( m_Touch.IsDark() == true  &&
			m_Genre != null
		) {
			m_Genre.color = Color.black;

			var fGenreAddedWidth = 0f;
			
			for( var i = 0; i < m_Genre.text.Length; i++) {
				if( System.Text.RegularExpressions.Regex.IsMatch(
					m_Genre.text[ i].ToString(), @"^[0-9a-zA-Z!-/:-@¥[-`{-~]+$"
				) == true) {	// 半角か
					fGenreAddedWidth += 0.45f;
				}
				else  fGenreAddedWidth += 1;	// 全角
			}

			if( m_BkgndPanel[ 0] != null)  m_GenrePanel = m_BkgndPanel[ 0];
			
			var rt = m_GenrePanel.GetComponent < RectTransform >();
			
			var sizeDelta = rt.sizeDelta;
			
			sizeDelta.x = m_fGenreWidth + fGenreAddedWidth * 23f;

			rt.sizeDelta = sizeDelta;

			// An empty genre hides the panel and clears m_BkgndPanel[0]; later calls keep using
			// the cached m_GenrePanel.
			if( m_Genre.text.Length == 0) {
				m_GenrePanel.enabled = false;
				
				m_BkgndPanel[ 0] = null;
			}
			else  m_GenrePanel.enabled = true;
		}
	}

	void SetLimitTime() {

		var nLesson = m_Touch.Lesson;

		// Example: 20 items in Middle lesson 0 give 20*(60/50) = 24 s, which becomes 240 tenths.
		if( m_strName == "Middle")  m_fLimitTime = bd.GetCount() * ( 60f / m_nWordTbl[ nLesson]);
		else  m_fLimitTime = bd.GetCount() * ( 60f / m_nRomeTbl[ nLesson]);

		m_nRestTime10 = m_nPrevRest10 = ( int)( m_fLimitTime * 10f);

		ShowTime(false);	// 残り時間の表示
	}

	bool ShowTime(bool bNormal = true) {	// 制限時間の表示と判定

		m_nRestTime10 = ( int)( ( m_fLimitTime - bd.GetTime()) * 10f);
		
		// Text is rebuilt only when the tenths value changes, or when forced with bNormal false.
		// Example: 123 shows as "残り 12.3秒".
		if( m_nRestTime10 != m_nPrevRest10  ||
			bNormal == false
		) {
			string strText;
			if( m_nRestTime10 > 0) {
				strText = "残り "
					+ ( m_nRestTime10 / 10)
					+ "." + ( m_nRestTime10 % 10) + "秒";
			}
			else strText = "残り 0.0秒";
			
			// 残り7秒未満で黄、3秒未満で赤
			if( m_nRestTime10 >= 70) {
				bd.m_Time.text = strText;
			}
			else if( m_nRestTime10 >= 30) {
				bd.m_Time.text = "<color=#ffff20>" + strText + "</color>";
			}
			else {
				bd.m_Time.text = "<color=#ff2020>" + strText + "</color>";
			}
			
			m_nPrevRest10 = m_nRestTime10;
		}
		
		// Reports true while time remains; Update ends the run on false.
		if( m_nRestTime10 > 0)  return true;
		else  return false;
	}

    public void OnCustom() { LoadScene("Custom");}

	public void CheckChanged( bool flag) {
		var bd = this.bd as TypeRome;
		bd.Ruby( flag);
	}

	public void CheckChanged2( bool flag) {
		var bd = this.bd as TypeRome;
		
		bd.ErasePart( !flag);
	}

	public void FrameChanged( int nFrame) {

        // m_Frame must hold eFrame.MAX images; all are hidden before the chosen one is shown.
        for( var i = 0; i < (int)eFrame.MAX; i++) {
		    m_Frame[ i].gameObject.SetActive(false);
        }

        m_Frame[ nFrame].gameObject.SetActive(true);

        // Frames 0 and 1 place the typing area per variant; higher frames raise it to y 205.
        if( nFrame < 2) {
            if( m_strName == "Middle") {
    			m_rtTyping.localPosition = new Vector2( 0f, 195f);
            }
            else  m_rtTyping.localPosition = new Vector2( 5f, 190f);
        }
		else  m_rtTyping.localPosition = new Vector2( 0f, 205f);
	}
}
