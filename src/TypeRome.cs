using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

// One Japanese sentence, typed part by part through a TypePart.
// A sentence is "display\nIDs by part (| between parts, spaces within)\nreading\nkana[\ngenre]".
public class TypeRome : My.Type
{
	const int ROW = 40;				// letters in a row of m_Input
	const float CHAR_W = 20f;		// width of a letter, to put the input part under its part

	public Text m_Genre;

	bool m_bMiddle = true;			// hint effect on the keyboard
	bool m_bNormal = true;			// false: only counts, no display

	int[] m_nRomeID;
	string[][] m_strRome;
	string[] m_strKana;

	TypePart m_Part = new TypePart();

	string m_strShow = "";			// sentence shown
	string m_strRuby = "";			// its reading
	int[][] m_nID = new int[0][];	// romaji table IDs part by part
	string[] m_strPart = new string[0];	// text of each part
	int[][] m_nVar;					// spelling of each area of each part
	int[][] m_nMark;				// 1 hit, 2 miss of each letter as shown (m_nCheck: as TypePart has it)
	int m_nAccess;					// part being typed
	int m_nCol;						// its column in its row
	int m_nMissDot;					// every wrong key
	string m_strCol;				// colour open in m_sbInput

	public TypeRome()
	{
		m_Part.SetTypeRome(this);
	}

	public bool Middle{
		set { m_bMiddle = value; }
	}

	public bool Normal{
		set { m_bNormal = value; }
	}

	public void SetPartInput(Text input, Text[] bar)
	{
		m_Part.m_Input[0] = input;
		for(int i = 0; i < bar.Length; i++){
			m_Part.m_Bar[i] = bar[i];
		}
		m_Part.SetInputRT();
	}

	public override void SetTouch(Touch touch)
	{
		m_Touch = touch;
		m_Part.SetTouch(touch);
	}

	public void SetRomeID(int[] nRomeID)
	{
		m_nRomeID = nRomeID;
		m_Part.SetRomeID(nRomeID);
	}

	public void SetRome(string[][] strRome)
	{
		m_strRome = strRome;
	}

	public void SetKana(string[] strKana)
	{
		m_strKana = strKana;
	}

	public void SetKanaData(Dictionary<char, char> d)
	{
		m_Part.SetKanaData(d);
	}

	public override void SetMode(MODE mode)
	{
		m_Mode = mode;
		m_Part.SetMode(mode);
	}

	public override void BsValid(bool flag)
	{
		m_bBsValid = flag;
		m_Part.BsValid(flag);
	}

	public override void SetDefaultColor(bool flag)
	{
		m_bDefaultColor = flag;
		m_Part.SetDefaultColor(flag);
		RefreshRome();
	}

	public override void ErasePart(bool flag)
	{
		m_bErasePart = flag;
		m_Part.ErasePart(flag);
		RefreshRome();
	}

	public override void Ruby(bool flag)
	{
		m_bRuby = flag;
		ShowText();
	}

	public override void Speed(bool flag)
	{
		m_bSpeed = flag;
		m_Part.Speed(flag);
	}

	// "" picks a sentence from the list, "[TEMP]" leaves it empty
	public override void Reset(string str)
	{
		base.Reset("");
		m_nMissDot = 0;
		if(str.Length == 0){
			str = m_strKana[Random.Range(0, m_strKana.Length)];
		}
		InitString(str);
	}

	public override void InitString(string str)
	{
		if(str == "[TEMP]"){
			str = "";
		}
		string[] line = (str + "\n\n\n\n").Split('\n');
		string[] part = line[1].Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);

		m_strShow = line[0];
		m_strRuby = line[2];
		m_nID = new int[part.Length][];
		m_strPart = new string[part.Length];
		m_nVar = new int[part.Length][];
		m_nMark = new int[part.Length][];
		for(int i = 0; i < part.Length; i++){
			string[] id = part[i].Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
			m_nID[i] = new int[id.Length];
			for(int j = 0; j < id.Length; j++){
				m_nID[i][j] = int.Parse(id[j]);
			}
			m_nVar[i] = new int[id.Length];
			m_nMark[i] = new int[128];
			DefaultVar(i);
			m_strPart[i] = PartText(i);
		}
		m_strText = string.Concat(m_strPart);
		m_nAccess = 0;
		m_nNow = 0;

		if(m_bNormal == false){
			return;
		}

