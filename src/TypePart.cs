/*
 * Checks one text segment keystroke by keystroke and shows the progress in rich text. Reaction is
 * called with the buffered key. It marks each character 1 (correct) or 2 (wrong) in m_nCheck,
 * moves the cursor m_nNow and the romaji position (m_nArea, m_nPart), and calls RefreshInput to
 * rebuild m_Input[0] and the bar labels. In romaji mode, the segment's parts come from TypeRome
 * for access m_nAccess, and m_nRomePart records the spelling variant chosen for each part.
 * IsAutoModify can switch a variant in the middle of a word, and CreateText then rebuilds the
 * text. SetTypeRome, SetRomeID and SetAccess must run before Reaction, and SetInputRT must run
 * before ResetInputRT or Move.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Text;

public class TypePart : My.Type
{
	/// <summary>
	/// Reaction's results: IDLE means the cursor did not move, BACK means backspace was pressed at
	/// the first character, NORMAL means progress was made, and NEXT means the whole text is typed.
	/// </summary>
	public const int IDLE = 0;
	public const int BACK = 1;
	public const int NORMAL = 2;
	public const int NEXT = 3;
	
	private int m_nAccess;			// 課題その他にアクセスする番号
	/// <summary>
	/// m_nArea indexes the parts of the current access, and m_nPart indexes a letter inside
	/// m_sbArea, which holds that part's romaji.
	/// </summary>
	private int m_nArea;			// 位置
	private int m_nPart;			// ローマ字入力位置
	private bool m_bAutoN;			// Nの入力次第で次にパートに進む
	private bool m_bAutoNStep;		// さらに続けて次に進む
	private int m_nChange;			// 文字数変化量

	/// <summary>
	/// Indexed by part ID, with 5000 removed for doubled parts. SetAccess copies the default
	/// variants from here into m_nRomePart.
	/// </summary>
	int[] m_nRomeID;		// 表示するローマ字入力のID番号
	int[] m_nRomePart = new int[5];	// 各位置に表示するローマ字
	RectTransform m_rtInput;
	RectTransform[] m_rtBar = new RectTransform[3];
	TypeRome m_TypeRome;
	StringBuilder m_sbArea = new StringBuilder();
	StringBuilder m_sbArea2 = new StringBuilder();
	Color BLACK = new Color(0f, 0f, 0f, 192f/255f);
	Color WHITE = new Color(1f, 1f, 1f, 192f/255f);

	Dictionary<char, char> m_KanaData;

	public TypePart()
	{
		for(int i = 0; i < 128; i++){
			m_nCheck[i] = 0;
		}
		m_nAccess = 0;
		m_nArea = 0;
		m_nPart = 0;
		m_bAutoN = false;
		m_bAutoNStep = false;
		m_nChange = 0;
		for(int i = 0; i < 5; i++){
			m_nRomePart[i] = 0;
		}
	}

	public void SetTypeRome(TypeRome rome)
	{
		m_TypeRome = rome;
	}

	public void SetKanaData(Dictionary<char, char> d)
	{
		m_KanaData = d;
	}

	public int Change{
		get { return m_nChange; }
	}

	/// <summary>
	/// RefreshInput is needed because the MODE2 colour of the typed text also depends on this flag.
	/// </summary>
	public override void SetDefaultColor(bool flag)
    {
        m_bDefaultColor = flag;
        if(m_bDefaultColor){
			m_Input[0].color = BLACK;
		}else{
			m_Input[0].color = WHITE;
		}
		RefreshInput();
	}

	// 表示ID番号をセット
	public void SetRomeID(int[] nRomeID)
	{
		m_nRomeID = nRomeID;
	}

	/// <summary>
	/// Bars that are null are skipped. ResetInputRT uses the cached bars for its layout without
	/// null checks.
	/// </summary>
	public void SetInputRT()
	{
		m_rtInput = m_Input[0].GetComponent<RectTransform>();
		for(int i = 0; i < 3; i++){
			if(m_Bar[i] != null){
				m_rtBar[i] = m_Bar[i].GetComponent<RectTransform>();
			}
		}
	}

	/// <summary>
	/// MODE1 puts each bar 1 unit lower than the previous one, and MODE2 puts each 2 units lower.
	/// The speed layout raises MODE2 by 5 and uses only two bars.
	/// </summary>
	public void ResetInputRT()
	{
		if(m_Mode == My.Type.MODE.MODE1){
			m_rtInput.localPosition = new Vector2(-460, -18);
			if(!m_bSpeed){
				m_rtBar[0].localPosition = new Vector2(-460, -22-1);
			}else{
				for(int i = 0; i < 2; i++){
					m_rtBar[i].localPosition = new Vector2(-460, -22-1-i);
				}
			}
		}else{
			if(!m_bSpeed){
				m_rtInput.localPosition = new Vector2(-240, -44);
				for(int i = 0; i < 3; i++){
					m_rtBar[i].localPosition = new Vector2(-240, -52-i*2);
				}
			}else{
				m_rtInput.localPosition = new Vector2(-240, -44+5);
				for(int i = 0; i < 2; i++){
					m_rtBar[i].localPosition = new Vector2(-240, -52+5-i*2);
				}
			}
		}
	}

	public void Move(float x)
	{
		Vector2 pos = m_rtInput.localPosition;
		pos.x += x;
		m_rtInput.localPosition = pos;
		for(int i = 0; i < 3; i++){
			if(m_rtBar[i] != null){
				pos = m_rtBar[i].localPosition;
				pos.x += x;
				m_rtBar[i].localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Doubled parts (ID 5000 or more) look up their default with the offset removed, so ID 5012
	/// reads m_nRomeID[12]. Areas with no part (-1) get variant 0.
	/// </summary>
	public void SetAccess(int nAccess)
	{
		m_nAccess = nAccess;

		for(int i = 0; i < 5; i++){
			int nID = m_TypeRome.GetPartID(m_nAccess, i);
			if(nID != -1){
				if(nID < 5000){
					m_nRomePart[i] = m_nRomeID[nID];
				}else{
					m_nRomePart[i] = m_nRomeID[nID-5000];
				}
			}else{
				m_nRomePart[i] = 0;
			}
		}
	}

	public bool IsAutoNStep()
	{
		return m_bAutoNStep;
	}

    public override void ErasePart(bool flag)
    {
        m_bErasePart = flag;
        RefreshInput();
    }

	/// <summary>
	/// With backspace correction, only the red marks currently on screen are counted, so corrected
	/// mistakes drop out. Otherwise the running m_nMiss tally is returned.
	/// </summary>
	public override int Miss()
	{
		int nMiss = 0;

		if(m_bBsValid){
			for(int i = 0; i < m_strText.Length; i++){
				if(m_nCheck[i] == 2){
					++nMiss;
				}
			}
		}else{
			nMiss = m_nMiss;
		}

		return nMiss;
	}

	public override void Reset(string str)
	{
		base.Reset("");
		InitString(str);

		for(int i = 0; i < 128; i++){
			m_nCheck[i] = 0;
		}

		m_nArea = 0;
		m_nPart = 0;
		m_nChange = 0;
	}
	
	public override void InitString(string str)
	{
		m_strText = str;
		m_Input[0].text = m_strText;
		RefreshInput();
	}

	/// <summary>
	/// Handles key repeat. A press at t=10 returns true, held frames return false until t=10.5, and
	/// after that true is returned about every 0.04s.
	/// </summary>
	public bool IsBS()
	{
		if(Input.GetKeyUp(KeyCode.Backspace)){
			m_fBsPushTime = 0.0f;
		}

		if(Input.GetKey(KeyCode.Backspace)){
			if(m_bBsValid == false){
				return false;
			}

			if(Time.time - m_fBsPushTime < 0.5f){
				return false;
			}

			if(Time.time - m_fBsTime < 0.04f){
				return false;
			}

			// GetKeyDown is checked after the delay tests, so the first press only starts the
			// delay when the earlier release reset m_fBsPushTime to zero.
			if(Input.GetKeyDown(KeyCode.Backspace)){
				m_fBsPushTime = Time.time;
			}
			m_fBsTime = Time.time;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Copies the repeat timers, so a held backspace keeps its timing when typing moves to another
	/// part.
	/// </summary>
	public void SetBSTime(TypePart part)
	{
		m_fBsPushTime = part.m_fBsPushTime;
		m_fBsTime = part.m_fBsTime;
	}

	// 文字によるリアクション
	public int Reaction()
	{
		m_nChange = 0;
		bool bExpected = false;
		// Reads m_strText[m_nNow], so m_nNow must be below the text length. A buffered key that
		// matches the expected character wins over a held backspace.
		if(InputBuffer.Now() == m_strText[m_nNow]){
			bExpected = true;
		}

		if(Input.GetKeyUp(KeyCode.Backspace)){
			m_fBsPushTime = 0.0f;
		}

		// バックスペース
		if(Input.GetKey(KeyCode.Backspace) && bExpected == false){
			if(m_bBsValid == false){
				return 0;
			}

			if(Time.time - m_fBsPushTime < 0.5f){
				return 0;
			}

			if(Time.time - m_fBsTime < 0.04f){
				return 0;
			}

			if(Input.GetKeyDown(KeyCode.Backspace)){
				m_fBsPushTime = Time.time;
			}

			m_fBsTime = Time.time;

			++m_nBsCount;

			// At the first character nothing changes, and only BACK is returned.
			if(m_nNow == 0){
				return BACK;
			}

			// Stepping back one character also steps back one romaji letter; at the start of an
			// area it moves to the last letter of the previous area. The character's mark is
			// cleared.
			--m_nNow;
			--m_nPart;
			if(m_nPart < 0){
				--m_nArea;
				GetRomeArea();
				m_nPart = m_sbArea.Length - 1;
			}
			m_nCheck[m_nNow] = 0;
			m_strInputTbl[m_nNow] = "";

			RefreshInput();

			return NORMAL;
		}

		char c;

		// Romaji mode lowercases the key. Kana mode maps the key through GetKanaChar, and Shift+0
		// gives ｦ.
		if(bExpected){
			c = m_strText[m_nNow];
		}
		else if(Global.rome){
			if(InputBuffer.Length == 0){
				return IDLE;
			}

			c = InputBuffer.Now();
			c = char.ToLower(c);
		}else{
			if(KeyDownWo() == false){
				if(InputBuffer.Length == 0){
					return IDLE;
				}

				c = InputBuffer.Now();
				c = char.ToLower(c);

				c = GetKanaChar(c, m_strText[m_nNow]);
				if(c == 0){
					return IDLE;
				}
			}else{
				c = 'ｦ';
			}
		}

		m_bAutoN = false;
		m_bAutoNStep = false;

		// IsAutoModify compares the letters typed so far against m_sbArea, so m_sbArea must hold
		// the current part first.
		GetRomeArea();

		// With correction on, hits and misses are not counted here, because Miss derives them from
		// the marks.
		if(m_bBsValid == false){
			++m_nHit;
		}

		bool bHit = false;
		if(c == m_strText[m_nNow]){
			bHit = true;
			m_nCheck[m_nNow] = 1;

			if(m_Mode == My.Type.MODE.MODE2){
				if(m_Touch.IsSpeedTest() == false){
					m_Touch.PlaySE(1);
				}
			}
		}else if(IsAutoModify(c)){
			bHit = true;

			// Changing a variant can change the text length. m_nChange reports new length minus
			// old length, so going from 5 to 6 characters gives 1.
			int nLen = m_strText.Length;
			CreateText();
			m_nChange = m_strText.Length - nLen;

			GetRomeArea();
			if(m_bAutoNStep == false){
				m_nCheck[m_nNow] = 1;

				if(m_Mode == My.Type.MODE.MODE2){
					if(m_Touch.IsSpeedTest() == false){
						m_Touch.PlaySE(1);
					}
				}
			}else{
				// The typed letter matched the following access, so it is not marked here. This
				// decrement cancels the increment below.
				--m_nNow;
			}
		}else{
			m_nCheck[m_nNow] = 2;
			if(m_bBsValid == false){
				++m_nMiss;
			}

			if(m_Mode == My.Type.MODE.MODE2){
				m_strInputTbl[m_nNow] = "<color=red>"+m_strText[m_nNow].ToString()+"</color>";
			}
			m_Touch.PlaySE(2);
		}

		// With correction, a wrong character still advances the cursor and stays red until it is
		// backspaced. Without correction, the cursor waits on that character.
		if(m_bBsValid || bHit){
			++m_nNow;
		}

		RefreshInput();

		if(m_bBsValid == false && bHit == false){
			return IDLE;
		}

		++m_nPart;
		// For example, in a 2-letter area with m_nPart 1, the count reaches 2, so the area
		// advances and m_nPart resets to 0.
		if(m_nPart >= m_sbArea.Length){
			++m_nArea;
			m_nPart = 0;
		}

		if(m_bAutoN){
			// The letter just typed already filled index 0 of the next area, so one more position
			// is skipped.
			++m_nPart;
		}

		if(m_nNow >= m_strText.Length){
			return NEXT;
		}

		return NORMAL;
	}

	// 入力した状態で表示
	void RefreshInput()
	{
		m_sbInput.Length = 0;

		if(m_Mode == My.Type.MODE.MODE1){
			// A colour tag opens only when the mark changes, so marks 1,1,2 on "abc" give
			// "<color=lime>ab</color><color=red>c</color>".
			int col = 0;
			for(int i = 0; i < m_nNow; i++){
				if(col != m_nCheck[i]){
					if(col != 0){
						m_sbInput.Append("</color>");
					}

					if(m_nCheck[i] == 1){
						if(m_bSpeed == false){
							m_sbInput.Append("<color=lime>");
						}else{
							m_sbInput.Append("<color=blue>");
						}
					}

					if(m_nCheck[i] == 2){
						m_sbInput.Append("<color=red>");
					}

					col = m_nCheck[i];
				}

				m_sbInput.Append(m_strText[i]);
			}

			if(col != 0){
				m_sbInput.Append("</color>");
			}

			if(m_bErasePart == false){
				for(int i = m_nNow; i < m_strText.Length; i++){
					m_sbInput.Append(m_strText[i]);
				}
			}
		}else{
			// MODE2 shows all typed characters in one colour. The current character shows its red
			// table entry once it has been marked.
			if(m_nNow > 0){
				if(m_bDefaultColor){
					m_sbInput.Append("<color=blue>");
				}else{
					m_sbInput.Append("<color=cyan>");
				}
				for(int i = 0; i < m_nNow; i++){
					m_sbInput.Append(m_strText[i]);
				}
				m_sbInput.Append("</color>");
			}
			if(m_bErasePart == false){
				if(m_nNow < m_strText.Length){
					if(m_nCheck[m_nNow] == 0){
						m_sbInput.Append(m_strText[m_nNow]);
					}else{
						m_sbInput.Append(m_strInputTbl[m_nNow]);
					}
				}
				for(int i = m_nNow+1; i < m_strText.Length; i++){
					m_sbInput.Append(m_strText[i]);
				}
			}
		}

		m_Input[0].text = m_sbInput.ToString();

		// バー表示
		m_sbInput.Length = 0;
		// The bar text is the plain text with the current character replaced by a coloured
		// underscore.
		m_sbInput.Append(m_strText);
		if(m_nNow < m_strText.Length){
			m_sbInput.Remove(m_nNow, 1);
			if(m_bSpeed == false){
				m_sbInput.Insert(m_nNow, "<color=cyan>_</color>");
			}else{
				m_sbInput.Insert(m_nNow, "<color=blue>_</color>");
			}
		}

		for(int i = 0; i < 3; i++){
			if(m_Bar[i] != null){
				m_Bar[i].text = m_sbInput.ToString();
			}
		}
	}

	// ローマ字部分を作る
	void GetRomeArea()
	{
		int nID = m_TypeRome.GetPartID(m_nAccess, m_nArea);
		m_sbArea.Length = 0;
		// A doubled part repeats its first letter, so a stored "ta" becomes "tta". When the area
		// has no part, the literal text character at m_nNow is used instead.
		if(nID >= 0){
			if(nID < 5000){
				m_sbArea.Append(m_TypeRome.GetRome(nID, m_nRomePart[m_nArea]));
			}else{
				string str = m_TypeRome.GetRome(nID - 5000, m_nRomePart[m_nArea]);
				m_sbArea.Append(str[0]);
				m_sbArea.Append(str);
			}
			return;
		}

		m_sbArea.Append(m_strText[m_nNow]);
	}

	// ローマ字入力を調整してひらがな2文字を一発で打つ
	bool IsAutoModify(char c)
	{
		if(Global.rome == false){
			return false;
		}

		int nID = m_TypeRome.GetPartID(m_nAccess, m_nArea);
		if(nID == -1){
			return false;
		}

		bool bModify = false;

		// Variants are never switched while an earlier wrong mark is still uncorrected.
		if(m_bBsValid){
			for(int i = 0; i < m_nNow; i++){
				if(m_nCheck[i] == 2){
					return false;
				}
			}
		}

		// しゃあってかいたらしや
		if(nID == 125 && m_nPart == 1 && m_nRomePart[m_nArea] == 0){
			bool bNextPart = false;
			int nNext = m_TypeRome.GetPartID(m_nAccess, m_nArea+1);
			if(nNext == -1){
				nNext = m_TypeRome.GetPartID(m_nAccess+1, 0);
				bNextPart = true;
			}
			if(nNext == -1){
				return false;
			}else if((nNext >= 0 && nNext < 5) || (nNext >= 60 && nNext < 70) || (nNext >= 100 && nNext < 105)){

			}else{
				for(int i = 0; i < 3; i++){
					string str = m_TypeRome.GetRome(nNext, i);
					if(str != null){
						if(c == str[0]){
							bModify = true;
							m_nRomePart[m_nArea] = 1;
							m_bAutoN = true;
							if(bNextPart){
								m_bAutoNStep = true;
							}
							break;
						}
					}
				}
			}
		}else{

		// Up to three variants are tried. A variant is accepted only if the letters already typed
		// in this area match its prefix and the key is its next letter. For example, with "abc"
		// current, "a" typed and key 'x', the variant "axd" is chosen.
		for(int i = 0; i < 3; i++){
			string str;
			m_sbArea2.Length = 0;
			if(nID < 5000){
				str = m_TypeRome.GetRome(nID, i);
				if(str == null){
					continue;
				}
				m_sbArea2.Append(str);
			}else{
				str = m_TypeRome.GetRome(nID-5000, i);
				if(str == null){
					continue;
				}
				m_sbArea2.Append(str[0]);
				m_sbArea2.Append(str);
			}

			if(m_nPart < m_sbArea2.Length){
				int j = 0;
				for(; j < m_nPart; j++){
					if(m_sbArea[j] != m_sbArea2[j]){
						break;
					}
				}
				if(j >= m_nPart){
					char cWrite = m_sbArea2[m_nPart];

					// 入力文字が指定ローマ字の場合
					if(c == cWrite){
						// 成功
						bModify = true;
						m_nRomePart[m_nArea] = i;
						break;
					}
				}
			}
		}

		}

		return bModify;
	}

	/// <summary>
	/// Builds the romaji of each part in order, doubling the first letter where needed, and stops
	/// at the first missing part. The result replaces the whole text.
	/// </summary>
	void CreateText()
	{
		StringBuilder sb = new StringBuilder();
		for(int i = 0 ; i < 5; i++){
			int nID = m_TypeRome.GetPartID(m_nAccess, i);
			if(nID < 0){
				break;
			}
			string s;
			if(nID < 5000){
				s = m_TypeRome.GetRome(nID, m_nRomePart[i]);
				C.ASSERT(s != null);
				sb.Append(s);
			}else{
				s = m_TypeRome.GetRome((nID-5000), m_nRomePart[i]);
				C.ASSERT(s != null);
				sb.Append(s[0]);
				sb.Append(s);
			}
		}
		m_strText = sb.ToString();
	}

	// ワ行の事前入力モード
	bool KeyDownWo()
	{
		// Only kana mode applies, where Shift+0 is read as ｦ.
		if(Global.rome){
			return false;
		}

		if(InputBuffer.Length == 0){
			return false;
		}

		if(InputBuffer.Now() == '0' && InputBuffer.IsShift()){
			return true;
		}

		return false;
	}

	/// <summary>
	/// An exact match or 'ﾛ' passes through unchanged, and Shift+e and Shift+z give ｨ and ｯ.
	/// Anything else goes through m_KanaData. Keys that are not printable or not mapped return 0,
	/// which Reaction treats as IDLE.
	/// </summary>
	char GetKanaChar(char c, char next)
	{
		if(c == next){
			return c;
		}

		// The ろ key's 'ﾛ' passes through unmapped.
		if(c == 'ﾛ'){
			return c;
		}

		if(InputBuffer.IsShift()){
			if(c == 'e'){
				return 'ｨ';
			}
			if(c == 'z'){
				return 'ｯ';
			}
		}
		
		if(C.IsPrint(c) == false){
			return (char)0;
		}

		char cout;
		if(m_KanaData.TryGetValue(c, out cout)){
			return m_KanaData[c];
		}else{
			return (char)0;
		}
	}
}
