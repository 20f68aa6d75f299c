/*
 * Runs the typing-tutorial page, which is driven by a scenario controller. Start picks a scenario
 * from m_Touch.GetMenu(1) and reads the alphabet and effect settings from row 7 of the user
 * config. The scenario then calls StartType, and the next Update builds a typing engine in
 * RunType. When that engine reports it has finished, Update hides the typing UI and jumps to the
 * next scenario. End() makes Update check achievements, save and hide the page. While a fading
 * menu is open (m_bMenu), Update handles only the Y, N and Escape keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PageTuto : TypeAbstract {
	public AdvEngineController m_Controller;
	/// <summary>
	/// Nine images passed to TypeWord2 by index in RunType.
	/// </summary>
	public Image[] m_Image = new Image[9];
	public Text[] m_Bar = new Text[3];
	public Image m_Home;
	public Text m_Input;
	public Image m_ImageBar;
	public GameObject m_Frame;
	public GameObject m_Frame2;
	public Text[] m_TutoText = new Text[2];
	public Image m_FrameImage;
	public Image m_FrameImage2;
	/// <summary>
	/// Eight finger images; RefreshFinger shows at most one of them.
	/// </summary>
	public Image[] m_Finger = new Image[8];
	public GameObject m_Hand;
	public GameObject m_gKeyboard;
	public Image[] m_AlphabetBox;
	public Image m_Focus;
	public GameObject m_gBackBtn;
	public GameObject m_gAlphabetBtn;
	public GameObject m_Menu;
	public GameObject m_Yesno;
	public GameObject m_YesnoUtage;
	public GameObject m_AlphabetMenu;
	public CanvasGroup m_MenuGroup;
	public Image[] m_Effect = new Image[6];
	public Toggle[] m_EffectToggle = new Toggle[4];
	/// <summary>
	/// Fetched in Start from m_YesnoUtage; it is faded instead of m_MenuGroup when m_nMenu is 2.
	/// </summary>
	private CanvasGroup m_UtageMenuGroup;
	/// <summary>
	/// 0 is the quit yes/no menu, 1 is the alphabet and effect settings, 2 is the scenario yes/no
	/// menu; OnMenuUpdate uses this value to choose which CanvasGroup to fade.
	/// </summary>
	private int m_nMenu;

	/// <summary>
	/// Both buffers are reused by IsButtonOver on every call instead of being created anew.
	/// </summary>
	private List<RaycastResult> m_RayResult = new List<RaycastResult>();
	private PointerEventData m_Pointer = new PointerEventData(EventSystem.current);

	//状態
	public const int IDLE = 0;
	public const int READY_TYPE = 1;
	public const int TYPE = 2;
	public const int END = 3;
	/// <summary>
	/// Moves IDLE → READY_TYPE (StartType) → TYPE (RunType) → IDLE when typing finishes; End or
	/// OnYes set END, and Update returns it to IDLE after saving.
	/// </summary>
	private int m_nState;
	public int State { set { m_nState = value; } }

	/// <summary>
	/// True from ShowMenu until OnHideMenuComplete or OnYes; while set, Update skips typing
	/// entirely.
	/// </summary>
	private bool m_bMenu;
	private bool m_bYesno;
	public bool Yesno { get { return m_bYesno; } }

	private int m_nType;
	/// <summary>
	/// Scenario jumped to after typing completes; StartType sets it only for tutorials 1 and 2, so
	/// for tutorial 0 it keeps its previous value.
	/// </summary>
	private string m_strUtage;

    private RectTransform m_rtTutoText;
    private RectTransform m_rtBar;
    private Keyboard m_TutoKeyboard;
	/// <summary>
	/// m_nAlphabet and m_nEffect are the live settings; the two ...Menu fields hold pending choices
	/// in the settings menu until OnSetConfig applies them.
	/// </summary>
	private int m_nAlphabet;
	private int m_nEffect;
	private int m_nAlphabetMenu;
	private int m_nEffectMenu;

	protected override void Awake() {
		base.Awake();

	}

	protected override void Start() {
		// Turns off the page beneath so only this page takes part.
		PageAbstract page = m_Touch.GetPrevPage( this );
		if( page != null ) {
			page.Enabled( false );
		}
		m_Touch.SetLastMenu( 0 );

		m_UtageMenuGroup = m_YesnoUtage.GetComponent<CanvasGroup>();

		m_Touch.LoadScene = false;
		// Any tutorial index other than 0, 1 or 2 starts no scenario and leaves the subtitle
		// unchanged.
		if( m_Touch.GetMenu( 1 ) == 0 ) {
			m_Controller.JumpScenario( "tuto" );
			m_TutoText[1].text = "説明編";
		}
		if( m_Touch.GetMenu( 1 ) == 1 ) {
			m_Controller.JumpScenario( "tuto2-1" );
			m_TutoText[1].text = "練習編";
		}
		if( m_Touch.GetMenu( 1 ) == 2 ) {
			m_Controller.JumpScenario( "tuto3-1" );
			m_TutoText[1].text = "実践編";
		}
		m_rtTutoText = m_TutoText[0].GetComponent<RectTransform>();
        User user = m_Touch.GetUser();
		// Config row 7 holds this page's settings: column 0 is the alphabet, column 1 is the
		// effect.
		m_nAlphabet = user.m_nConfig[ 7 ][ 0 ];
		m_Touch.CreateAlpha( m_nAlphabet );
		m_nEffect = user.m_nConfig[ 7 ][ 1 ];
	}

	/// <summary>
	/// nNextCode indexes the follow-up list, 0–2 for tutorial 1 and 0–4 for tutorial 2; other
	/// values throw IndexOutOfRangeException. Typing begins on the next Update, which sees
	/// READY_TYPE.
	/// </summary>
	public void StartType( int nType, int nNextCode ) {
		string[] sUtageName0 = { "tuto2-1", "tuto2-2", "tuto2-3" };
		string[] sUtageName1 = { "tuto3-1", "tuto3-2", "tuto3-3", "tuto3-4", "tuto3-5" };
		m_nState = READY_TYPE;
		m_nType = nType;
		m_Hand.SetActive( true );
		m_gKeyboard.SetActive( true );
		m_TutoKeyboard = m_gKeyboard.GetComponent<Keyboard>();
		m_gAlphabetBtn.SetActive( true );
		m_CloseButton.gameObject.SetActive( true );
		if( m_Touch.GetMenu( 1 ) == 1 ) {
			m_strUtage = sUtageName0[nNextCode];
		}
		if( m_Touch.GetMenu( 1 ) == 2 ) {
			m_strUtage = sUtageName1[nNextCode];
		}
	}
    public void End() {
		m_nState = END;
	}

	/// <summary>
	/// Marks the current tutorial as done in memory; it is saved when Update processes END.
	/// </summary>
	public void Clear() {
		User user = m_Touch.GetUser();
		int nTuto = m_Touch.GetMenu( 1 );
		user.m_bTuto[nTuto] = true;
	}

	public void EraseText() {
		for( int i = 0; i < 2; i++ ) {
			m_TutoText[i].enabled = false;
		}
	}

	//タイピング開始
	private void RunType() {
		// Indexed by m_nType, so only types 0 to 5 have a line; the chosen line goes to bd.Reset
		// unchanged.
		string[] sAL = {
			"FJFJFJFJFJFJFJFJ",
			"FJFJFJ$FFJJFFJJ$FFFFJJJJ$AASSDDFF$JJKKLL$ASDFJKL$AASSDDFF$JJKKLL",
			"JKJLJKJLJKLJKLJKJLJKL",
			"JJKKLL$JKLJKL$JHJKJH$JUJKLYJO$JIJOKPLY",
			"JYJUJY$JUJIJY$JUJIJY",
			"JPJLJO$JLJPJO$JLJOJP"
		};
		User user = m_Touch.GetUser();
		m_nAlphabet = user.m_nConfig[ 7 ][ 0 ];
		// Types 0 and 2 use the TypeHome engine in m_Frame; type 1 and types 3 and up use
		// TypeWord2 in m_Frame2. For example, type 3 runs TypeWord2 on sAL[3].
		if( m_nType == 0 || m_nType == 2 ) {
			m_Frame.SetActive( true );
			//語句
			bd = m_Touch.GetTypeHome();
			bd.SetImage( 0, m_Home );
			// TypeHome uses m_Effect slot 0 or 1 (one image), and TypeWord2 uses slots 2–3 or 4–5,
			// filling the six slots. Effect values other than 0 and 2 set nothing here.
			if( m_nEffect == 0 ) {
				bd.SetEffect( m_Effect, 0, 1 );
			}
			if( m_nEffect == 2 ) {
				bd.SetEffect( m_Effect, 1, 1 );
			}
			( (TypeHome)bd ).Normal = true;
		}
		if( m_nType == 1 || m_nType >= 3 ) {
			m_Frame2.SetActive( true );
			//一次元
			bd = m_Touch.GetTypeWord2();
            TypeWord2 bd2 = (TypeWord2)bd;
			bd2.Normal = true;
            bd2.SetInput(m_Input, m_Bar, m_ImageBar, null);
			bd2.SetTranslate( false );
			for( int i = 0; i < 9; i++ ) {
				bd2.SetImage( i, m_Image[i] );
			}
			if( m_nEffect == 0 ) {
				bd2.SetEffect( m_Effect, 2, 2 );
			}
			if( m_nEffect == 2 ) {
				bd2.SetEffect( m_Effect, 4, 2 );
			}
			bd2.SetMode( My.Type.MODE.MODE2 );
			bd2.ResetWeak( "" );
			m_rtBar = m_Bar[0].GetComponent<RectTransform>();
		}
		bd.SetPage( this );
		bd.SetDefaultColor( true );
		bd.SetKeyboard( m_TutoKeyboard );
		m_nState = TYPE;
		bd.SetDelayFocus( 0 );
		bd.Reset( sAL[m_nType] );
		RefreshType();
	}

	/// <summary>
	/// Clears all fingers first, so an out-of-range value such as -1 leaves every finger hidden.
	/// </summary>
	public override void RefreshFinger( int nFinger ) {
		EraseFinger();
		if( nFinger >= 0 && nFinger < 8 ) {
			m_Finger[nFinger].enabled = true;
		}
	}

	public override void EraseFinger() {
		for( int i = 0; i < 8; i++ ) {
			m_Finger[i].enabled = false;
		}
	}

	public override void Update() {
		// With a menu open, base.Update and bd.Update are not called, so typing pauses.
		if( m_bMenu ) {
			if( m_bYesno ) {
				string sInput = "";
				// Only the first character typed this frame counts, upper-cased so that y and n
				// also work.
				if( Input.inputString.Length > 0 ) {
					sInput = char.ToUpper( Input.inputString[0] ).ToString();
				}
				if( Input.GetKeyDown( KeyCode.Escape ) || sInput == "N" ) {
					OnNo();
				}
				if( sInput == "Y" ) {
					OnYes();
				}
			}
		} else {
			if( m_nState == IDLE ) {
				return;
			}
			base.Update();
			if( m_nState == TYPE ) {
				// A false return means the exercise is finished. Update hides the typing UI, shows
				// the completion text at x = 0 and moves on to m_strUtage.
				if( bd.Update() == false ) {
					m_nState = IDLE;
					m_Frame.SetActive( false );
					m_Frame2.SetActive( false );
					m_Hand.SetActive( false );
					m_gKeyboard.SetActive( false );
					m_gAlphabetBtn.SetActive( false );
					m_CloseButton.gameObject.SetActive( false );
					m_TutoText[0].enabled = true;
					m_TutoText[0].text = "こんぷりーと";
					Vector2 v = m_rtTutoText.localPosition;
					v.x = 0.0f;
					m_rtTutoText.localPosition = v;
					m_Controller.JumpScenario( m_strUtage );
				}
			} else  {
				// READY_TYPE is handled one frame after StartType. END shows an achievement notice
				// when CheckAchieve returns something other than -1, then saves and hides.
				if( m_nState == READY_TYPE || m_nState == END ) {
					if( m_nState == READY_TYPE ) {
						RunType();
					}
					if( m_nState == END ) {
						int n = m_Touch.CheckAchieve();
						if( n != -1 ) {
							m_Touch.Notice( n );
						}
						m_Touch.SaveUser();
						Hide();
						m_nState = IDLE;
					}
				}
			}
		}
	}

	public void OnToggleChanged( int number ) {

	}

    //アイドル
    private void RefreshType() {
		// Applies the current settings to whichever engine bd is. The frame is tinted when the
		// alphabet is 1 or 2. For TypeWord2 it switches RunType's MODE2 to MODE3 and moves and
		// resizes the bar.
		TypeHome bd0 = m_Touch.GetTypeHome();
		TypeWord2 bd1 = m_Touch.GetTypeWord2();
		if( m_nAlphabet == 1 || m_nAlphabet == 2 ) {
			Color col = new Color( 224.0f / 255.0f, 232.0f / 255.0f, 232.0f / 255.0f, 240.0f / 255.0f );
			C.SetColor( m_FrameImage, col );
			C.SetColor( m_FrameImage2, col );
		} else {
			C.SetColor( m_FrameImage, Color.white );
			C.SetColor( m_FrameImage2, Color.white );
		}
		if( bd == bd0 ) {
			m_Touch.CreateAlpha( m_nAlphabet );
			bd0.SetAlphabet( m_nAlphabet, 0 );
			if( m_nEffect == 0 ) {
				bd0.SetEffect( m_Effect, 0, 1 );
			}
			if( m_nEffect == 2 ) {
				bd0.SetEffect( m_Effect, 1, 1 );
			}
			bd0.SetEffectType( m_nEffect );
			bd0.Refresh();
		}
		if( bd == bd1 ) {
			m_FrameImage.enabled = false;
			m_FrameImage2.enabled = true;
			bd1.SetMode( My.Type.MODE.MODE3 );
            m_Input.enabled = false;
			for( int i = 0; i < m_Image.Length; i++ ) {
				m_Image[i].enabled = true;
			}
			m_rtBar.localPosition = new Vector2( -227.0f, -52.0f );
			m_Bar[0].fontSize = 125;
			bd1.SetFive( false );
			m_Touch.CreateAlpha( m_nAlphabet );
			bd1.SetAlphabet( m_nAlphabet, 2 );
			if( m_nEffect == 0 ) {
				bd1.SetEffect( m_Effect, 2, 2 );
			}
			if( m_nEffect == 2 ) {
				bd1.SetEffect( m_Effect, 4, 2 );
			}
			bd1.SetEffectType( m_nEffect );
			bd1.Refresh();
		}
	}

	/// <summary>
	/// Raycasts the UI at the mouse position; returns true only when the back button is active and
	/// is among the hits.
	/// </summary>
	public bool IsButtonOver() {
		m_RayResult.Clear();
		m_Pointer.position = Input.mousePosition;
		EventSystem.current.RaycastAll( m_Pointer, m_RayResult );
		foreach( RaycastResult result in m_RayResult ) {
			if( m_gBackBtn.activeInHierarchy ) {
				if( result.gameObject == m_gBackBtn ) {
					return true;
				}
			}
		}
		return false;
	}

	//メニュー
	public void OnBack( bool bUtage ) {
		// The scenario menu (2) is used when bUtage is true; otherwise the quit menu (0) is used.
		if( bUtage ) {
			ShowMenu( 2 );
		} else {
			ShowMenu( 0 );
		}
	}
	public void OnAlphabetMenu() {
		ShowMenu( 1 );
	}
	/// <summary>
	/// Does nothing if IsOK is false or a menu is already open. Menus 0 and 2 turn on Y/N key
	/// handling. The chosen panel fades from 0 to 1 over FADE_TIME through OnMenuUpdate.
	/// </summary>
	private void ShowMenu( int nMenu ) {
		if( !IsOK() ) {
			return;
		}
		if( m_bMenu ) {
			return;
		}
		m_bMenu = true;
		if( nMenu == 0 || nMenu == 2 ) {
			m_bYesno = true;
		}
		m_bTransition = true;
		m_Menu.SetActive( true );
		if( nMenu < 2 ) {
			if( nMenu == 0 ) {
				m_Yesno.SetActive( true );
			} else {
				m_AlphabetMenu.SetActive( true );
			}
			m_MenuGroup.alpha = 0.0f;
		} else {
			m_YesnoUtage.SetActive( true );
			m_UtageMenuGroup.alpha = 0.0f; ;
		}
		// The settings menu starts from the saved values: the focus moves over the saved alphabet
		// box, and the toggle for the saved effect is turned on.
		if( nMenu == 1 ) {
			User user = m_Touch.GetUser();
			m_nAlphabetMenu = user.m_nConfig[7][0];
			RectTransform rt = m_Focus.GetComponent<RectTransform>();
			RectTransform rt2 = m_AlphabetBox[m_nAlphabetMenu].GetComponent<RectTransform>();
			rt.localPosition = rt2.localPosition;
			m_nEffectMenu = user.m_nConfig[7][1];
			for( int i = 0; i < 4; i++ ) {
				if( i == m_nEffectMenu ) {
					m_EffectToggle[i].isOn = true;
				}
			}
		}
		m_nMenu = nMenu;
		m_Touch.PlaySE( SE_IDX.OK );
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, "time", FADE_TIME, "onupdate", "OnMenuUpdate", "oncomplete", "OnShowMenuComplete", "oncompletetarget", gameObject ) );
	}
	/// <summary>
	/// Fades from 1 to 0; OnHideMenuComplete then clears the flags and deactivates every menu
	/// object.
	/// </summary>
	private void HideMenu() {
		if( !IsOK() ) {
			return;
		}
		if( !m_bMenu ) {
			return;
		}
		m_bTransition = true;
		m_Touch.PlaySE( SE_IDX.OK );
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, "time", FADE_TIME, "onupdate", "OnMenuUpdate", "oncomplete", "OnHideMenuComplete", "oncompletetarget", gameObject ) );
	}
	private void OnMenuUpdate( float value ) {
		if( m_nMenu < 2 ) {
			m_MenuGroup.alpha = value;
		} else {
			m_UtageMenuGroup.alpha = value;
		}
	}
	private void OnShowMenuComplete() {
		m_bTransition = false;
		if( m_nMenu < 2 ) {
			m_MenuGroup.alpha = 1.0f;
		} else {
			m_UtageMenuGroup.alpha = 1.0f;
		}
	}
	private void OnHideMenuComplete() {
		m_bTransition = false;
		m_bMenu = false;
		m_bYesno = false;
		m_MenuGroup.alpha = 0.0f;
		m_UtageMenuGroup.alpha = 0.0f; ;
		m_Menu.SetActive( false );
		m_Yesno.SetActive( false );
		m_AlphabetMenu.SetActive( false );
		m_YesnoUtage.SetActive( false );
	}
	/// <summary>
	/// Clears m_bMenu at once, without a fade, so the next Update reaches the END branch.
	/// </summary>
	public void OnYes() {
		m_bMenu = false;
		m_nState = END;
		m_Touch.PlaySE( SE_IDX.OK );
	}
	public void OnNo() {
		HideMenu();
	}
	/// <summary>
	/// Writes the pending choices to config row 7, applies them to the running engine and closes
	/// the menu.
	/// </summary>
	public void OnSetConfig() {
		User user = m_Touch.GetUser();
		user.m_nConfig[7][0] = m_nAlphabetMenu;
		user.m_nConfig[7][1] = m_nEffectMenu;
		m_nAlphabet = m_nAlphabetMenu;
		m_nEffect = m_nEffectMenu;
		RefreshType();
		HideMenu();
		m_Touch.PlaySE( SE_IDX.OK );
	}
	public void OnAlphabetClick( int number ) {
		m_nAlphabetMenu = number;
		RectTransform rt = m_Focus.GetComponent<RectTransform>();
		RectTransform rt2 = m_AlphabetBox[number].GetComponent<RectTransform>();
		rt.localPosition = rt2.localPosition;
		m_Touch.PlaySE( SE_IDX.OK );
	}
	public void OnEffectChanged( int number ) {
		// Toggles report both turning on and off; only turning on records a choice.
		if( !m_EffectToggle[number].isOn ) {
			return;
		}
		m_nEffectMenu = number;
		m_Touch.PlaySE( SE_IDX.OK );
	}
}
