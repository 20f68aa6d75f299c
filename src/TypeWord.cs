/*
 * Runs one line of a typing exercise: it holds a target string, either given or built from random
 * words, and checks typed characters against it, drawn in one of three modes. MODE1 shows the
 * typed text in rows of 20 characters with mistakes in red. MODE2 shows one rich-text line with
 * the typed part coloured. MODE3 shows one sprite per character, animated with DOTween. Update
 * reads buffered keyboard input each frame and repeats Backspace while it is held, and Reaction
 * handles one character at a time. Both move m_nNow and record each position's result in m_nCheck
 * and m_strInputTbl, and RefreshInput redraws from that shared state.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using DG.Tweening;

public class TypeWord : My.Type
{
	/// <summary>
	/// Holds the most recent sequence built by Reaction. Each key press replaces it, and it is
	/// killed when the line ends.
	/// </summary>
	Sequence			m_Sequence;
	/// <summary>
	/// When true, Update lowercases input and drives the keyboard hint effect, which starts after 2
	/// s with no input and moves to the next expected character.
	/// </summary>
	bool				m_bMiddle = true;

	Size				m_sizeChar;					// 文字のサイズ
	int					m_nUpDown;

	/// <summary>
	/// Each entry is comma-separated and only its first field is used as a word. m_WordInfo gives
	/// an index into this array (nID) and the length counted toward the line (nLength). SetWord
	/// must run before InitString is given an empty string.
	/// </summary>
	string[]			m_strWord;
	SortInfo[]			m_WordInfo;
	bool				m_bTranslate;

	/// <summary>
	/// Time the MODE3 line was completed. Zero means no finish is pending, and Finish waits 0.4 s
	/// after it.
	/// </summary>
	float				m_fFinishTime;
	/// <summary>
	/// Set once Finish has run. After that, Reaction returns false until Reset clears it.
	/// </summary>
	bool				m_bFinish;

	/// <summary>
	/// BLACK and the _D variants are used when m_bDefaultColor is true, and their counterparts when
	/// it is false.
	/// </summary>
	Color BLACK = new Color    (0.0f,  0.0f,  0.0f,  0.7529412f);
	Color WHITE = new Color    (1.0f,  1.0f,  1.0f,  0.7529412f);
	Color BLUE = new Color     (0.0f,  0.0f,  1.0f,  0.7529412f);
	Color CYAN = new Color     (0.0f,  1.0f,  1.0f,  0.7529412f);
	Color RED = new Color      (1.0f,  0.5019608f,  0.5019608f,  0.7529412f);
	Color RED_D = new Color    (1.0f,  0.0f,  0.0f,  0.7529412f);
	Color OVER = new Color     (0.5f,  1.0f,  1.0f,  0.7529412f);
	Color OVER_D = new Color   (0.1f,  0.8f,  0.8f,  0.7529412f);
	/// <summary>
	/// Recomputed in the MODE3 branch of Refresh and used to tint correctly typed characters.
	/// </summary>
	Color CHANGE = new Color   (0.627451f,  0.627451f,  0.627451f,  1.0f);

	bool				m_bFive = true;
	/// <summary>
	/// Target scale of the shrink-and-restore pulse that Reaction plays on a pressed character.
	/// </summary>
	Vector2 SMALL = new Vector2(0.9f, 0.9f);
	RectTransform		m_rtImageBar;

	/// <summary>
	/// Starts every check slot as correct (1), so RefreshInputArea opens no red tag for untouched
	/// positions.
	/// </summary>
	public TypeWord ()
	{
		for (int i = 0; i < 128; i++) {
			m_nCheck [i] = 1;
		}
	}

	public bool Middle
	{
		set{ m_bMiddle = value; }
		get{ return m_bMiddle; }
	}
	public bool Five
	{
		set{ m_bFive = value; }
		get{ return m_bFive; }
	}
	public float FinishTime
	{
		set{ m_fFinishTime = value; }
		get{ return m_fFinishTime; }
	}

	public void SetWord(string[] strWord, SortInfo[] info)
	{
        m_strWord = strWord;
        m_WordInfo = info;
    }

	/// <summary>
	/// The RectTransform is cached here because RefreshInput moves and resizes the bar in MODE3.
	/// </summary>
	public void SetImageBar( Image bar )
	{ 
		m_ImageBar = bar;
		m_rtImageBar = m_ImageBar.GetComponent<RectTransform>(); 
	}

	public void SetTranslate( bool flag )
	{
		m_bTranslate = flag;
		for (int i = 0; i < 10; i++) {
			m_strInputTbl [i] = "";
		}
	}

	// 次の行に進んだときに入力内容をリセット
	public void ResetInput()
	{
		for (int i = 0; i < 10; i++) {
			m_strInputTbl [i] = "";
		}
	}

	public override void SetDefaultColor(bool flag)
	{
		m_bDefaultColor = flag;
		if( m_Input[0] != null ){
			if( m_bDefaultColor ){
				m_Input [0].color = BLACK;
			}else{
				m_Input [0].color = WHITE;
			}
		}
	}

	/// <summary>
	/// Base state is reset before InitString builds and draws the new text. The check slots and the
	/// first nine images are then restored, undoing any scale or colour left by Reaction's tweens.
	/// </summary>
	public override void Reset(string str)
	{
		m_fFinishTime = 0;
		m_bFinish = false;
		for (int i = 0; i < 10; i++) {
			m_strInputTbl [i] = "";
		}
		base.Reset ("");
		InitString (str);
		for (int i = 0; i < 128; i++) {
			m_nCheck [i] = 1;
		}
		for (int i = 0; i < 9; i++) {
			if (m_rtImage [i] != null) {
                Vector2 tmp = m_rtImage[i].localScale;
                tmp.x = 1.0f;
                tmp.y = 1.0f;
				m_rtImage [i].localScale = tmp;
				C.SetColor (m_Image [i], Color.white);
			}
		}
	}

	// ◆▽処理：初期文字列の作成
	public override void InitString(string str)
	{
		if( str.Length > 0 ){
			m_strText = str;
			Refresh ();
			return;
		}

		// 文字列の作成
		StringBuilder sb = new StringBuilder ();
		int nLength = 0;

		for (int i = 0; i < 50; i++) {
			int nWord = UnityEngine.Random.Range (0, m_WordInfo.Length);
			if ((nLength + m_WordInfo [nWord].nLength + 1) > 68) {
				continue;
			}

			if (i > 0) {
				sb.Append (" ");			// 先頭以外に空白挿入
				nLength++;
			}

			string[] strBuff = m_strWord[m_WordInfo[nWord].nID].Split (',');		// CSV読み込みするための区切り
			sb.Append (strBuff [0]);
			nLength += m_WordInfo [nWord].nLength;

			if (nLength >= 65) {
				break;
			}
		}

		m_strText = sb.ToString();
		m_Text.text = m_strText;

		// 初期表示
		RefreshInput ();
	}

	/// <summary>
	/// In MODE3 the text must not be longer than m_Image, because the first loop indexes it without
	/// a null check. Slots from the text length up to 9 are hidden.
	/// </summary>
	public override void Refresh()
	{
		if (m_Mode == MODE.MODE1) {
			m_Text.text = m_strText;
		}
		if (m_Mode == MODE.MODE2) {
			m_Bar [0].enabled = true;
			m_ImageBar.enabled = false;
			RefreshInput();
		}
		if( m_Mode == MODE.MODE3 ){
			if (m_bFive) {
				SetImageFit (1);
			} else {
				SetImageFit (2);
			}

			m_ImageBar.enabled = true;
			m_Bar[0].enabled = false;

			for( int i = 0; i < m_strText.Length; i++ ){
				m_Image [i].enabled = true;
				m_Image [i].sprite = GetSprite (i);
				if (m_nAlphabet == 0) {
					if( m_bDefaultColor ){
						C.SetColor (m_Image [i], BLACK);
					} else {
						C.SetColor (m_Image [i], WHITE);
					}
				} else {
					if (IsWithin (i)) {
						C.SetColor (m_Image [i], Color.white);
					} else {
						if( m_bDefaultColor ){
							C.SetColor (m_Image [i], BLACK);
						}else{
							C.SetColor (m_Image [i], WHITE);
						}
					}
				}
			}
			for (int i = m_strText.Length; i < 9; i++) {
				if (m_Image [i] != null) {
					m_Image [i].enabled = false;
				}
			}
			ExcelData excel = m_Touch.Excel;
			// Alphabet colour components run 0 to 255 and are scaled to 0 to 1; for example 255
			// becomes 1.0.
			float	r = excel.Alphabet[m_nAlphabet].r/255.0f;
			float	g = excel.Alphabet[m_nAlphabet].g/255.0f;
			float	b = excel.Alphabet[m_nAlphabet].b/255.0f;
			float	a = excel.Alphabet[m_nAlphabet].a/255.0f;
			CHANGE = new Color (r, g, b, a);
			if (m_nAlphabet == 0) {
				if( m_bDefaultColor ){
					CHANGE = OVER_D;
				}else{
					CHANGE = OVER;
				}
			}
			// Characters already typed are recoloured so a redraw keeps the same look Reaction's
			// tweens gave them.
			for (int i = 0; i < m_nNow; i++) {
				if (IsWithin (i)) {
					C.SetColor (m_Image [i], CHANGE);
				} else {
					if( m_bDefaultColor ){
						C.SetColor (m_Image [i], OVER_D);
					}else{
						C.SetColor (m_Image [i], OVER);
					}
				}
			}
			RefreshInput();
		}
	}

	public override char NowChar()
	{
		// m_nNow must be less than the text length.
		return char.ToUpper(m_strText [m_nNow]);
	}

	public override int Miss()
	{
		int nMiss = 0;

		// With Backspace allowed, only mistakes still in the text count, so one that is erased and
		// retyped correctly (marked 1 again by Update) drops out. Otherwise the running m_nMiss
		// total is used.
		if (m_bBsValid) {
			int nLength = m_strText.Length;
			for (int i = 0; i != nLength; i++) {
				if (m_nCheck [i] == 2) {
					nMiss++;
				}
			}
		} else {
			nMiss = m_nMiss;
		}
		return nMiss;
	}

	/// <summary>
	/// Uses the same repeat timing as Update but changes nothing. Example: pressed at t=10 it
	/// returns true, then false until 10.5, then true at most every 0.04 s.
	/// </summary>
	public bool IsBS()
	{
		if( Input.GetKeyUp(KeyCode.Backspace) ){
			m_fBsPushTime = 0;
		}
		if( Input.GetKey(KeyCode.Backspace) ){
            if (!m_bBsValid) {
                return false;
            }

            if ((Time.time - m_fBsPushTime) < 0.5f) {
                // 長押し開始時間以内
                return false;
            }
            if ((Time.time - m_fBsTime) < 0.04f) {
                // 連続間跡以内
                return false;
            }

            if( Input.GetKeyDown(KeyCode.Backspace) ){
				m_fBsPushTime = Time.time;
			}
			m_fBsTime = Time.time;

			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies the repeat timers so a held Backspace keeps its timing when input moves to another
	/// TypeWord.
	/// </summary>
	public void SetBSTime( TypeWord word )
	{
		m_fBsPushTime = word.m_fBsPushTime;
		m_fBsTime = word.m_fBsTime;
	}

    public override void OnGUI() { }

    // ◆▽処理：更新
    public override bool Update()
	{
		while( true ){
			if (m_bMiddle) {
				if (m_fInputTime != 0) {
					if( (Time.time - m_fInputTime) > 2.0f ){
						if (m_Keyboard.IsEffect () == false) {
							m_Keyboard.StartEffect ();
						}
					}
				}
			}

			// 特定キーの同時押処理
			bool	bReplace = false;
			// If the buffered key equals the expected character, it is accepted even while
			// Backspace is held.
			if (InputBuffer.Length > 0) {
				if (InputBuffer.Now () == m_strText [m_nNow]) {
					bReplace = true;
				}
			}

			if( Input.GetKeyUp(KeyCode.Backspace) ){
				m_fBsPushTime = 0;
			}
			if ((Input.GetKey (KeyCode.Backspace) == true) && (bReplace == false)) {
				// At position 0 there is nothing to delete.
				if (!m_bBsValid || m_nNow == 0) {
					return true;		// BS禁止
				}

				if ((Time.time - m_fBsPushTime) < 0.5f) {
					// 長押し開始時間以内
					return true;
				}
				if ((Time.time - m_fBsTime) < 0.04f) {
					// 連続間跡以内
					return true;
				}

				// On the first frame of a press m_fBsPushTime was reset to 0 on release, so the
				// 0.5 s check passes once, deleting one character immediately and then starting
				// the hold delay.
				if (Input.GetKeyDown (KeyCode.Backspace)) {
					m_fBsPushTime = Time.time;
				}
				m_fBsTime = Time.time;

			// The check slot is not cleared here; the next typed character at this position
			// overwrites it.
			m_nBsCount++;
			m_nNow--;
			m_strInputTbl [m_nNow] = "";
			RefreshInput ();

			if (m_bMiddle) {
				SetEffectPos ();
			}
			return true;
			}
		
			// BSのみだったので終了
			if( (bReplace == false) && (InputBuffer.Length == 0) ){
				return true;
			}

			// 入力
			char c;
			if (bReplace) {
				c = m_strText [m_nNow];
			} else {
				c = InputBuffer.Now ();
			}

			if( m_bMiddle ){
				c = char.ToLower (c);
			}

			// A zero start time means no input has been accepted yet, so the first character
			// starts both the line clock and the idle timer.
			if (m_fStartTime == 0) {
				m_fStartTime = m_fInputTime = Time.time;
			}
			if (!m_bBsValid) {
				m_nHit++;
			}

			if (c == m_strText [m_nNow]) {
				m_strInputTbl [m_nNow] = c.ToString ();
				m_nCheck [m_nNow] = 1;
			} else {
				// With Backspace allowed, a mistake stays marked at its position (red in MODE1,
				// counted by Miss). Without it, only the counter grows.
				if (m_bBsValid) {
					m_nCheck [m_nNow] = 2;
				}else{
					m_nMiss++;
				}

				// A wrong space is stored as an underscore so the mistake is visible.
				if ( c != ' ') {
					m_strInputTbl [m_nNow] = c.ToString ();
				} else {
					m_strInputTbl [m_nNow] = "_";
				}

				m_Touch.PlaySE (2);		// ERROR
			}
			// 入力
			if (m_bBsValid || (c == m_strText [m_nNow])) {
				m_nNow++;
			}

			RefreshInput ();

			if (m_nNow >= m_strText.Length) {
				m_fPassTime = GetTime ();
				// Zeroing the input time stops the 2 s idle check from restarting the hint effect.
				m_fInputTime = 0;

				if (m_bMiddle) {
					m_Keyboard.StopEffect ();
				}
				return false;
			}
			if (m_bMiddle) {
				SetEffectPos ();
			}
			if (InputBuffer.Next() == false) {
				break;
			}
		}
		return true;
	}

	public override void End()
	{
		if (m_bMiddle) {
			m_Keyboard.StopEffect ();
		}
	}

	/// <summary>
	/// Returns true while input is still expected, including during the 0.4 s MODE3 finish delay
	/// when keys are ignored. Returns false once the line is done. bNextWithin is read before
	/// m_nNow advances, so it describes the pressed character.
	/// </summary>
	public bool Reaction(char c )
	{
		if (Finish ()) {
			return true;
		}
		if (m_bFinish) {
			return false;
		}

		if (m_bTranslate) {
			c = char.ToLower (c);
		}

		bool bNextWithin = IsWithin (m_nNow);
		m_nHit++;
		if (m_Mode == MODE.MODE2) {
			if (c == m_strText [m_nNow]) {
				m_nNow++;
				m_Touch.PlaySE (1);		// OK
			} else {
				// NGの場合は赤sで表示する
				m_nMiss++;
				// Only this slot carries the red markup. m_nNow does not move, so RefreshInput
				// shows it until the correct key replaces it.
				m_strInputTbl [m_nNow] = "<color=red>" + m_strText [m_nNow] + "</color>";
				m_Touch.PlaySE (2);		// ERROR
			}
		}
		if( m_Mode == MODE.MODE3 ){
			if( c == m_strText[m_nNow] ){
				m_Image[m_nNow].gameObject.transform.SetAsLastSibling ();

				m_Sequence = DOTween.Sequence ();
				// Join attaches the colour tween to the step appended just before it, so the
				// colour change runs while the character grows back, over 0.15 s.
				m_Sequence.Append (m_rtImage [m_nNow].DOScale (SMALL, 0.15f).SetEase(Ease.OutQuad));
				m_Sequence.Append (m_rtImage [m_nNow].DOScale (Vector2.one, 0.15f).SetEase(Ease.InQuad));
				if (bNextWithin) {
					m_Sequence.Join (m_Image [m_nNow].DOColor (CHANGE, 0.15f));
				} else {
					if (m_bDefaultColor) {
						m_Sequence.Join(m_Image[m_nNow].DOColor (OVER_D, 0.15f));
					} else {
						m_Sequence.Join(m_Image[m_nNow].DOColor (OVER, 0.15f));
					}
				}

				if (m_nEffectType == 0) {
					// FX
					PlayEffectTween( m_nNow, (int)EFFECT.EF_CORRECT_0 );
				}
				if (m_nEffectType == 1) {
					// EFK
					EfkPlayer.Play ((int)EFK.CORRECT_1, m_rtImage [m_nNow].position);
				}
				if (m_nEffectType == 2) {
					// PAR
					PlayEffectTween (m_nNow, (int)PARTICLE.PARA0);
				}

				m_nNow++;

				m_Touch.PlaySE (1);		// OK
			} else {
				m_Image [m_nNow].gameObject.transform.SetAsLastSibling ();

				m_Sequence = DOTween.Sequence ();
				// A miss shrinks the character while it turns red, then grows it back while it
				// returns to its resting colour, which is chosen by the same rules Refresh uses.
				m_Sequence.Append (m_rtImage [m_nNow].DOScale (SMALL, 0.15f).SetEase(Ease.OutQuad));
				if (m_nAlphabet == 0) {
					if (m_bDefaultColor) {
						m_Sequence.Join(m_Image[m_nNow].DOColor (RED_D, 0.15f));
					} else {
						m_Sequence.Join(m_Image[m_nNow].DOColor (RED, 0.15f));
					}
				} else {
					if (bNextWithin) {
						m_Sequence.Join (m_Image [m_nNow].DOColor (RED, 0.15f));
					} else {
						if (m_bDefaultColor) {
							m_Sequence.Join(m_Image[m_nNow].DOColor (RED_D, 0.15f));
						} else {
							m_Sequence.Join(m_Image[m_nNow].DOColor (RED, 0.15f));
						}
					}
				}
				m_Sequence.Append (m_rtImage [m_nNow].DOScale (Vector2.one, 0.15f).SetEase(Ease.InQuad));
				if (m_nAlphabet == 0) {
					if (m_bDefaultColor) {
						m_Sequence.Join(m_Image[m_nNow].DOColor (BLACK, 0.15f));
					} else {
						m_Sequence.Join(m_Image[m_nNow].DOColor (WHITE, 0.15f));
					}
				} else {
					if (bNextWithin) {
						m_Sequence.Join (m_Image [m_nNow].DOColor (Color.white, 0.15f));
					} else {
						if (m_bDefaultColor) {
							m_Sequence.Join(m_Image[m_nNow].DOColor (BLACK, 0.15f));
						} else {
							m_Sequence.Join(m_Image[m_nNow].DOColor (WHITE, 0.15f));
						}
					}
				}

				if (m_nEffectType == 0) {
					// FX
					PlayEffectTween( m_nNow, (int)EFFECT.EF_MISS_1 );
				}
				if (m_nEffectType == 1) {
					// EFK
					EfkPlayer.Play ((int)EFK.MISS_2, m_rtImage [m_nNow].position);
				}
				if (m_nEffectType == 2) {
					// PAR
					PlayEffectTween( m_nNow, (int)PARTICLE.PARA1 );
				}
				m_nMiss++;

				m_Touch.PlaySE (2);		// ERROR
			}
		}

		RefreshInput ();
		if (m_nNow >= m_strText.Length) {
			// MODE3 only records the time and keeps returning true, so the last animation can play
			// before Finish ends the line.
			if (m_Mode == MODE.MODE3) {
				m_fFinishTime = Time.time;
			} else {
				for (int i = 0; i < 9; i++) {
					if (m_Image[i] != null) {
						m_rtImage [i].localScale = Vector2.one;
					}
				}
				// SEQUENCE
				m_Sequence.Kill (false);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true during the 0.4 s delay. After it, scales are restored and the sequence is
	/// killed without completing. It then returns false, so Reaction falls through to m_bFinish and
	/// reports the line as done.
	/// </summary>
	bool Finish()
	{
		if (m_fFinishTime == 0) {
			return false;
		}

		if ((Time.time - m_fFinishTime) < 0.4f) {
			return true;
		}
		for (int i = 0; i < 9; i++) {
			if (m_Image[i] != null) {
				m_rtImage [i].localScale = Vector2.one;
			}
		}
		// SEQUENCE
		m_Sequence.Kill (false);
		m_bFinish = true;
		m_fFinishTime = 0;
		return false;
	}

	// 文字列入力欄の更新
	public void RefreshInput()
	{
		if (m_Mode == MODE.MODE1) {
			// Rows hold 20 characters and m_bInput has four, so positions must stay below 80; a
			// generated line of 68 reaches row 3 at most.
			int nLine = m_nNow / 20;

			// 半角文字の際には２行見る
			int nNow = m_nNow;
			int[] nRefresh = new int[4];
			nRefresh[0] = nRefresh[1] = nNow / 20;
			// At a row edge the neighbouring row is redrawn too so its cursor mark is removed.
			// Example: at 40 row 1 is redrawn with row 2; at 39 row 2 is redrawn with row 1.
			if ((nNow % 20) == 0) {
				nRefresh [0]--;
			}
			if( (nNow % 20) == 19 ){
				nRefresh [1]++;
			}
			if (nRefresh [0] < 0) {
				nRefresh [0] = 0;
			}
			if (nRefresh [1] > 3) {
				nRefresh [1] = 3;
			}

			for (int i = 0; i < 4; i++) {
				m_bInput [i] = false;
			}
			m_bInput [nLine] = true;
			m_bInput [nRefresh [0]] = true;
			m_bInput [nRefresh [1]] = true;

			for (int i = 0; i < 4; i++) {
				if (m_bInput [i]) {
					RefreshInputArea (i);
				}
			}
		}
		if (m_Mode == MODE.MODE2) {
			m_sbInput.Length = 0;
			// 入力部の作成
			if (m_nNow > 0) {
				if (m_bDefaultColor) {
					m_sbInput.Append ("<color=blue>");
				} else {
					m_sbInput.Append ("<color=cyan>");
				}
				for (int i = 0; i < m_nNow; i++) {
					m_sbInput.Append (m_strText [i]);
				}
				m_sbInput.Append ("</color>");
			}
			if (m_nNow < m_strText.Length) {
				if (m_strInputTbl [m_nNow].Length == 0) {
					m_sbInput.Append (m_strText [m_nNow]);
				} else {
					m_sbInput.Append (m_strInputTbl [m_nNow]);
				}
			}
			for (int i = m_nNow + 1; i < m_strText.Length; i++) {
				m_sbInput.Append (m_strText [i]);
			}
			m_Input [0].text = m_sbInput.ToString ();
			m_sbInput.Length = 0;

			// The bar text is the full line with the current character replaced by a cyan
			// underscore.
			m_sbInput.Append (m_strText);
			if (m_nNow < m_strText.Length) {
				m_sbInput.Remove (m_nNow, 1);
				m_sbInput.Insert (m_nNow, "<color=cyan>_</color>");
			}
			m_Bar [0].text = m_sbInput.ToString ();
		}
		if (m_Mode == MODE.MODE3) {
			if (m_nNow < m_strText.Length) {
				RectTransform rt = m_rtImage [m_nNow];
				Vector2 size = rt.sizeDelta;
				// The bar sits 15 units below the bottom edge of the current image, is 18 high and
				// as wide as the image. Example: y=100 with height 60 gives y=55.
				m_rtImageBar.localPosition = new Vector2 (rt.localPosition.x, rt.localPosition.y - size.y / 2f - 15f);
				size.y = 18;
				m_rtImageBar.sizeDelta = size;
			} else {
				m_ImageBar.enabled = false;
			}
		}
	}

	/// <summary>
	/// Steps back one position and leaves the stored input slot as it is.
	/// </summary>
	public void LastStep()
	{
		m_nBsCount++;
		m_nNow--;
		RefreshInput ();
	}

	/// <summary>
	/// Draws the typed part of one row, wrapping each run of mistakes in a single red tag. Example:
	/// checks 1,2,2,1 on "abcd" give a&lt;color=red&gt;bc&lt;/color&gt;d. The cursor mark is added
	/// only on the row containing m_nNow.
	/// </summary>
	private void RefreshInputArea(int nArea)
	{
		m_sbInput.Length = 0;
		// 入力部の作成
		int nBefore = 0;
		for (int i = nArea * 20; (i < m_nNow) && (i < ((nArea + 1) * 20)); i++) {
			if( (nBefore == 2) && (m_nCheck[i] == 1)){
				m_sbInput.Append ("</color>");
			}
			if ((nBefore != m_nCheck [i]) && (m_nCheck [i] == 2)) {
				m_sbInput.Append ("<color=red>");
			}

			m_sbInput.Append (m_strInputTbl[i]);
			nBefore = m_nCheck [i];
		}
		if( nBefore == 2 ){
			m_sbInput.Append ("</color>");
		}

		int nNowLine = m_nNow / 20;
		if ((m_nNow < m_strText.Length) && (nNowLine == nArea)) {
			m_sbInput.Append ("<color=#0FF>_</color>");
		}

		m_Input [nArea].text = m_sbInput.ToString ();
	}

	/// <summary>
	/// Callers reach this only while m_nNow is inside the text. It restarts the idle timer and
	/// moves the hint to the next expected character.
	/// </summary>
	void SetEffectPos()
	{
		m_fInputTime = Time.time;
		m_Keyboard.StopEffect ();
		m_Keyboard.SetEffectPos (m_strText [m_nNow]);
	}
}
