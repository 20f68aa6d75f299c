/*
 * Copies the stored net name into the input field on start. On the first button it cuts the name
 * to 10 characters and the comment to 20, saves the user and loads Regist2 additively.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageRegist : PageAbstract
{
	public Text[] m_Text = new Text[2];
	public InputField m_InputName;
	
	protected override void Start()
	{
		User user = m_Touch.GetUser();

		m_InputName.text = user.m_strNetName;

		base.Start();
	}

	protected override void ButtonClick(int nSel)
	{
		// Only button index 0 is handled; other indices do nothing.
		if( nSel == 0 ){
			User user = m_Touch.GetUser();
			if( m_Text[0].text.Length <= 10 ){
				user.m_strNetName = m_Text[0].text;
			} else {
				user.m_strNetName = m_Text[0].text.Substring(0, 10);
			}

			if( m_Text[1].text.Length <= 20 ){
				m_Touch.Comment = m_Text[1].text;
			} else {
				m_Touch.Comment = m_Text[1].text.Substring(0, 20);
			}

			m_Touch.SaveUser();
			m_Touch.LoadScene = true;
			SceneManager.LoadSceneAsync("Regist2", LoadSceneMode.Additive);
			Hide();
		}
	}

	public void OnClose()
	{
		OnCloseButtonClick();
	}
}