		ShowText();
		if(m_Genre != null){
			m_Genre.text = line[4];
		}
		if(part.Length > 0){
			StartPart();
		}else{
			m_Part.Reset("");
			RefreshRome();
		}
	}

	public override char NowChar()
	{
		return m_Part.NowChar();
	}

	// Red marks left in the sentence (every wrong key without backspace)
	public override int Miss()
	{
		if(m_bBsValid == false){
			return m_nMissDot;
		}
		int nMiss = 0;
		for(int i = 0; i <= m_nAccess && i < m_nID.Length; i++){
			for(int j = 0; j < m_strPart[i].Length; j++){
				if(m_nMark[i][j] == 2){
					++nMiss;
				}
			}
		}
		return nMiss;
	}

	// Every wrong key, corrected or not
	public int MissDot()
	{
		return m_nMissDot;
	}

	public override int BsCount()
	{
		if(m_nAccess < m_nID.Length){
			return m_nBsCount + m_Part.BsCount();
		}
		return m_nBsCount;
	}

	public int GetPartID(int nAccess, int nArea)
	{
		if(nAccess >= m_nID.Length || nArea >= m_nID[nAccess].Length){
			return -1;
		}
		return m_nID[nAccess][nArea];
	}

	// Spelling nVar of the kana nID, null past the last one
	public string GetRome(int nID, int nVar)
	{
		if(2 + nVar >= m_strRome[nID].Length){
			return null;
		}
		return m_strRome[nID][2 + nVar];
	}

	// One buffered key; false once the sentence is done
	public bool Reaction()
	{
		Key();
		return m_nAccess < m_nID.Length;
	}

	// The keys of the frame; false once the sentence is done
	public override bool Update()
	{
		while(true){
			// After 2 s without a key the keyboard shows the next one
			if(m_bMiddle && m_fInputTime != 0 && Time.time - m_fInputTime > 2.0f){
				if(m_Keyboard.IsEffect() == false){
					m_Keyboard.StartEffect();
				}
			}

			bool flag = Key();
			if(m_nAccess >= m_nID.Length){
				End();
				return false;
			}
			if(flag == false){
				return true;
			}
			if(m_bMiddle){
				m_fInputTime = Time.time;
				m_Keyboard.StopEffect();
				m_Keyboard.SetEffectPos(NowChar());
			}
			if(InputBuffer.Next() == false){
				break;
			}
		}
		return true;
	}

	public override void End()
	{
		if(m_bMiddle){
			m_Keyboard.StopEffect();
		}
	}

	public bool IsBS()
	{
		return m_Part.IsBS();
	}

	public void SetBSTime(TypeRome rome)
	{
		m_Part.SetBSTime(rome.m_Part);
	}

	// Back from the next line to the last letter
	public void LastStep()
	{
		++m_nBsCount;
		BackPart();
	}

	// Puts the input part under its part
	public void SetInputPos()
	{
		m_Part.ResetInputRT();
		m_Part.Move(m_nCol * CHAR_W);
	}

	// Hides the input part (a line not reached yet)
	public void EraseTop()
	{
		m_Part.m_Input[0].text = "";
		for(int i = 0; i < 3; i++){
			if(m_Part.m_Bar[i] != null){
				m_Part.m_Bar[i].text = "";
			}
		}
	}

	public void ShowTop()
	{
		m_Part.ErasePart(m_bErasePart);
	}

	// Takes the buffered key (or the held backspace) through the part; false when no key was taken
	bool Key()
	{
		if(m_fStartTime == 0 && InputBuffer.Length > 0){
			m_fStartTime = m_fInputTime = Time.time;
		}

		string str = m_strPart[m_nAccess];
		int nPass = m_Part.GetPassCount();
		int nMiss = m_Part.Miss();
		char c = char.ToLower(InputBuffer.Now());
		// TypePart takes backspace unless the key is the one expected
		bool bBS = Input.GetKey(KeyCode.Backspace) && InputBuffer.Now() != str[nPass];

		int nRet = m_Part.Reaction();

		if(nRet == TypePart.BACK){
			if(m_nAccess == 0){
				--m_nBsCount;		// nothing before the sentence
			}else{
				m_nBsCount += m_Part.BsCount();
				BackPart();
			}
			return false;
		}
		if(bBS){
			m_nNow = Top() + m_Part.GetPassCount();
			RefreshRome();
			return false;
		}
		if(m_Part.GetPassCount() == nPass && nRet != TypePart.NEXT && m_Part.Miss() == nMiss){
			// no key, or a key that types no kana
			return InputBuffer.Length > 0;
		}

		bool bHit;
		if(Global.rome){
			bHit = c == str[nPass] || Modify(nPass, c);
		}else if(m_bBsValid){
			bHit = m_Part.Miss() != MissIf(nPass, str.Length);
		}else{
			bHit = m_Part.Miss() == nMiss;
		}
		if(nPass < m_strPart[m_nAccess].Length){
			m_nMark[m_nAccess][nPass] = m_nCheck[nPass] = bHit ? 1 : 2;
		}
		if(bHit == false){
			++m_nMissDot;
		}

		if(nRet == TypePart.NEXT){
			bool bStep = m_Part.IsAutoNStep();
			m_nBsCount += m_Part.BsCount();
			++m_nAccess;
			if(m_nAccess >= m_nID.Length){
				m_nNow = m_strText.Length;
				m_fPassTime = GetTime();
				RefreshRome();
				return true;
			}
			StartPart();
			if(bStep){
				// The key was also the first letter of this part
				return Key();
			}
			return true;
		}

		m_nNow = Top() + m_Part.GetPassCount();
		RefreshRome();
		return true;
	}

	// Misses TypePart would count if the key at nPass were wrong
	int MissIf(int nPass, int nLen)
	{
		int nMiss = 1;
		for(int i = 0; i < nLen; i++){
			if(i != nPass && m_nCheck[i] == 2){
				++nMiss;
			}
		}
		return nMiss;
	}

	// Another spelling of the area at nPass that takes c, found as TypePart.IsAutoModify finds it
	bool Modify(int nPass, char c)
	{
		if(m_bBsValid){
			for(int i = 0; i < nPass; i++){
				if(m_nCheck[i] == 2){
					return false;
				}
			}
		}

		int nArea = 0;
		int nTop = 0;
		while(nTop + Area(m_nAccess, nArea).Length <= nPass){
			nTop += Area(m_nAccess, nArea).Length;
			++nArea;
		}
		int nPart = nPass - nTop;
		string str = Area(m_nAccess, nArea);
		int[] nVar = m_nVar[m_nAccess];
		int nOld = nVar[nArea];
		bool flag = false;

		if(m_nID[m_nAccess][nArea] == 125 && nPart == 1 && nOld == 0){
			// ん as a single n when c begins the next kana (not a vowel, な or や row)
			int nNext = GetPartID(m_nAccess, nArea + 1);
			if(nNext == -1){
				nNext = GetPartID(m_nAccess + 1, 0);
			}
			if(nNext == -1 || nNext < 5 || (nNext >= 60 && nNext < 70) || (nNext >= 100 && nNext < 105)){
				return false;
			}
			for(int i = 0; i < 3; i++){
				string s = GetRome(nNext, i);
				if(s != null && s[0] == c){
					nVar[nArea] = 1;
					flag = true;
					break;
				}
			}
		}else{
			for(int i = 0; i < 3; i++){
				nVar[nArea] = i;
				string s = Area(m_nAccess, nArea);
				if(s != null && nPart < s.Length && string.CompareOrdinal(s, 0, str, 0, nPart) == 0 && s[nPart] == c){
					flag = true;
					break;
				}
			}
		}

		if(flag == false){
			nVar[nArea] = nOld;
			return false;
		}
		m_strPart[m_nAccess] = PartText(m_nAccess);
		m_strText = string.Concat(m_strPart);
		return true;
	}

	// Starts the part m_nAccess with the user's spellings
	void StartPart()
	{
		DefaultVar(m_nAccess);
		m_strPart[m_nAccess] = PartText(m_nAccess);
		m_strText = string.Concat(m_strPart);
		for(int i = 0; i < 128; i++){
			m_nMark[m_nAccess][i] = m_nCheck[i] = 0;
		}
		m_Part.SetAccess(m_nAccess);
		m_Part.Reset(m_strPart[m_nAccess]);
		m_nNow = Top();
		RefreshRome();
		SetInputPos();
	}

	// Back into the part before at its last letter: TypePart types it again up to there (the keys
	// are the expected letters, so a held backspace does not take them); the marks shown stay
	void BackPart()
	{
		--m_nAccess;
		string str = m_strPart[m_nAccess];
		int[] nRomeID = (int[])m_nRomeID.Clone();
		for(int i = 0; i < m_nID[m_nAccess].Length; i++){
			nRomeID[m_nID[m_nAccess][i] % 5000] = m_nVar[m_nAccess][i];
		}
		m_Part.SetRomeID(nRomeID);
		m_Part.SetAccess(m_nAccess);
		m_Part.SetRomeID(m_nRomeID);
		m_Part.Reset(str);

		InputBuffer.Clear();
		for(int i = 0; i < 128; i++){
			m_nCheck[i] = 0;
		}
		for(int i = 0; i < str.Length - 1; i++){
			InputBuffer.Append(str[i], false);
			m_nCheck[i] = 1;
		}
		InputBuffer.Refresh();
		for(int i = 0; i < str.Length - 1; i++){
			m_Part.Reaction();
			InputBuffer.Next();
		}
		m_nNow = Top() + str.Length - 1;
		RefreshRome();
		SetInputPos();
	}

	// First letter of the part m_nAccess in the sentence
	int Top()
	{
		int n = 0;
		for(int i = 0; i < m_nAccess; i++){
			n += m_strPart[i].Length;
		}
		return n;
	}

	void DefaultVar(int nAccess)
	{
		for(int i = 0; i < m_nID[nAccess].Length; i++){
			m_nVar[nAccess][i] = m_nRomeID[m_nID[nAccess][i] % 5000];
		}
	}

	// Romaji of an area with its spelling in m_nVar, or half-width kana in kana input;
	// ID+5000 is the kana after a small っ
	string Area(int nAccess, int nArea)
	{
		int nID = m_nID[nAccess][nArea];
		string str;
		if(Global.rome){
			str = GetRome(nID % 5000, m_nVar[nAccess][nArea]);
			if(str != null && nID >= 5000){
				str = str[0] + str;
			}
		}else{
			str = m_strRome[nID % 5000][1];
			if(nID >= 5000){
				str = "ｯ" + str;
			}
		}
		return str;
	}

	string PartText(int nAccess)
	{
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < m_nID[nAccess].Length; i++){
			sb.Append(Area(nAccess, i));
		}
		return sb.ToString();
	}

	void ShowText()
	{
		if(m_bNormal == false){
			return;
		}
		if(m_bRuby && m_strRuby.Length > 0){
			m_Text.text = m_strRuby + "\n" + m_strShow;
		}else{
			m_Text.text = m_strShow;
		}
	}

	// Rows of romaji: the parts in rows of ROW letters, what is typed coloured, misses red
	void RefreshRome()
	{
		if(m_bNormal == false){
			return;
		}
		int nRows = 0;
		while(nRows < m_Input.Length && m_Input[nRows] != null){
			++nRows;
		}
		string col;
		if(m_Mode == MODE.MODE1){
			col = m_bSpeed ? "blue" : "lime";
		}else{
			col = m_bDefaultColor ? "blue" : "cyan";
		}

		int nRow = 0;
		int nCol = 0;
		m_sbInput.Length = 0;
		m_strCol = null;
		for(int i = 0; i < m_strPart.Length; i++){
			string str = m_strPart[i];
			if(nCol > 0 && nCol + str.Length > ROW && nRow < nRows - 1){
				Put(null, "");
				m_Input[nRow++].text = m_sbInput.ToString();
				m_sbInput.Length = 0;
				nCol = 0;
			}
			if(i == m_nAccess){
				m_nCol = nCol;
			}
			int nTyped = 0;
			if(i < m_nAccess){
				nTyped = str.Length;
			}else if(i == m_nAccess){
				nTyped = m_Part.GetPassCount();
			}
			for(int j = 0; j < nTyped; j++){
				Put(m_nMark[i][j] == 2 ? "red" : col, str[j].ToString());
			}
			if(m_bErasePart == false && nTyped < str.Length){
				Put(null, str.Substring(nTyped));
			}
			nCol += str.Length;
		}
		Put(null, "");
		m_Input[nRow].text = m_sbInput.ToString();
		for(int i = nRow + 1; i < nRows; i++){
			m_Input[i].text = "";
		}
	}

	// Appends str in colour col (null: none), changing the tag only when the colour changes
	void Put(string col, string str)
	{
		if(col != m_strCol){
			if(m_strCol != null){
				m_sbInput.Append("</color>");
			}
			if(col != null){
				m_sbInput.Append("<color=" + col + ">");
			}
			m_strCol = col;
		}
		m_sbInput.Append(str);
	}
}
