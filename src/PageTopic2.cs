/*
 * Builds the result page shown after a typing exercise, from the My.Type result of the previous
 * page, whether m_Touch.Clear is set, and the first menu value. Awake picks HelpTopic2 or
 * HelpTopic3 by page name to set up images, buttons and result texts, then one of SetLowMsg,
 * SetMiddleMsg or SetHighMsg writes the two message lines. Start queues Spine animations for a
 * clear or a failure, and OnShowComplete saves the record through SaveData. m_Touch.Step is shared
 * state counting consecutive clears: HelpTopic2 increments it, the message methods read it, and
 * OnShowComplete resets it. Looping tweens kept in m_DoTween are killed in OnHideComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PageTopic2 : PageAbstract
{
	public Text[]			m_ResultText = new Text[7];
	public Text[]			m_Message = new Text[2];
	public GameObject		m_Low;
	public GameObject		m_Middle;
	public Image			m_Result;
	public Image[]			m_Image;
	public MyEffekseer		m_ClearEffect;

	/// <summary>
	/// Four slots for long-looping tweens: slot 0 is the fade of image 0, slot 1 a rocking
	/// rotation, and slots 2 and 3 the new-record fade and scale. The short 0.3 s pulses are not
	/// stored.
	/// </summary>
	Tweener[]				m_DoTween;
	RectTransform[]         m_rtResultText = new RectTransform[3];
	RectTransform[]			m_rtImage;

	protected override void Awake()
	{
		base.Awake();
		// Parallel to m_Image, so a null image leaves a null entry at the same index.
		m_rtImage = new RectTransform[m_Image.Length];
        for (int i = 0; i < m_Image.Length; i++) {
			if (m_Image[i] != null) m_rtImage[i] = m_Image[i].GetComponent<RectTransform>();
		}

		// Slots are cleared before the HelpTopic methods fill some of them, so OnHideComplete can
		// test each one for null.
		m_DoTween = new Tweener[4];
        for (int i = 0; i < 4; i++) {
			m_DoTween[i] = null;
		}

		// The previous page ran the exercise and holds its result.
		My.Type type = m_Touch.GetPrevPage(this).GetMyType();

		// Only the name "Topic2" takes the lesson layout; any other name takes the high-speed
		// layout, which reads page 2 as a PageHighMenu.
		if (m_strName == "Topic2") {
			HelpTopic2(type);
		}
		else {
			HelpTopic3(type);
		}

		// This runs after HelpTopic2 has incremented Step for a clear, so Step already counts this
		// clear: a third consecutive lesson clear makes Step 3 and plays sound 3.
		if (m_Touch.GetMenu(0) == 1) { // 基本レッスン
			SetLowMsg(type);
			if (m_Touch.Clear && m_Touch.Step >= 3)
				m_Touch.PlaySE(3);
		}
		if (m_Touch.GetMenu(0) == 2) { // 実践レッスン
			SetMiddleMsg(type);
			if (m_Touch.Clear && m_Touch.Step >= 3)
				m_Touch.PlaySE(3);
		}
		// High speed has no streak, so every clear plays the sound.
		if (m_Touch.GetMenu(0) == 3) { // ハイスピード
			SetHighMsg(type);
			if (m_Touch.Clear)
				m_Touch.PlaySE(3);
		}
	}

	protected override void Start()
	{
		// On a clear, track 0 of the first skeleton queues a jump, two waves and a looping wave,
		// and the second skeleton claps. On a failure, the second Spine object replaces the first
		// and loops a crying animation.
		if (m_Touch.Clear) {
			if (m_Touch.IsAnimation() && m_Animation[0] != null) {
				m_Animation[0].state.AddAnimation(0, "jump2", false, FADE_TIME);
				m_Animation[0].state.AddAnimation(0, "wave3", false, 0.7f);
				m_Animation[0].state.AddAnimation(0, "wave3", false, 0);
				m_Animation[0].state.AddAnimation(0, "wave2", true, 0);
			}
			if (m_Touch.IsAnimation() && m_Animation[1] != null) {
				m_Animation[1].state.AddAnimation(0, "clap", true, 0.3f);
			}
		}
		else {
			if (m_Spine[0] != null) m_Spine[0].SetActive(false);
			if (m_Spine[1] != null) {
				m_Spine[1].SetActive(true);
				// m_Animation[0] is repointed so that the animation call below drives the skeleton
				// that is now visible.
				m_Animation[0] = m_Spine[1].GetComponent<Spine.Unity.SkeletonAnimation>();
			}
			if (m_Touch.IsAnimation() && m_Animation[0] != null) {
				m_Animation[0].state.AddAnimation(0, "cry", true, 0.3f);
			}
			if (m_Spine.Length >= 3 && m_Spine[2] != null) m_Spine[2].SetActive(false);
		}
		base.Start();
	}

	protected override void OnShowComplete()
	{
		base.OnShowComplete();
		if (m_Touch.Clear) {
			My.Type type = m_Touch.GetPrevPage(this).GetMyType();
			// SaveData reads Step >= 3 to count a finished lesson, so Step must be reset only
			// after saving.
			SaveData(type);
			// A Step of 1 or 2 is kept so the next clear continues the streak; any failure
			// restarts it from 0.
			if (m_Touch.Step >= 3) m_Touch.Step = 0;
			m_ClearEffect.Play();
		}
		else {
			m_Touch.Step = 0;
		}
	}

	public override void OnHideComplete()
	{
        for (int i=0 ; i<4 ; i++) {
			// These tweens loop up to 100 times, so they are killed before the page finishes
			// hiding.
			if(m_DoTween[i] != null) m_DoTween[i].Kill();
		}
		base.OnHideComplete();
	}

	protected override void ButtonClick(int nSel)
	{
		if (!IsOK()) return;
		m_Touch.PlaySE(SE_IDX.OK);
		// Only button 0 acts: it replays the previous page and hides this one.
		if (nSel == 0) {
			m_Touch.GetPrevPage(this).Play();
			Hide();
		}
	}

	void HelpTopic2(My.Type type)
	{
		// Stores the current menu as the last menu; after a third clear this is overwritten below
		// with an advanced third value.
		m_Touch.SetLastMenu(m_Touch.GetMenu(0), m_Touch.GetMenu(1), m_Touch.GetMenu(2));
		User user = m_Touch.GetUser();

		if (m_Touch.Clear) {
			// Incremented before the message methods run, so they see this clear counted.
			++m_Touch.Step;

			m_Result.gameObject.SetActive(true);
			m_Image[0].gameObject.SetActive(true);
			// Fades image 0 in 2 s legs, back and forth, for up to 100 loops.
			m_DoTween[0] = m_Image[0].DOFade(1, 2).SetLoops(100, LoopType.Yoyo);
            for (int i=1 ; i<4 ; i++) {
				m_Image[i].gameObject.SetActive(false);
			}

            for (int i = 0; i < 3; i++) {
				m_rtResultText[i] = m_ResultText[i].GetComponent<RectTransform>();
			}
			RectTransform rtResult = m_Result.GetComponent<RectTransform>();

			if (m_Touch.GetMenu(0) == 1) { // 基本レッスン
				m_Button[0].image.sprite = m_Touch.GetButton2(2);
				m_CloseButton.image.sprite = m_Touch.GetButton2(2);
				m_Low.SetActive(true);
				m_Middle.SetActive(false);
				m_ResultText[0].text = "正確さ " + type.GetPer().ToString() + "％";
				string strKey = m_Touch.GetWeakKey();
				// An empty weak-key string shows text 3 alone. With second menu 2 and Global.rome
				// off, the key is shown as-is in text 2; otherwise it is shown uppercased in text
				// 1.
				if (strKey.Length == 0) {
					m_ResultText[3].enabled = true;
					m_ResultText[1].enabled = false;
					m_ResultText[2].enabled = false;
				}
				else if (m_Touch.GetMenu(1) == 2 && !Global.rome) {
					m_ResultText[1].enabled = false;
					m_ResultText[2].enabled = true;
					m_ResultText[2].text = strKey;
				}
				else {
					m_ResultText[1].enabled = true;
					m_ResultText[2].enabled = false;
					m_ResultText[1].text = strKey.ToUpper();
				}
			}
			if (m_Touch.GetMenu(0) == 2) { // 実践レッスン
				m_Button[0].image.sprite = m_Touch.GetButton2(3);
				m_CloseButton.image.sprite = m_Touch.GetButton2(3);
				m_Low.SetActive(false);
				m_Middle.SetActive(true);
				if (m_Touch.GetMenu(1) == 0) {
					m_ResultText[4].text = type.GetSpeed().ToString() + "文字／分";
				}
				else {
					m_ResultText[4].text = "打鍵数 " + type.GetSpeed().ToString() + "／分";
				}
				m_ResultText[5].text = "ミス  " + type.Miss().ToString();
				m_ResultText[6].text = "訂正回数  " + type.BsCount().ToString();
				// The new-record badge appears only in the practical lesson branch of this method;
				// IsNewRecord returns false for basic lessons anyway.
				if (IsNewRecord(type)) {
					m_Image[4].gameObject.SetActive(true);
					// Pulses twice in 0.3 s legs, then DoNewComplete starts the slower 1 s loops
					// that are stored for killing.
					m_Image[4].DOFade(1, 0.3f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(DoNewComplete);
					m_rtImage[4].DOScale(new Vector2(1.02f, 1.02f), 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
				}
			}
			// On the third clear, button 1 takes over as the close button with a "Return" label
			// and m_Button[1] is emptied, so the replay button is hidden.
			if(m_Touch.Step >= 3) {
				m_Image[3].gameObject.SetActive(true);
                m_DoTween[1] = m_rtImage[3].DOLocalRotate(new Vector3(0, 0, -5), 3, RotateMode.Fast).SetLoops(100, LoopType.Yoyo).SetEase(Ease.Linear);
				m_Button[0].gameObject.SetActive(false);
				m_Button[1].gameObject.SetActive(true);
				m_CloseButton.gameObject.SetActive(false);
                m_CloseButton = m_Button[1];
                m_Button[1] = null;
				int clear = 0;
				if (m_Touch.GetMenu(0) == 1) { // 基本レッスン
					m_CloseButton.image.sprite = m_Touch.GetButton2(2);
                    if (m_Touch.GetMenu(1) == 0) {
                        clear = 13;
                    } else {
                        clear = 6;
                    }
				}
				if (m_Touch.GetMenu(0) == 2) { // 実践レッスン
					m_CloseButton.image.sprite = m_Touch.GetButton2(3);
                    clear = 13;
				}
				// Advances the third menu value by one, capped at clear. For example, index 4
				// becomes 5, while index 13 in a practical lesson stays 13.
				int next = m_Touch.GetMenu(2) + 1;
				if (next > clear) next = clear;
				m_Touch.SetLastMenu(m_Touch.GetMenu(0), m_Touch.GetMenu(1), next);
				m_CloseButton.onClick.AddListener(OnCloseButtonClick);
				m_strButton[0] = "";
				m_strClose = "Return";
				return;
			}
		}
		else {
			// On a failure, the result panel and image 0 are hidden and images 1 and 2 are shown.
			// Image 2 slides to (30, 520) over 1.6 s after FADE_TIME.
			m_Result.gameObject.SetActive(false);
			m_Image[0].gameObject.SetActive(false);
            for (int i = 1; i < 3; i++) {
				m_Image[i].gameObject.SetActive(true);
			}
			if (m_Touch.GetMenu(0) == 1) { // 基本レッスン
				m_Button[0].image.sprite = m_Touch.GetButton2(2);
				m_CloseButton.image.sprite = m_Touch.GetButton2(2);
			}
			if (m_Touch.GetMenu(0) == 2) { // 実践レッスン
				m_Button[0].image.sprite = m_Touch.GetButton2(3);
				m_CloseButton.image.sprite = m_Touch.GetButton2(3);
			}
            m_Image[2].GetComponent<RectTransform>().DOLocalMove(new Vector2(30, 520), 1.6f).SetDelay(FADE_TIME).SetEase(Ease.OutCubic);
		}
	}

	/// <summary>
	/// Follow-up loop for the practical-lesson badge (image 4), stored in slots 2 and 3 so
	/// OnHideComplete kills it.
	/// </summary>
	void DoNewComplete()
	{
        m_DoTween[2] = m_Image[4].DOFade(1, 1).SetEase(Ease.Linear).SetLoops(100, LoopType.Yoyo);
        m_DoTween[3] = m_rtImage[4].DOScale(Vector2.one, 1).SetLoops(100, LoopType.Yoyo).SetEase(Ease.Linear);
	}

	/// <summary>
	/// The same follow-up for the high-speed badge (image 5), started from HelpTopic3.
	/// </summary>
	void DoNewComplete2()
	{
        m_DoTween[2] = m_Image[5].DOFade(1, 1).SetEase(Ease.Linear).SetLoops(100, LoopType.Yoyo);
        m_DoTween[3] = m_rtImage[5].DOScale(Vector2.one, 1).SetLoops(100, LoopType.Yoyo).SetEase(Ease.Linear);
	}

	void HelpTopic3(My.Type type)
	{
		// The third menu value is taken from the Tab of the high-speed menu page rather than from
		// GetMenu(2).
		PageHighMenu menu = (PageHighMenu)m_Touch.GetPage(2);
		m_Touch.SetLastMenu(m_Touch.GetMenu(0) , m_Touch.GetMenu(1), menu.Tab);

		if (m_Touch.Clear) {
			m_Result.gameObject.SetActive(true);
            for (int i = 0; i < 2; i++) {
				m_Image[i].gameObject.SetActive(true);
			}
			// Image 0 rocks toward -5 degrees in 3 s legs; the tween is stored in slot 1.
			m_DoTween[1] = m_rtImage[0].DOLocalRotate(new Vector3(0, 0, -5), 3, RotateMode.Fast).SetLoops(100, LoopType.Yoyo).SetEase(Ease.Linear);
            for (int i = 2; i < 5; i++) {
				m_Image[i].gameObject.SetActive(false);
			}

            for (int i = 0; i < 3; i++) {
				m_rtResultText[i] = m_ResultText[i].GetComponent<RectTransform>();
			}

			// The same GetHighClearID result picks the trophy here and the first message line in
			// SetHighMsg.
			int id = m_Touch.GetHighClearID(type.GetSpeed());
			m_Image[1].sprite = m_Touch.GetTrophy(id);
			if (m_Touch.GetMenu(1) == 0) {
				m_ResultText[0].text = type.GetSpeed().ToString() + "文字／分";
			}
			else {
				m_ResultText[0].text = "打鍵数 " + type.GetSpeed().ToString() + "／分";
			}
			m_ResultText[1].text = "訂正回数 " + type.BsCount().ToString();
			m_ResultText[2].text = "正確さ " + type.GetPer().ToString() + "％";
			if (IsNewRecord(type)) {
				m_Image[5].gameObject.SetActive(true);
				m_Image[5].DOFade(1, 0.3f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(DoNewComplete2);
				m_rtImage[5].DOScale(new Vector2(1.02f, 1.02f), 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
			}
		}
		else {
			m_Result.gameObject.SetActive(false);
            for (int i = 0; i < 2; i++) {
				m_Image[i].gameObject.SetActive(false);
			}
			m_Image[2].gameObject.SetActive(true);
			// With integer arguments Range excludes 2, so this is a coin flip between image 3 and
			// image 4.
			if (UnityEngine.Random.Range(0, 2) == 0) {
				m_Image[3].gameObject.SetActive(true);
			}
			else {
				m_Image[4].gameObject.SetActive(true);
			}
		}
	}

	void SetLowMsg(My.Type type)
	{
		int hit = type.Hit();
		int miss = type.Miss();
		int count = type.GetCount();

		// Accuracy as a truncated percentage. For example, 40 hits and 2 misses give 95, which
		// selects the second message when CheckPer is at most 95.
		int per = (int)(((float)hit - miss) / hit * 100.0f);
		int checkper = type.CheckPer;
		string[] strMsg1 = { "まさに正確なタイピングです", "ミスの少ないすばらしいタイピングです", "なかなかのタイピングです" };
		if (per >= checkper) {
			if (per == 100) {
				m_Message[0].text = strMsg1[0];
			}
			else if (per >= 95 && per < 100) {
				m_Message[0].text = strMsg1[1];
			}
			else {
				m_Message[0].text = strMsg1[2];
			}
		}
		else if (miss <= (count / 2)) {
			m_Message[0].text = "ミスが目立ちます";
		}
		else {
			m_Message[0].text = "ミスだらけです";
		}

		string[] strMsg2 = { "あと2回連続でクリアーして下さい", "あと1回クリアーして下さい", "練習を繰り返して下さい", "最初に戻ります" };
		// On a clear, the second line counts down the streak: Step 1 and 2 give the remaining
		// clears, and 3 or more names the lesson 1-based as Lesson + 1. On a failure, Step 0 asks
		// for more practice and higher steps say it returns to the start.
		if (m_Touch.Clear) {
			if (m_Touch.Step == 1) m_Message[1].text = strMsg2[0];
			if (m_Touch.Step == 2) m_Message[1].text = strMsg2[1];
			if (m_Touch.Step >= 3) m_Message[1].text = "レッスン" + (m_Touch.Lesson + 1).ToString() + "合格です";
		}
		else {
			if (m_Touch.Step == 0) m_Message[1].text = strMsg2[2];
			if (m_Touch.Step == 1) m_Message[1].text = strMsg2[3];
			if (m_Touch.Step >= 2) m_Message[1].text = strMsg2[3];
		}
	}

	void SetMiddleMsg(My.Type type)
	{
		int miss = type.Miss();
		int count = type.GetCount();
		int fix = type.BsCount();
		int checkmiss = type.CheckMiss;
		// A single 0-or-1 draw picks between alternative phrasings for both message lines.
		int rnd = UnityEngine.Random.Range(0,2);
		if (miss <= checkmiss) {
			if (miss == 0) {
				if (fix == 0) {
					m_Message[0].text = "まさに正確なタイピングです！";
				}
				else if (fix < 3){
					m_Message[0].text = (rnd == 0) ? "とてもいい感じです" : "すぱらしいタイピングです";
				}
				else {
					m_Message[0].text = (rnd == 0) ? "なかなかのタイピングです" : "いい感じですよ";
				}
			}
			else if (miss <= 1) {
				m_Message[0].text = (rnd == 0) ? "とてもいい感じです" : "すぱらしいタイピングです";
			}
			else {
				m_Message[0].text = "なかなかのタイピングです";
			}

			// The correction count can replace the miss-based message.
			if (fix >= 10 && fix < count / 2) {
				m_Message[0].text = (rnd == 0) ? "入力ミスが少し目立ちます" : "もう少し正確さを意識していきましょう";
			}
			else if (fix >= count / 2 && fix < count) {
				m_Message[0].text = "入力ミスが目立ちます";
			}
			else if (fix >= count) {
				m_Message[0].text = "もっと正確さを意識して練習しましょう";
			}
		}
		else if (miss <= count / 2) {
			m_Message[0].text = (rnd == 0) ? "ミスを減らしていきましょう" : "ミスしたらBack Spaceキーで修正しましょう";
		}
		else {
			m_Message[0].text = (rnd == 0) ? "ミスが多すぎます" : "ミスしたらBack Spaceキーで修正しましょう";
		}

		if (m_Touch.Clear) {
			if (m_Touch.Step == 1) m_Message[1].text = (rnd == 0) ? "あと2回連続でクリアして下さい" : "もう2回ステップをクリアしましょう";
			if (m_Touch.Step == 2) m_Message[1].text = (rnd == 0) ? "あと1回クリアして下さい" : "もう1回クリアすれば合格です";
			if (m_Touch.Step >= 3) {
				if (rnd == 0) {
					m_Message[1].text = "レッスン" + (m_Touch.Lesson + 1).ToString() + "合格です";
				}
				else {
					m_Message[1].text = "レッスン" + (m_Touch.Lesson + 1).ToString() + "を合格しました";
				}
			}
		}
		else {
			// A timeout replaces whichever first line was chosen above.
			if (m_Touch.Timeout) {
				m_Message[0].text = (rnd == 0) ? "時間切れです" : "制限時間をオーバーしました";
			}
			if (m_Touch.Step == 0) m_Message[1].text = "練習を繰り返して下さい";
			if (m_Touch.Step == 1) m_Message[1].text = "最初に戻ります";
			if (m_Touch.Step >= 2) m_Message[1].text = "最初に戻ります";
		}
	}

	void SetHighMsg(My.Type type)
	{
		// A failed high-speed run gets fixed advice split over both lines, with no grading.
		if (!m_Touch.Clear) {
			m_Message[0].text = "入力ミスしたらBack Spaceキーで戻って";
			m_Message[1].text = "修正しましょう";
			return;
		}

		// Ids 0 to 3 set the first line; any other id leaves it as it was.
		int id = m_Touch.GetHighClearID(type.GetSpeed());
		switch (id) {
		case 0: m_Message[0].text = "これはもはや神速の域！"; break;
		case 1: m_Message[0].text = "入力速度はかなりの速さです！"; break;
		case 2: m_Message[0].text = "入力速度はいい感じです"; break;
		case 3: m_Message[0].text = "もう少し入力速度を上げてみましょう"; break;
		}

		// The second line joins a connective chosen by id to a phrase for the accuracy band: below
		// 50, 85, 95 or 100, or exactly 100. For example, id 3 with 90 gives "それと" plus the
		// 95-band phrase.
		int per = type.GetPer();
		string str = "";
		if (per < 50) {
			if (id <= 2) str = "ですが";
			if (id == 3) str = "それと";
			str += "入力ミスが多すぎます";
		}
		else if (per < 85) {
			if (id <= 1) str = "ただし";
			if (id == 2) str = "あとは";
			if (id == 3) {
				str = "それと";
				str += "入力ミスを減らすように気をつけて";
			}
			else {
				str += "入力ミスをもっと少なくしましょう";
			}
		}
		else if (per < 95) {
			if (id <= 2) str = "あとは";
			if (id == 3) {
				str = "それと";
				str += "正確さももう少し上がるといいですね";
			}
			else {
				str += "正確さをもっと上げてみましょう";
			}
		}
		else if (per < 100) {
			if (id <= 2) str = "それに";
			else str = "ただし";
			str += "入力ミスが少なくていいですね";
		}
		else {
			if (id <= 2) str = "それに加えて";
			else str = "ですが";
			str += "正確さが完璧です";
		}

		m_Message[1].text = str;
	}

	bool IsNewRecord(My.Type type)
	{
		// Only practical lessons and high speed have a record to compare with. A stored value of 0
		// means no earlier record, so a first clear is never flagged. This is called in Awake,
		// before SaveData stores the new speed.
		if (!m_Touch.Clear) return false;
		LessonData data = null;
		User user = m_Touch.GetUser();
		if (m_Touch.GetMenu(0) == 2) {
			if (m_Touch.GetMenu(1) == 0) data = user.m_LessonData[(int)User.LESSON_TYPE.MIDDLE1][m_Touch.Lesson];
			if (m_Touch.GetMenu(1) == 1) data = user.m_LessonData[(int)User.LESSON_TYPE.MIDDLE2][m_Touch.Lesson];
		}
		if (m_Touch.GetMenu(0) == 3) {
			// HighMenu and HighMenu2 index the high-speed tables, read through this.Touch.
			if (m_Touch.GetMenu(1) == 0) data = user.m_HighData[this.Touch.HighMenu][this.Touch.HighMenu2];
			if (m_Touch.GetMenu(1) == 1) data = user.m_HighData2[this.Touch.HighMenu][this.Touch.HighMenu2];
		}
		if (data == null) return false;
		if (data.nData == 0) return false;
		if (type.GetSpeed() > data.nData) {
			return true;
		}
		return false;
	}

	void SaveData(My.Type type)
	{
		// Nothing is saved on a failure or while m_Touch.Ready is set.
		if (!m_Touch.Clear) return;
		if (m_Touch.Ready) return;
		LessonData data = null;
		User user = m_Touch.GetUser();
		if (m_Touch.GetMenu(0) == 1) {
			if (m_Touch.GetMenu(1) == 0) data = user.m_LessonData[(int)User.LESSON_TYPE.LOW1][m_Touch.Lesson];
			if (m_Touch.GetMenu(1) == 1) data = user.m_LessonData[(int)User.LESSON_TYPE.LOW2][m_Touch.Lesson];
			if (m_Touch.GetMenu(1) == 2) data = user.m_LessonData[(int)User.LESSON_TYPE.LOW3][m_Touch.Lesson];
		}
		if (m_Touch.GetMenu(0) == 2) {
			if (m_Touch.GetMenu(1) == 0) data = user.m_LessonData[(int)User.LESSON_TYPE.MIDDLE1][m_Touch.Lesson];
			if (m_Touch.GetMenu(1) == 1) data = user.m_LessonData[(int)User.LESSON_TYPE.MIDDLE2][m_Touch.Lesson];
		}
		if (m_Touch.GetMenu(0) == 3) {
			if (m_Touch.GetMenu(1) == 0) data = user.m_HighData[this.Touch.HighMenu][this.Touch.HighMenu2];
			if (m_Touch.GetMenu(1) == 1) data = user.m_HighData2[this.Touch.HighMenu][this.Touch.HighMenu2];
		}
		if (data == null) return;

		int speed = type.GetSpeed();
		// The best speed is replaced only by a strictly faster one, with the current local time.
		if (speed > data.nData) {
			data.nData = speed;
			data.time = System.DateTime.Now;
		}

		// A high-speed clear always counts; a lesson counts only when the streak of three is
		// complete.
		if (m_Touch.GetMenu(0) == 3) {
			++data.nClear;
		}
		else if (m_Touch.Step >= 3) {
			++data.nClear;
		}

		// アチーブメント処理
		int index = m_Touch.CheckAchieve();
		if (index != -1) m_Touch.Notice(index);

		m_Touch.SaveUser();
	}
}
