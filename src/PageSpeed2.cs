/*
 * Runs a single-line typing speed test. Start takes the shared TypeRome from m_Touch, hands it
 * this page's text widgets and keyboard, and applies the user's erase and ruby settings before
 * base.Start runs. While playing, Update advances the engine each frame and refreshes the
 * keystrokes-per-minute label. When the engine reports the end, Update records the clear result
 * and loads "Topic4" additively.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PageSpeed2 : TypeAbstract
{
	public Text[] 	m_Input = new Text[4];
	public Text[] 	m_Bar = new Text[3];
	public Text		m_Text;
	public Text		m_InputPart;
	public Text		m_Genre;
	public Text		m_Speed;

	/// <summary>
	/// Engine time of the last label refresh. It starts at 0, so the first refresh comes as soon as
	/// the 0.5-second warm-up has passed.
	/// </summary>
	private float	m_fPrevPass;
	
	// コールバック /////////////////////////////////

	protected override void Start () 
	{
		m_Keyboard.SetIdle();

		User user = m_Touch.GetUser();

		bd = m_Touch.GetTypeRome();
		TypeRome rome = (TypeRome)bd;

		rome.SetPartInput( m_InputPart, m_Bar );
		rome.m_Genre = m_Genre;
		rome.Speed( true );
		bd.m_Text = m_Text;
		bd.m_Input = m_Input;
		bd.SetPage( this );
		bd.SetKeyboard( m_Keyboard );
		bd.Lesson = 1;
		bd.Step = 1;

		bd.Reset( "" );
		// A value of 0 in the first slot of config row 8 turns part erasing on; any other value
		// turns it off.
		if( user.m_nConfig[8][0] == 0 ){
			rome.ErasePart( true );
		} else {
			rome.ErasePart( false );
		}

		if( user.m_nConfig[8][1] == 1 ){
			rome.Ruby( true );
		} else {
			rome.Ruby( false );
		}
		
		m_Touch.SpeedStep = 1; // 速度計測用
		m_bChangeOrder = true;

		base.Start();
	}

	// オーバーロード /////////////////////////////////

	public override void Play()
	{
		m_Keyboard.Reset();
		base.Play();
	}

	public override void Update()
	{
		if( m_Touch.IsFrontPage( this ) == false ){
			return;
		}

		base.Update();

		if( m_bPlay == true ){

			bool bNext = bd.Update();

			// スピード表示。やや重い処理の為 WRITE_TIME 秒おきに更新
			ShowSpeed( true );

			// 練習終了
			if( bNext == false ){
				m_bPlay = false; // 停止
				ShowSpeed( false ); // 速度を再表示

				m_Touch.Clear = bd.IsClear();
				m_Touch.LoadScene = true;
				SceneManager.LoadSceneAsync( "Topic4", LoadSceneMode.Additive );
			}
		}
	}

	// プライベート関数 ////////////////////////////////////
	
	// スピード表示。やや重い処理の為 WRITE_TIME 秒おきに更新
	private void ShowSpeed( bool bNormal )
	{
		int nSpeed;

		if( bNormal == true ){
			float fNow = bd.GetTime();
			if( fNow < 0.5f ){
				return;
			}
			if( (fNow - m_fPrevPass) < 0.1f ){
				return;
			}

			m_fPrevPass = fNow;
			int pass = bd.GetPassCount();
			// pass is an int and fNow a float, so the division is floating: 120 passes at 30
			// seconds gives 60*4 = 240.
			nSpeed = (int)(60*(pass/fNow)); // 打鍵／分
		} else {
			nSpeed = bd.GetSpeed();
		}

		m_Speed.text = nSpeed.ToString() + "打鍵／分";
	}
}
