/*
 * Lets the player pick one of three themes and an alphabet position, then writes the choice into
 * the User settings. On a first visit the scene's current toggle decides the theme; later visits
 * restore the saved theme and alphabet. Picking a toggle moves the focus marker to that theme's
 * default alphabet. OK, or Next (also triggered by Return), copies the selection into the user's
 * configuration through SetUser. After the page finishes showing, Update replays the punch and
 * fade-in tweens and the cool effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PageTheme : PageAbstract
{
	public Toggle[]				m_Toggle = new Toggle[3];
	public RectTransform[]		m_rtAlphabet;
	public RectTransform		m_rtFocus;

	public DOTweenAnimation		m_SimpleTween;
	public DOTweenAnimation		m_YesTween;
	public RectTransform		m_rtCoolEffect;

	public GameObject			m_gFirst;
	public GameObject			m_gNormal;
	public GameObject[]			m_gEffect;

	private int					m_nTheme = 1;
	private int					m_nAlphabet = 1;
	
	private bool				m_bAlready;

	private float				m_fEffectTime;

	// コールバック ////////////////////////////////////////////

	protected override void Start()
	{
		if( m_Touch.FirstTheme == true ){
			m_gFirst.SetActive( true );
			m_gNormal.SetActive( false );

			// The loop does not stop early, so the highest-index toggle that is on wins; if none
			// is on, the theme stays 0.
			int nDef = 0;
			for( int i = 0; i < 3; i ++ ){
				if( m_Toggle[i].isOn == true ){
					nDef = i;
				}
			}
			m_nTheme = nDef;
			m_nAlphabet = 1;
		} else {
			m_gNormal.SetActive( true );
			m_gFirst.SetActive( false );

			User user = m_Touch.GetUser();

			for( int i = 0; i < 3; i ++ ){
				if( i == user.m_nTheme ){
					m_Toggle[i].isOn = true;
				}
			}
			m_nTheme = user.m_nTheme;
			m_nAlphabet = user.m_nConfig[0][0];
		}

		SelectAlphabet( m_nAlphabet );

		m_fEffectTime = Time.time + 60; // 元の挙動ではクールエフェクトが出ないように

		base.Start();
	}
	
	// オーバーロード ////////////////////////////////////////////

	protected override void OnShowComplete()
	{
		base.OnShowComplete();
		m_fEffectTime = Time.time + 0.5f; // ちょっと間を置いて演出開始
	}

	public void OnOK()
	{
		SetUser();

		m_Touch.PlaySE( SE_IDX.OK );
		Hide();
	}

	public override void Hide()
	{
		for( int i = 0; i < 3; i ++ ){
			m_gEffect[i].SetActive( false );
		}
		base.Hide();
	}

	public void OnToggleChanged( int number )
	{
		if( m_Toggle[number].isOn == false ){
			return;
		}

		// The OK sound plays only when the base page's m_bStart flag is set.
		if( m_bStart == true ){
			m_Touch.PlaySE( SE_IDX.OK );
		}

		m_nTheme = number;

		// Default alphabet slot for each theme: theme 0 uses 0, theme 1 uses 1, theme 2 uses 4.
		if( number == 0 ){
			SelectAlphabet( 0 );
		}
		if( number == 1 ){
			SelectAlphabet( 1 );
		}
		if( number == 2 ){
			SelectAlphabet( 4 );
		}
	}

	public void OnNext()
	{
		// These guards block a second submission, a submission during a page transition and one
		// made while another page is in front. They matter because Update also calls this whenever
		// Return is pressed.
		if( m_bAlready == true ){
			return;
		}
		if( m_bTransition == true ){
			return;
		}
		if( m_Touch.IsFrontPage( this ) == false ){
			return;
		}

		m_Touch.PlaySE( SE_IDX.OK );
		m_bAlready = true;
		SetUser();
		m_Touch.FirstNext( this );
	}

	public void OnAlphabetClick( int number ) // 透明ボタン用
	{
		SelectAlphabet( number );
		m_Touch.PlaySE( SE_IDX.OK );
	}

	// プライベート関数 //////////////////////////////////////////////
	private void SelectAlphabet( int number )
	{
		m_nAlphabet = number;		
		// The focus marker takes the local position of the chosen alphabet rect, so number must be
		// a valid index into m_rtAlphabet.
		m_rtFocus.localPosition = m_rtAlphabet[number].localPosition;
	}

	private void SetUser()
	{
		User user = m_Touch.GetUser();

		user.m_nTheme = m_nTheme;

		// Each theme branch writes that theme's value into the same config slots, except that
		// theme 2 sets the alphabet slots to 4.
		if( m_nTheme == 0 ){
			user.m_nConfig[0][2] = 0;
			user.m_nConfig[1][2] = 0;
			user.m_nConfig[2][2] = 0;
			user.m_nConfig[0][1] = 0;
			user.m_nConfig[1][1] = 0;
			user.m_nConfig[2][1] = 0;
			
			user.m_nConfig[3][2] = 0;
			user.m_nConfig[4][2] = 0;
			user.m_nConfig[5][2] = 0;
			user.m_nConfig[6][2] = 0;
			
			user.m_nConfig[7][0] = 0;
			user.m_nConfig[0][0] = 0;
			user.m_nConfig[1][0] = 0;
			
			for( int i = 0; i < 3; i ++ ){
				user.m_nEffect[i] = 0;
			}
			
			user.m_nConfig[7][1] = 0;
			user.m_nClearMark = 0;
		}

		if( m_nTheme == 1 ){
			user.m_nConfig[0][2] = 1;
			user.m_nConfig[1][2] = 1;
			user.m_nConfig[2][2] = 1;
			user.m_nConfig[0][1] = 1;
			user.m_nConfig[1][1] = 1;
			user.m_nConfig[2][1] = 1;
			
			user.m_nConfig[3][2] = 1;
			user.m_nConfig[4][2] = 1;
			user.m_nConfig[5][2] = 1;
			user.m_nConfig[6][2] = 1;
			
			user.m_nConfig[7][0] = 1;
			user.m_nConfig[0][0] = 1;
			user.m_nConfig[1][0] = 1;
			
			for( int i = 0; i < 3; i ++ ){
				user.m_nEffect[i] = 1;
			}
			
			user.m_nConfig[7][1] = 1;
			user.m_nClearMark = 1;
		}

		if( m_nTheme == 2 ){
			user.m_nConfig[0][2] = 2;
			user.m_nConfig[1][2] = 2;
			user.m_nConfig[2][2] = 2;
			user.m_nConfig[0][1] = 2;
			user.m_nConfig[1][1] = 2;
			user.m_nConfig[2][1] = 2;
			
			user.m_nConfig[3][2] = 2;
			user.m_nConfig[4][2] = 2;
			user.m_nConfig[5][2] = 2;
			user.m_nConfig[6][2] = 2;
			
			user.m_nConfig[7][0] = 4;
			user.m_nConfig[0][0] = 4;
			user.m_nConfig[1][0] = 4;
			
			for( int i = 0; i < 3; i ++ ){
				user.m_nEffect[i] = 2;
			}
			
			user.m_nConfig[7][1] = 2;
			user.m_nClearMark = 2;
		}

		// These slots are overwritten after the theme branches, so the branch values for them
		// never persist; the alphabet is also saved per theme.
		user.m_nConfig[7][0] = m_nAlphabet;
		user.m_nConfig[0][0] = m_nAlphabet;
		user.m_nConfig[1][0] = m_nAlphabet;
		user.m_nAlphabet[m_nTheme] = m_nAlphabet;
	}
	
	// オーバーライド /////////////////////////////////////////
	public override void Update()
	{
		base.Update();
		
		// OnShowComplete sets the start time 0.5 seconds ahead, so the first play comes about 2
		// seconds after showing and then every 1.5 seconds. The 60-second offset set in Start
		// keeps the effect idle until then.
		if( Time.time - m_fEffectTime > 1.5f ){
			m_SimpleTween.DORestartById("punch");
			m_SimpleTween.DORestartById("fadein");
			EfkPlayer.Play( EFK_IDX.COOL, m_rtCoolEffect.position, 0.6f );

			m_YesTween.DORestartById("punch");
			m_YesTween.DORestartById("fadein");
			m_fEffectTime = Time.time;
		}

		if( Input.GetKeyDown(KeyCode.Return) ){
			OnNext();
		}
	}
}
