/*
 * Speed-test typing page. Start configures the shared TypeRome2 engine from user config. Each
 * frame while this page is in front and playing, it advances the engine and shows the live rate.
 * When the engine stops, it stores the clear flag and loads Topic4 additively.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageSpeed : TypeAbstract
{
	public Text[] m_Bar = new Text[3];
	public Text m_Text;
	public Text m_Input;
	public Text m_InputPart;
	public Text m_Genre;
	public Text m_Speed;
	private float m_fPrevPass;

	protected override void Start()
	{
		m_Keyboard.SetIdle();
		User user = m_Touch.GetUser();

		bd = m_Touch.GetTypeRome2();
		TypeRome2 t = (TypeRome2)bd;
		t.SetText(m_Text, m_Input, m_InputPart, m_Bar);
		t.m_SpeedTest = m_Genre;
		t.Speed(true);

		bd.SetPage(this);
		bd.SetKeyboard(m_Keyboard);

		bd.Lesson = 5;
		bd.Step = 1;
		t.RunNum = 8;
		bd.Reset("");

		// Config value 0 turns ErasePart on and any other value turns it off; Ruby is on only for
		// 1.
		if( user.m_nConfig[8][0] == 0 ){
			t.ErasePart(true);
		} else {
			t.ErasePart(false);
		}

		if( user.m_nConfig[8][1] == 1 ){
			t.Ruby(true);
		} else {
			t.Ruby(false);
		}

		m_Touch.SpeedStep = 0;
		m_bChangeOrder = true;

		base.Start();
		m_Touch.PlayBgm(BGM_IDX.TYPING);
	}

	public override void Play()
	{
		m_Keyboard.Reset();
		base.Play();
	}

	public override void Update()
	{
		if( !m_Touch.IsFrontPage(this) ){ return; }

		base.Update();
		if( m_bPlay ){
			bool bPlay = bd.Update();
			ShowSpeed(true);
			if( !bPlay ){
				m_bPlay = false;
				ShowSpeed(false);
				m_Touch.Clear = bd.IsClear();
				m_Touch.LoadScene = true;
				SceneManager.LoadSceneAsync("Topic4", LoadSceneMode.Additive);
			}
		}
	}

	private void ShowSpeed(bool bNormal)
	{

		int nCPM;
		if( bNormal ){
			float fPass = bd.GetTime();
			// Updates skip the first 0.5 s and come at most every 0.1 s. For example, 30 passes in
			// 12 s show 60*(30/12) = 150 per minute.
			if( fPass < 0.5f ){ return; }
			if( fPass-m_fPrevPass < 0.1f ){ return; }
			m_fPrevPass = fPass;
			int nPass = bd.GetPassCount();
			nCPM = (int)(60*(nPass/fPass));
		} else {
			nCPM = bd.GetSpeed();
		}
		m_Speed.text = nCPM.ToString() + "打鍵／分";
	}
}
