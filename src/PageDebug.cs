/*
 * Debug typing page that borrows the shared TypeRome2 from m_Touch, wires it to this page's texts,
 * bars and keyboard, loads a fixed practice text and enables ruby before base.Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageDebug : TypeAbstract
{
	public Text[]	m_Bar = new Text[3];

	public Image[]	m_Finger = new Image[8];

	public Text		m_Text;

	public Text		m_InputText;

	public Text		m_InputPart;

	public InputField[]	m_Input;

	protected override void Start()
	{
		m_bDEBUG = true;

		bd = m_Touch.GetTypeRome2();

		TypeRome2 t2 = (TypeRome2)bd;
		t2.RunNum = 20;

		t2.SetText(m_Text, m_InputText, m_InputPart, m_Bar);

		t2.m_SpeedTest = null;
		t2.Speed(false);
		{
			t2.ResetWeak("");
		}

		bd.SetPage(this);
		bd.SetKeyboard(m_Keyboard);
		bd.SetDelayFocus(0);
		bd.Lesson = m_Touch.Lesson;
		bd.Step = m_Touch.Step;
		bd.Reset("ロヲロン\n114 | 124 | 114 | 125\n\nロヲロン");
		t2.ErasePart(false);
		t2.Ruby(true);
		
		base.Start();

		
	}

	public override void	OnHideComplete()
	{
		base.OnHideComplete();
	}

	public override void Update()
	{
		if(!m_Touch.IsFrontPage(this)){
			return;
		}

		base.Update();

		bool	bPlay = true;
		// Drives the typing session while m_bPlay is set; when its Update returns false, play
		// stops and IsClear is stored in m_Touch.Clear.
		if(m_bPlay)
		{
			bPlay = bd.Update();
		}
		if(m_bPlay && !bPlay)
		{
			m_bPlay = false;
			m_Touch.Clear = bd.IsClear();
		}
	}
}
