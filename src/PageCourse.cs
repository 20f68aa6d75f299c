/*
 * A course menu page whose content depends on m_strName. For "Course" it fills the title, popup
 * texts, button labels, hotkeys, sprites, target scenes and layout for the menu level returned by
 * GetMenu(0), from 0 to 3. For "Course2" it shows two saved config checkboxes and locks or unlocks
 * the challenge button by the SPEED reward level. Refresh redraws only the Course2 variant, and
 * the checkbox handlers write their choice back and save the user.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageCourse : PageAbstract
{
	public Text[] m_ButtonText;
	public RectTransform[] m_rtButton;
	public Text m_Text;
	public Text m_Text2;
	public Text m_PopText;
	public Text m_PopText2;
	public Text m_PopText3;
	public Image m_Image;
	public Toggle[] m_Check;

	public Toggle m_Simple;
	public Image m_SimplePanel;

	protected override void Start()
	{



		if (m_strName == "Course")
		{
			HelpCourse();
		}
		else
		{
			HelpCourse2();
		}

		// When animations are enabled, this queues "talk" after 0.5 seconds, followed by a looping
		// "talk3", on track 0.
		if ((m_Touch.IsAnimation() == true) && (m_Animation[0] != null))
		{
			m_Animation[0].state.AddAnimation(0, "talk", false, 0.5f);
			m_Animation[0].state.AddAnimation(0, "talk3", true, 0.0f);
		}

		base.Start();

	}


	protected override void Refresh()
	{
		if (m_strName == "Course2")
		{
			HelpCourse2();
		}
	}

	/// <summary>
	/// Only the Course2 page reacts; it stores the first checkbox as 1 or 0 in m_nConfig[8][0] and
	/// saves.
	/// </summary>
	public void OnCheckChanged()
	{
		if (m_strName != "Course2")
		{
			return;
		}
		if (m_bStart == true)
		{
			m_Touch.PlaySE(SE_IDX.OK);
		}
		User user = m_Touch.GetUser();
		int nValue = 0;
		if (m_Check[0].isOn == true)
		{
			nValue = 1;
		}
		user.m_nConfig[8][0] = nValue;
		m_Touch.SaveUser();
	}

	/// <summary>
	/// Same as OnCheckChanged, but for the second checkbox and m_nConfig[8][1].
	/// </summary>
	public void OnCheckChanged2()
	{
		if (m_strName != "Course2")
		{
			return;
		}
		if (m_bStart == true)
		{
			m_Touch.PlaySE(SE_IDX.OK);
		}
		User user = m_Touch.GetUser();
		int nValue = 0;
		if (m_Check[1].isOn == true)
		{
			nValue = 1;
		}
		user.m_nConfig[8][1] = nValue;
		m_Touch.SaveUser();
	}

	private void HelpCourse()
	{
		// These arrays run parallel to the buttons. Each level overwrites strF and m_strButton
		// together, so the hotkey shown on a button matches the key it answers to.
		string[] strTuto = { "説明編", "練習編", "実践編" };

		string[] strLow = { "基本練習", "英単語練習", "日本語練習" };
		string[] strMiddle = { "英単語練習", "日本語練習", "" };
		string[] strHigh = { "英文", "日本文", "" };

		string[] strF = { "(F)", "(J)", "(K)" };

		// Base y for levels 2 and 3, where buttons 0 and 1 and the close button 3 are stacked at y
		// 260, 170 and 80.
		int nOffsetY = 260;
		if (m_Touch.GetMenu(0) == 0)
		{
			// チュートリアル
			m_Text.text = "<color=#ffb6de>チュートリアル</color>";
			m_Text2.text = "色々な説明";
			m_PopText.text = "タッチタイプについて説明、練習します";
			m_PopText2.text = "まずは基本から！";
			m_Button[2].gameObject.SetActive(true);
			for (int cnt = 0; cnt < 3; cnt++)
			{
				m_ButtonText[cnt].text = strTuto[cnt] + ButtonKey(strF[cnt]);
				m_Button[cnt].image.sprite = m_Touch.GetButton2(1);
			}
			m_CloseButton.image.sprite = m_Touch.GetButton2(1);
			m_Image.sprite = m_Touch.GetItem(0);

			for (int cnt = 0; cnt < 3; cnt++)
			{
				m_strScene[cnt] = "Tuto";
			}
		}
		if (m_Touch.GetMenu(0) == 1)
		{
			// Level 1 moves K to button 1 and J to button 2, then swaps those two buttons'
			// positions.
			strF[1] = "(K)";
			strF[2] = "(J)";
			m_strButton[1] = "K";
			m_strButton[2] = "J";

			// 初級
			m_Text.text = "<color=#b0ed5f>初級コース</color>";
			m_Text2.text = "制限時間なしのやさしい練習";
			m_PopText.text = "ここでは制限時間なしの練習を行います";
			m_PopText2.text = "まず正確なタイピングを身につけましょう";
			m_Button[2].gameObject.SetActive(true);
			for (int cnt = 0; cnt < 3; cnt++)
			{
				m_ButtonText[cnt].text = strLow[cnt] + ButtonKey(strF[cnt]);
				m_Button[cnt].image.sprite = m_Touch.GetButton2(2);
			}
			SwapPosition(m_rtButton[1], m_rtButton[2]);
			m_CloseButton.image.sprite = m_Touch.GetButton2(2);
			m_Image.sprite = m_Touch.GetItem(1);
		}
		if (m_Touch.GetMenu(0) == 2)
		{
			strF[0] = "(J)";
			strF[1] = "(F)";
			m_strButton[0] = "J";
			m_strButton[1] = "F";

			// 中級
			m_Text.text = "<color=#80ecf1>中級コース</color>";
			m_Text2.text = "制限時間付き練習";
			m_PopText.text = "制限時間付きの練習です";
			m_PopText2.text = "タイピングのスピードを上げましょう";
			// Button 2 is hidden, but the loop still writes its label from the empty third
			// strMiddle entry.
			m_Button[2].gameObject.SetActive(false);
			for (int cnt = 0; cnt < 2; cnt++)
			{
				m_rtButton[cnt].localPosition = new Vector2(330.0f, nOffsetY - 90 * cnt);
			}
			m_rtButton[3].localPosition = new Vector2(330.0f, nOffsetY - 180);
			for (int cnt = 0; cnt < 3; cnt++)
			{
				m_ButtonText[cnt].text = strMiddle[cnt] + ButtonKey(strF[cnt]);
				m_Button[cnt].image.sprite = m_Touch.GetButton2(3);
			}
			SwapPosition(m_rtButton[0], m_rtButton[1]);
			m_CloseButton.image.sprite = m_Touch.GetButton2(3);
			m_Image.sprite = m_Touch.GetItem(2);
		}
		if (m_Touch.GetMenu(0) == 3)
		{
			strF[0] = "(J)";
			strF[1] = "(F)";
			m_strButton[0] = "J";
			m_strButton[1] = "F";

			// 上級
			m_Text.text = "<color=#f3c759>上級コース</color>";
			m_Text2.text = "長文の練習";
			m_PopText.text = "長文練習です";
			m_PopText2.text = "これであなたもタイプマスター！";
			m_Button[2].gameObject.SetActive(false);
			for (int cnt = 0; cnt < 2; cnt++)
			{
				m_rtButton[cnt].localPosition = new Vector2(330.0f, nOffsetY - 90 * cnt);
			}
			m_rtButton[3].localPosition = new Vector2(330.0f, nOffsetY - 180);
			// Only two labels are written here, since button 2 is hidden and strHigh has no third
			// entry.
			for (int cnt = 0; cnt < 2; cnt++)
			{
				m_ButtonText[cnt].text = strHigh[cnt] + ButtonKey(strF[cnt]);
				m_Button[cnt].image.sprite = m_Touch.GetButton2(4);
			}
			m_CloseButton.image.sprite = m_Touch.GetButton2(4);
			SwapPosition(m_rtButton[0], m_rtButton[1]);

			// 上級はランダム
			int nValue = Random.Range(0, 2);
			m_Image.sprite = m_Touch.GetItem(3 + nValue);


			for (int cnt = 0; cnt < 2; cnt++)
			{
				m_strScene[cnt] = "HighMenu";
			}
		}
	}

	/// <summary>
	/// Exchanges the two buttons' local positions; the layout loops above run first.
	/// </summary>
	private void SwapPosition(RectTransform rt, RectTransform rt2)
	{
		Vector2 vPos = rt.localPosition;
		rt.localPosition = rt2.localPosition;
		rt2.localPosition = vPos;
	}

	/// <summary>
	/// Wraps the hotkey in rich-text tags at size 24 in translucent white.
	/// </summary>
	private string ButtonKey(string s)
	{
		return "<size=24><color=#ffffffe0> " + s + "</color></size>";
	}



	private void HelpCourse2()
	{
		User user = m_Touch.GetUser();


		// Each checkbox is on only when its config value is exactly 1.
		m_Check[0].isOn = (user.m_nConfig[8][0] == 1 ? true : false);
		m_Check[1].isOn = (user.m_nConfig[8][1] == 1 ? true : false);

		// While m_nRewardLV[Achieve.SPEED] is 0 the challenge button is greyed out and its scene and
		// hotkey are cleared so it cannot start.
		if (user.m_nRewardLV[Achieve.SPEED] == 0)
		{
			m_PopText.text = "<color=#0000ff>レッスンクリアの合計回数が5回に達する</color>";
			m_PopText2.text = "をクリアするまで開放されません";
			m_Button[0].GetComponentInChildren<Image>().color
				= new Color(1.0f, 1.0f, 1.0f, 0.6f);
			Text text = m_Button[0].GetComponentInChildren<Text>();
			text.text = "挑戦<size=24> (F)</size>";
			text.color = new Color(0.5f, 0.5f, 0.5f, 0.6f);
			text.GetComponent<Outline>().enabled = false;

			m_strScene[0] = "";
			m_strButton[0] = "";
		}
		else
		{
			m_PopText.text = "世界最速を目指しましょう！";
			// The rank line appears only for a positive rank; otherwise it is cleared.
			if (user.m_nRank > 0)
			{
				m_PopText2.text = "現在" + (user.m_nRank).ToString() + "位にランクインしています";
			}
			else
			{
				m_PopText2.text = "";
			}
			m_PopText3.enabled = false;
			m_Image.enabled = false;
		}

		// FocusRank is reset to -1 on every call, including each Refresh.
		m_Touch.FocusRank = -1;
	}

	
}
