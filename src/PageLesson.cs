/*
 * Builds and runs a lesson-selection page. Start picks the course header from the menu pair
 * GetMenu(0)/GetMenu(1) and calls Lesson, which lays out up to fourteen lesson rows. RefreshClear
 * then reads the user's clear data, marks the cleared rows and sets m_nValidID, the highest lesson
 * index that a click or key press may open. Update plays a repeating effect over the visible
 * cleared rows when clear mark 1 is chosen, and maps keys to lessons and scroll steps. The record
 * button switches the rows into a record view, and the close button first returns from that view
 * to Lesson before it closes the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageLesson : PageAbstract
{
	/// <summary>
	/// Rows by lesson index 0..13, which Update maps to the keys "1".."9", "0", "A".."D".
	/// </summary>
	public GameObject[] m_gLesson = new GameObject[14];
	public Text[] m_TitleText = new Text[2];
	public Text m_Text;
	public Image[] m_Arrow = new Image[2];
	public Image m_Title;
	public ScrollRect m_ScrollRect;
	public Toggle m_Simple;
	public Image m_SimplePanel;

	bool m_bNormal = true;
	/// <summary>
	/// Filled by Lesson, so Lesson must run before RefreshClear or Record reads it.
	/// </summary>
	LessonNode[] m_LessonNode = new LessonNode[14];
	/// <summary>
	/// One past the last cleared lesson index; OnLessonClick accepts indices up to and including
	/// it.
	/// </summary>
	int m_nValidID;
	RectTransform m_rtScrollView;
	/// <summary>
	/// Clear-marker transforms of cleared rows, null for the rest; only non-null entries get the
	/// effect.
	/// </summary>
	RectTransform[] m_rtClear = new RectTransform[14];
	bool m_bCoolClear;
	bool m_bClearEffect;
	/// <summary>
	/// Time the effect last started or ended. Update starts a new run once 5 seconds have passed
	/// since it.
	/// </summary>
	float m_fClearTime;
	/// <summary>
	/// Row 0's clear marker, used as a probe to detect scrolling while the effect plays.
	/// </summary>
	RectTransform m_rtScrollPos;
	float m_fScrollY;
	Coroutine m_EffectCoroutine;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		// Clear mark 1 enables the cycling effect; this is read only here.
		if (m_Touch.GetUser().m_nClearMark == 1)
		{
			m_bCoolClear = true;
		}

		// Backdating by 3.5 s makes the first effect start about 1.5 s after the page opens,
		// against Update's 5 s gap.
		m_fClearTime = Time.time - 3.5f;
		m_EffectCoroutine = null;

		if (m_Touch.IsAnimation() && m_Animation[0] != null)
		{
			m_Animation[0].state.AddAnimation(0, "hi", true, 0.5f);
		}

		m_rtScrollView = m_ScrollRect.GetComponent<RectTransform>();
		Lesson();

		// The first course indexes these labels by GetMenu(1) directly; the other course shifts by
		// one, so GetMenu(1)=0 shows the second label.
		string[] aLv = { "基本練習", "英単語練習", "日本語練習" };
		if (m_Touch.GetMenu(0) == 1)
		{
			m_Title.sprite = m_Touch.GetLessonSprite(0);
			m_TitleText[0].text = "初級コース";
			m_TitleText[1].text = aLv[m_Touch.GetMenu(1)];
		}
		else
		{
			m_Title.sprite = m_Touch.GetLessonSprite(1);
			m_TitleText[0].text = "中級コース";
			m_TitleText[1].text = aLv[m_Touch.GetMenu(1) + 1];
		}

		base.Start();
	}

	public void OnLessonClick(int number)
	{
		if (!IsOK())
		{
			return;
		}

		// Lessons past m_nValidID stay locked.
		if (number > m_nValidID)
		{
			return;
		}

		// The effect is stopped before the Topic scene loads on top of this page.
		if (m_bClearEffect)
		{
			StopClearEffect();
		}

		m_Touch.SetMenu(number);
		m_Touch.PlaySE(SE_IDX.OK);
		m_Touch.Lesson = number;
		m_Touch.Step = 0;
		m_Touch.LoadScene = true;
		SceneManager.LoadSceneAsync("Topic", LoadSceneMode.Additive);
	}

	protected override void Refresh()
	{
		m_fClearTime = Time.time - 3.5f;
		RefreshClear();
	}

	public override void Update()
	{
		base.Update();
		if (!IsOK())
		{
			return;
		}

		if (m_bCoolClear)
		{
			// A run starts only if none is active, and then the timer restarts.
			if (!m_bClearEffect && (Time.time - m_fClearTime) > 5.0f)
			{
				m_EffectCoroutine = StartCoroutine(CoClearEffect());
				m_fClearTime = Time.time;
			}

			// If row 0's marker moved more than FADE_TIME vertically since the run began, the list
			// was scrolled, so the run is stopped and the new position becomes the baseline.
			if (m_bClearEffect && Mathf.Abs(m_rtScrollPos.position.y - m_fScrollY) > FADE_TIME)
			{
				StopClearEffect();
				m_fScrollY = m_rtScrollPos.position.y;
			}
		}

		if (m_Touch.GetMenu(0) == 2)
		{
			if (Input.GetKeyDown(KeyCode.PageUp))
			{
				m_ScrollRect.verticalNormalizedPosition = 1.0f;
			}
			if (Input.GetKeyDown(KeyCode.PageDown))
			{
				m_ScrollRect.verticalNormalizedPosition = 0.0f;
			}
			if (Input.GetKeyDown(KeyCode.UpArrow))
			{
				// Each arrow press moves one seventh of the scroll range and is clamped to 0..1.
				m_ScrollRect.verticalNormalizedPosition += 1.0f / 7.0f;
				if (m_ScrollRect.verticalNormalizedPosition > 1.0f)
				{
					m_ScrollRect.verticalNormalizedPosition = 1.0f;
				}
			}
			if (Input.GetKeyDown(KeyCode.DownArrow))
			{
				m_ScrollRect.verticalNormalizedPosition -= 1.0f / 7.0f;
				if (m_ScrollRect.verticalNormalizedPosition < 0.0f)
				{
					m_ScrollRect.verticalNormalizedPosition = 0.0f;
				}
			}
		}

		if (Input.inputString.Length == 0)
		{
			return;
		}

		// The position in this array is the lesson index: "1"→0, "0"→9, "D"→13.
		string[] sa = { "1", "2", "3", "4", "5", "6", "7",
						"8", "9", "0", "A", "B", "C", "D" };
		char c = Input.inputString[0];
		c = System.Char.ToUpper(c);
		string s = c.ToString();
		int i;
		for (i = 0; i < sa.Length; ++i)
		{
			// In the first course, any submenu except 0 has only seven lessons, so the search
			// stops at index 7. For example, "9" reaches i=7 before it matches, so it is ignored.
			if (m_Touch.GetMenu(0) == 1 && i >= 7
					&& m_Touch.GetMenu(1) != 0)
			{
				return;
			}

			if (s == sa[i])
			{
				OnLessonClick(i);
				return;
			}
		}
	}

	protected override void ButtonClick(int nSel)
	{
		if (nSel == 0)
		{
			// Lesson hides button 0 in the first course, so clicks there are ignored.
			if (!m_Button[nSel].gameObject.activeSelf)
			{
				return;
			}
			m_Touch.PlaySE(SE_IDX.OK);
			Record();
		}
	}

	protected override void OnCloseButtonClick()
	{
		if (m_bNormal)
		{
			base.OnCloseButtonClick();
		}
		else
		{
			m_Touch.PlaySE(SE_IDX.OK);
			Lesson();
		}
	}

	public void OnSimpleClearChanged()
	{
		// The sound plays only once m_bStart is set; the refresh and save run either way.
		if (m_bStart)
		{
			m_Touch.PlaySE(SE_IDX.OK);
		}

		RefreshClear();
		m_Touch.SaveUser();
	}

	void Lesson()
	{
		int i;
		string[] aMenu0 = {
			"ホームポジション右＋<F>",
			"ホームポジション左＋<J>",
			"<GH>＋<FJ>",
			"ホームポジション＋<GH> (復習)",
			"ホーム右上段＋<FJ>",
			"ホーム左上段＋<FJ>",
			"<RTYU>＋<FJ>",
			"中段＋上段 (復習)",
			"ホーム右下段＋<FJN>",
			"ホーム左下段＋<FJ>",
			"下段＋<FJ>",
			"中段＋下段 (復習)",
			"全段 (復習)",
			"数字、記号"
		};
		string[] aMenu1 = {
			"長さ２～３の英単語",
			"長さ３～４の英単語",
			"長さ４～５の英単語",
			"長さ５～６の英単語",
			"長さ６～７の英単語",
			"長さ７～８の英単語",
			"長さ８～９の英単語"
		};
		string[] aMenu2 = {
			"基本練習（スキップ可）",
			"基本練習２（スキップ可）",
			"語句の練習",
			"語句の練習２",
			"漢字混じりの言葉の練習",
			"漢字混じりの言葉の練習２",
			"漢字混じりの言葉の練習３"
		};
		string[] aMenu3 = {
			"英単語練習   50字／分",
			"英単語練習   70字／分",
			"英単語練習   90字／分",
			"英単語練習  110字／分",
			"英単語練習  130字／分",
			"英単語練習  150字／分",
			"英単語練習  170字／分",
			"英単語練習  190字／分",
			"英単語練習  210字／分",
			"英単語練習  230字／分",
			"英単語練習  250字／分",
			"英単語練習  270字／分  凄腕",
			"英単語練習  290字／分  達人",
			"英単語練習  320字／分  神"
		};
		string[] aMenu4 = {
			"日本語練習   60打／分",
			"日本語練習   80打／分",
			"日本語練習  100打／分",
			"日本語練習  120打／分",
			"日本語練習  140打／分",
			"日本語練習  160打／分",
			"日本語練習  180打／分",
			"日本語練習  200打／分",
			"日本語練習  220打／分",
			"日本語練習  240打／分",
			"日本語練習  260打／分",
			"日本語練習  280打／分  凄腕",
			"日本語練習  310打／分  達人",
			"日本語練習  340打／分  神"
		};
		// Labels for rows 9..13. For example, i=10 gives "レッスン 11 (A)".
		string[] aButton = { "0", "A", "B", "C", "D" };

		m_bNormal = true;
		m_Button[0].gameObject.SetActive(true);

		LessonNode node;

		Vector2 pos = new Vector2(-260, -8);
		Vector2 size = new Vector2(230, 74);
		Vector2 posButtonText = new Vector2(14.2f, 8);
		Vector2 posText = new Vector2(100, -1);

		for (i = 0; i < 14; ++i)
		{
			node = m_LessonNode[i] = m_gLesson[i].GetComponent<LessonNode>();

			// Row 0's marker becomes the scroll probe used by Update and CoClearEffect.
			if ((i) == 0)
			{
				m_rtScrollPos = node.rtClear;
			}

			node.rtButton.localPosition = pos;
			node.rtButton.sizeDelta = size;
			node.rtButtonText.localPosition = posButtonText;
			node.rtText.localPosition = posText;

			if (i < 9)
			{
				node.btn_text.text = "レッスン (" + (i + 1) + ")";
			}
			else
			{
				node.btn_text.text = "レッスン " + (i + 1) + " (" + aButton[i - 9] + ")";
			}

			if (m_Touch.GetMenu(0) == 1)
			{
				node.button.image.sprite = m_Touch.GetButton2(2);
			}
			else
			{
				node.button.image.sprite = m_Touch.GetButton2(3);
			}

			if (m_Touch.GetMenu(0) == 1)
			{
				// Rows 7..13 keep their old contents here; the next loop hides them.
				if (i == 7 && m_Touch.GetMenu(1) != 0)
				{
					break;
				}

				if (m_Touch.GetMenu(1) == 0)
				{
					node.text.text = aMenu0[i];
				}
				if (m_Touch.GetMenu(1) == 1)
				{
					node.text.text = aMenu1[i];
				}
				if (m_Touch.GetMenu(1) == 2)
				{
					node.text.text = aMenu2[i];
				}
			}
			else
			{
				if (m_Touch.GetMenu(1) == 0)
				{
					node.text.text = aMenu3[i];
				}
				if (m_Touch.GetMenu(1) == 1)
				{
					node.text.text = aMenu4[i];
				}
			}

			node.clear3.sprite = m_Touch.GetClear(i);
		}

		// Rows 7..13 are shown again for every other menu pair, because an earlier call may have
		// hidden them.
		for (i = 7; i < 14; ++i)
		{
			if (m_Touch.GetMenu(0) == 1 && m_Touch.GetMenu(1) != 0)
			{
				m_gLesson[i].SetActive(false);
			}
			else
			{
				m_gLesson[i].SetActive(true);
			}
		}

		// This clears stale markers before RefreshClear fills in the currently cleared rows.
		for (i = 0; i < 14; ++i)
		{
			m_rtClear[i] = null;
		}

		RefreshClear();

		if (m_Touch.GetMenu(0) == 1)
		{
			if (m_Touch.GetMenu(1) == 0)
			{
				m_Text.enabled = true;
			}
			else
			{
				m_Text.enabled = false;
			}

			for (i = 0; i < 2; ++i)
			{
				if (m_Touch.GetMenu(1) == 0)
				{
					m_Arrow[i].enabled = true;
				}
				else
				{
					m_Arrow[i].enabled = false;
				}
			}

			m_CloseButton.image.sprite = m_Touch.GetButton2(2);
			// The record button is hidden in the first course; the other course gets the course-3
			// sprites.
			m_Button[0].gameObject.SetActive(false);
		}
		else
		{
			m_Text.enabled = true;
			for (i = 0; i < 2; ++i)
			{
				m_Arrow[i].enabled = true;
			}

			m_Button[0].image.sprite = m_Touch.GetButton2(3);
			m_CloseButton.image.sprite = m_Touch.GetButton2(3);
		}
	}

	void Record()
	{
		int i;
		m_bNormal = false;
		m_Button[0].gameObject.SetActive(false);
		User user = m_Touch.GetUser();
		LessonNode node;
		LessonData data = null;

		Vector2 pos = new Vector2(-250, 0);
		Vector2 size = new Vector2(220, 74);
		Vector2 posButtonText = new Vector2(10, 0);
		Vector2 posText = new Vector2(80, -1);

		for (i = 0; i < 14; ++i)
		{
			node = m_LessonNode[i];

			node.rtButton.localPosition = pos;
			node.rtButton.sizeDelta = size;
			node.rtButtonText.localPosition = posButtonText;
			node.rtText.localPosition = posText;
			node.btn_text.text = "レッスン " + (i + 1);
			// This view reuses the same fourteen rows with tighter positions and a record sprite.
			node.button.image.sprite = m_Touch.GetButton2(BUTTON2_IDX.RECORD);
			// This drops the locked-row dimming that RefreshClear set.
			node.ResetAlpha();

			// Tables 3 and 4 belong to the second course, the same +3 offset that RefreshClear
			// uses.
			if (m_Touch.GetMenu(1) == 0)
			{
				data = user.m_LessonData[3][i];
			}
			if (m_Touch.GetMenu(1) == 1)
			{
				data = user.m_LessonData[4][i];
			}

			string s = "";

			// A positive nData is shown with its date; otherwise a zero placeholder is shown.
			if (data.nData > 0)
			{
				if (m_Touch.GetMenu(1) == 0)
				{
					s = C.sprintf("%4d文字／分"
						+ "   %4d年%2d月%2d日",
						data.nData, data.time.Year,
						data.time.Month, data.time.Day);
				}
				if (m_Touch.GetMenu(1) == 1)
				{
					s = C.sprintf("%4d打鍵数／分"
						+ "   %4d年%2d月%2d日",
						data.nData, data.time.Year,
						data.time.Month, data.time.Day);
				}

				node.text.text = s;
			}
			else
			{
				if (m_Touch.GetMenu(1) == 0)
				{
					node.text.text = "   0文字／分   ----　--　--　";
				}
				if (m_Touch.GetMenu(1) == 1)
				{
					node.text.text = "   0打鍵数／分   ----　--　--　";
				}
			}
		}
	}

	void RefreshClear()
	{
		int i;
		m_nValidID = 0;
		User user = m_Touch.GetUser();
		LessonData data = null;

		for (i = 0; i < 14; ++i)
		{
			LessonNode node = m_LessonNode[i];

			if (m_Touch.GetMenu(0) == 1)
			{
				if (i == 7 && m_Touch.GetMenu(1) != 0)
				{
					break;
				}

				// The first course reads tables 0..2 by submenu, and the other course reads tables
				// from 3 by submenu.
				data = user.m_LessonData[m_Touch.GetMenu(1)][i];
			}
			else
			{
				data = user.m_LessonData[m_Touch.GetMenu(1) + 3][i];
			}

			if (data.nClear > 0)
			{
				// This is overwritten at each cleared row, so a gap does not lower it. If rows 0
				// and 2 are cleared, it becomes 3.
				m_nValidID = i + 1;

				// The user's clear mark chooses which SetClear flags are turned on.
				if (user.m_nClearMark == 0)
				{
					node.SetClear(true, false, false, false);
				}

				if (user.m_nClearMark == 1)
				{
					node.SetClear(false, true, false, false);
				}

				if (user.m_nClearMark == 2)
				{
					node.SetClear(false, false, true, true);
				}

				node.SetAlpha(1.0f);
				m_rtClear[i] = node.rtClear;
			}
			else
			{
				// This compares against the value found so far. If only row 0 is cleared (value
				// 1), row 1 resets to normal alpha and row 2 onward is dimmed to 0.7.
				if (i > m_nValidID)
				{
					node.SetAlpha(0.7f);
				}
				else
				{
					node.ResetAlpha();
				}
				node.SetClear(false, false, false, false);
			}
		}

		// In the first course with submenu 2, rows 0..2 are always open at full alpha, and a floor
		// of 2 lets index 2 be clicked.
		if (m_Touch.GetMenu(0) == 1 && m_Touch.GetMenu(1) == 2)
		{
			if (m_nValidID < 2)
			{
				m_nValidID = 2;
			}

			for (i = 0; i < 3; ++i)
			{
				m_LessonNode[i].SetAlpha(1.0f);
			}
		}
	}

	IEnumerator CoClearEffect()
	{
		m_bClearEffect = true;
		m_fScrollY = m_rtScrollPos.position.y;
		// Converts the scroll view's height into world space so that it can be compared with
		// marker positions.
		Vector3 size = m_Canvas.transform.TransformPoint(
							new Vector3(0, m_rtScrollView.sizeDelta.y,
									0));

		for (int i = 0; i < 14; ++i)
		{
			if (m_rtClear[i] != null)
			{
				// Markers above 3.8 or below 3.8 minus the converted height plus FADE_TIME are
				// treated as off-screen and skipped.
				if (m_rtClear[i].position.y > 3.8f
						|| m_rtClear[i].position.y
						< 3.8f - size.y + FADE_TIME)
				{
					continue;
				}
				EfkPlayer.Slot = 4;
				EfkPlayer.Scale = 0.6f;
				EfkPlayer.Speed = 0.6f;
				EfkPlayer.Play(4, m_rtClear[i].position);
				// Each played marker is followed by a 0.8 s pause before the next one.
				yield return new WaitForSeconds(0.8f);
			}
		}

		m_bClearEffect = false;
		// Restarting the timer when the run ends spaces runs 5 s apart.
		m_fClearTime = Time.time;
	}

	/// <summary>
	/// Used when the list scrolls and before a lesson opens; it also resets the timer and stops all
	/// playing effects.
	/// </summary>
	void StopClearEffect()
	{
		m_bClearEffect = false;
		m_fClearTime = Time.time;
		if (m_EffectCoroutine != null)
		{
			StopCoroutine(m_EffectCoroutine);
		}
		EfkPlayer.StopAll();
	}
}
