/*
 * Runs a five-line typing speed test on a passage picked from a fixed list of titles. Start binds
 * the shared TypeRomes to five rows of text, input, part and bar widgets. It then asks m_Touch for
 * an index into the title list, registers that title, loads the matching text and applies the
 * user's erase and ruby settings. Update works like the single-line page: it advances the engine
 * while playing and limits speed-label refreshes to one per 0.1 seconds of engine time. On
 * completion it stores the clear result and loads "Topic4" additively.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PageSpeed3 : TypeAbstract
{
	public Text[] 		m_Text = new Text[5];
	public ValueList[] 	m_Input = new ValueList[5];
	public Text[]		m_InputPart = new Text[5];
	public ValueList[] 	m_Bar = new ValueList[5];
	public Text			m_Title;
	public Text			m_Title2;
	public Text			m_Speed;

	private const int	MAX_LINE = 5;

	private float		m_fPrevPass;
	
	// コールバック /////////////////////////////////

	protected override void Start () 
	{
		string[] MENU_ARRAY = {
			"よだかの星",
			"ごんぎつね",
			"桜の樹の下には",
			"注文の多い料理店",
			"一房の葡萄",
			"しっかり者のすずの兵隊",
			"幸福の王子",
			"真夏の夜の夢",
			"オズの魔法使い",
			"影と光",
			"悪魔の足",
			"閉ざされたドア",
			"なめとこ山の熊",
			"鹿踊りのはじまり",
			"ながい坂",
			"トロッコ",
			"グスコードブリの伝記",
			"吾輩は猫である",
			
			"地球",
			"背水の陣",
			"マゼラン",
			"ヴェルサイユ宮殿",
			"こころ",
			"家なき子",
		};
		
		bd = m_Touch.GetTypeRomes();
		TypeRomes rome = (TypeRomes)bd;

		rome.SetText( m_Text, m_Input, m_InputPart, m_Bar );

		// GetSpeedID is given the list length, and the returned index must lie between 0 and
		// Length-1 or the title lookup throws.
		int nRand = m_Touch.GetSpeedID( MENU_ARRAY.Length );
		m_Touch.SetHighTitle( MENU_ARRAY[nRand] );
		rome.SetHighText( m_Touch.GetHighText2() );
		rome.Speed( true );
		bd.Reset( "" );
		
		m_Title2.text = m_Touch.GetHighTitle();
		
		User user = m_Touch.GetUser();
		
		if( user.m_nConfig[8][0] == 0 ){
			rome.ErasePart( true );
		} else {
			rome.ErasePart( false );
		}

		// Ruby is turned on only when the second slot of config row 8 is exactly 1.
		if( user.m_nConfig[8][1] == 1 ){
			rome.Ruby( true );
		} else {
			rome.Ruby( false );
		}

		m_Touch.SpeedStep = 2; // 速度計測用
		m_bChangeOrder = true;

		base.Start();
	}

	// オーバーロード /////////////////////////////////

	public override void Play()
	{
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
			// For example, 150 passes after 50 seconds gives (int)(60*3.0) = 180.
			nSpeed = (int)(60*(pass/fNow)); // 打鍵／分
		} else {
			nSpeed = bd.GetSpeed();
		}

		m_Speed.text = nSpeed.ToString() + "打鍵／分";		
	}
}
