using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The object every page registers with: the page stack, the menu chosen at each depth, the User
/// record, sound, the shared typing engines and the game's data.
/// </summary>
public class Touch : MonoBehaviour
{
	const int VERSION = 100;		// 1.00
	const int ALPHA_NUM = 41;		// A-Z, 0-9, - ! ? , .
	const int CAT_NUM = 6;			// cats on the home page
	const int BKGND_NUM = 30;		// three setting pages of ten
	const float BGM_FADE = 1.0f;

	public GameObject m_gNotice;	// carries the Notice

	List<PageAbstract> m_Page = new List<PageAbstract>();
	int[] m_nMenu = new int[10];	// menu chosen on the page at each depth

	User m_User;
	ExcelData m_Excel;
	Achieve m_Achieve = new Achieve();
	Notice m_Notice;
	Sprite m_sptBkgnd;

	string[] m_strWord;
	SortInfo[] m_WordInfo;
	string[][] m_strRome;
	string[] m_strKana;
	Dictionary<char, char> m_KanaData = new Dictionary<char, char>();
	List<string>[,] m_LowList = new List<string>[7, 3];
	Dictionary<string, string> m_HighText;
	Dictionary<string, string> m_HighText2;

	TypeHome m_TypeHome;
	TypeWord m_TypeWord;
	TypeWord2 m_TypeWord2;
	TypeRome m_TypeRome;
	TypeRome2 m_TypeRome2;
	TypeWords m_TypeWords;
	TypeRomes m_TypeRomes;

	int[] m_nCatID = new int[CAT_NUM];
	int[] m_nSpeedData = new int[6];	// speed and accuracy of the three speed test stages
	string m_strHighTitle;
	string m_strWeakKey = "";
	string m_strBgm = "";
	int m_nBgmType;

	public bool LoadScene { get; set; }
	public bool Hold { get; set; }
	public bool Ready { get; set; }
	public bool Skip { get; set; }
	public bool FirstTheme { get; set; }
	public int Lesson { get; set; }
	public int Step { get; set; }
	public bool Clear { get; set; }
	public bool Timeout { get; set; }
	public int HighMenu { get; set; }
	public int HighMenu2 { get; set; }
	public int SelTab { get; set; }
	public int SelItem { get; set; }
	public int SpeedStep { get; set; }
	public int FocusRank { get; set; }
	public string Comment { get; set; }
	public int Version { get { return VERSION; } }
	public ExcelData Excel { get { return m_Excel; } }
	public Sprite Bkgnd { get { return m_sptBkgnd; } }
	public int BkgndNum { get { return BKGND_NUM; } }

	void Awake()
	{
		Global.touch = gameObject;

		m_User = FileController.Load<User>(Application.persistentDataPath);
		if (m_User == null)
		{
			m_User = new User();
		}
		Global.rome = m_User.m_bRomeMode;

		m_Excel = Resources.Load<ExcelData>("Data/ExcelData");
		m_sptBkgnd = Resources.Load<Sprite>("Bkgnd/" + m_User.m_nBkgnd);

		// Word list "word,translation,note", handed with its entries sorted by word length
		m_strWord = LoadText("Data/word").Trim('\n').Split('\n');
		m_WordInfo = new SortInfo[m_strWord.Length];
		for (int i = 0; i < m_strWord.Length; i++)
		{
			m_WordInfo[i].nID = i;
			m_WordInfo[i].nLength = m_strWord[i].IndexOf(',');
		}
		m_WordInfo = m_WordInfo.OrderBy(w => w.nLength).ToArray();

		// Romaji table: line i is kana ID i, TAB-separated; kana keys "key TAB kana"
		m_strRome = LoadText("Data/rome").Split('\n').Select(s => s.Split('\t')).ToArray();
		foreach (string s in LoadText("Data/kana").Split('\n'))
		{
			if (s.Length > 2)
			{
				m_KanaData[s[0]] = s[2];
			}
		}
		m_strKana = Sentences(LoadText("Data/japanese"));

		// Beginner lists "#lesson-list", and the passages "#title"
		Dictionary<string, string> low = Blocks("Data/low");
		for (int i = 0; i < 7; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				m_LowList[i, j] = new List<string>();
				if (low.TryGetValue(i + "-" + j, out string s))
				{
					m_LowList[i, j].AddRange(Sentences(s));
				}
			}
		}
		m_HighText = Blocks("Data/high");
		m_HighText2 = Blocks("Data/high2");

		m_Notice = m_gNotice.GetComponent<Notice>();

		// Effect slots, then the Auto preset saved by the Effekseer page
		EfkPlayer.Start();
		string strPath = Application.persistentDataPath + "/info/effekseer";
		if (File.Exists(strPath))
		{
			EfkPack pack = JsonUtility.FromJson<EfkPack>(File.ReadAllText(strPath));
			if (pack.Auto.path.Length > 0)
			{
				EfkPlayer.SetEffekseer(PlayerPrefs.GetInt("Effekseer Slot", 0), pack.Auto);
			}
		}
	}

	void Update()
	{
		Singleton<SoundPlayer>.instance.Update();
	}

	string LoadText(string path)
	{
		return Resources.Load<TextAsset>(path).text;
	}

	// Sentences joined by '$', each without its leading and trailing newline
	string[] Sentences(string str)
	{
		return str.Split('$').Select(s => s.Trim('\n')).ToArray();
	}

	// Blocks "#name\ntext" by name
	Dictionary<string, string> Blocks(string path)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		foreach (string s in LoadText(path).Split('#'))
		{
			int n = s.IndexOf('\n');
			if (n > 0)
			{
				dic[s.Substring(0, n)] = s.Substring(n + 1).Trim('\n');
			}
		}
		return dic;
	}

	// Pages

	public void AddSubMenu(PageAbstract page)
	{
		m_Page.Add(page);
	}

	public void RemoveSubMenu(PageAbstract page)
	{
		m_Page.Remove(page);
	}

	public PageAbstract GetPrevPage(PageAbstract page)
	{
		int n = m_Page.IndexOf(page);
		return n > 0 ? m_Page[n - 1] : null;
	}

	public PageAbstract GetNextPage(PageAbstract page)
	{
		int n = m_Page.IndexOf(page);
		return (n >= 0 && n < m_Page.Count - 1) ? m_Page[n + 1] : null;
	}

	public PageAbstract GetPage(int nID)
	{
		return m_Page[nID];
	}

	public int GetPageNum()
	{
		return m_Page.Count;
	}

	public PageAbstract GetLastPage()
	{
		return m_Page[m_Page.Count - 1];
	}

	public bool IsFrontPage(PageAbstract page)
	{
		return GetLastPage() == page;
	}

	public bool IsFirstPage(PageAbstract page)
	{
		return m_Page[0] == page;
	}

	// The menu chosen on the front page, kept by its depth (home = 0)
	public void SetMenu(int nSel)
	{
		m_nMenu[m_Page.Count - 1] = nSel;
	}

	public int GetMenu(int nDepth)
	{
		return m_nMenu[nDepth];
	}

	// First: First -> First2 (theme) -> home
	public void FirstNext(PageAbstract page)
	{
		page.Hide();
		if (page.m_strName == "First")
		{
			FirstTheme = true;
			SceneManager.LoadSceneAsync("First2", LoadSceneMode.Additive);
			return;
		}
		Hold = false;
		SaveUser();
		PlayBgm(0);
	}

	// Closes the pages above home, then opens the chosen course page without fades.
	// type 1-3: course, num its menu; -1: the last lesson; -2: home.
	public void Shortcut(int nType, int nNum)
	{
		StartCoroutine(CoShortcut(nType, nNum));
	}

	IEnumerator CoShortcut(int nType, int nNum)
	{
		for (int i = m_Page.Count - 1; i > 0; i--)
		{
			m_Page[i].Hide();
		}
		while (m_Page.Count > 1)
		{
			yield return C.LittleWait;
		}

		int[] nMenu = { nType, nNum, 0 };
		if (nType == -1)
		{
			nMenu = (int[])m_User.m_nLastMenu.Clone();
		}
		List<string> scene = new List<string>();
		if (nMenu[0] >= 0 && nMenu[0] <= 3)
		{
			scene.Add("Course");
		}
		if (nMenu[0] == 1 || nMenu[0] == 2)
		{
			scene.Add("Lesson");
			if (nType == -1)
			{
				scene.Add("Topic");
				Lesson = nMenu[2];
				Step = 0;
			}
		}
		if (nMenu[0] == 3)
		{
			scene.Add("HighMenu");
			SelTab = nMenu[2];
		}
		if (nMenu[0] == 4)
		{
			scene.Add("Course2");
		}
		if (scene.Count == 0)
		{
			Hold = false;
			yield break;
		}
		for (int i = 0; i < 3; i++)
		{
			m_nMenu[i] = nMenu[i];
		}

		// One page at a time, so each Awake finds the page below started (Topic reads Lesson's nodes)
		Skip = true;
		foreach (string s in scene)
		{
			int n = m_Page.Count;
			SceneManager.LoadSceneAsync(s, LoadSceneMode.Additive);
			while (m_Page.Count == n)
			{
				yield return null;
			}
		}
		yield return new WaitForSeconds(0.1f);
		Skip = false;
		Hold = false;
	}

	// User

	public User GetUser()
	{
		return m_User;
	}

	public void SaveUser()
	{
		FileController.Save(Application.persistentDataPath, m_User);
	}

	public void CheckPath()
	{
		try
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			string str = Application.persistentDataPath + "/check";
			File.WriteAllText(str, "");
			File.Delete(str);
		}
		catch (Exception)
		{
			m_Notice.SetMessage("セーブデータを保存できません\n" + Application.persistentDataPath, 10);
		}
	}

	public void Link(string url)
	{
		Application.OpenURL(url);
	}

	public bool IsDark()
	{
		return m_User.m_nTheme == 1;
	}

	public bool IsAnimation()
	{
		return m_User.m_bAnimation;
	}

	public bool IsTuto()
	{
		return m_Page.Exists(p => p.m_strName == "Tuto");
	}

	public bool IsSpeedTest()
	{
		return m_nMenu[0] == 4;
	}

	public bool IsPractice()
	{
		return m_nBgmType == 1;
	}

	// Kept for the shortcut menu's F; preloading pages under Ready does not change it
	public void SetLastMenu(int nMenu)
	{
		SetLastMenu(nMenu, -1, -1);
	}

	public void SetLastMenu(int nMenu, int nMenu2, int nMenu3)
	{
		if (Ready)
		{
			return;
		}
		m_User.m_nLastMenu[0] = nMenu;
		m_User.m_nLastMenu[1] = nMenu2;
		m_User.m_nLastMenu[2] = nMenu3;
	}

	public string GetWeakKey()
	{
		return m_strWeakKey;
	}

	public void SetWeakKey(string str)
	{
		m_strWeakKey = str;
	}

	// Sound

	public void PlaySE(int nID)
	{
		PlaySE(nID, m_User.m_bSE);
	}

	// bPlay false only loads the sound
	public void PlaySE(int nID, bool bPlay)
	{
		Singleton<SoundPlayer>.instance.PlaySE("se" + nID.ToString("00"), bPlay);
	}

	// 0 normal, 1 practice, of the pair the user chose; preloaded pages don't switch it
	public void PlayBgm(int nID)
	{
		if (Ready)
		{
			return;
		}
		m_nBgmType = nID;
		string str = "bgm" + (m_User.m_nBgm * 2 + nID).ToString("00");
		if (!m_User.m_bBgm || str == m_strBgm)
		{
			return;
		}
		m_strBgm = str;
		Singleton<SoundPlayer>.instance.PlayBGM(str, BGM_FADE);
	}

	public void StopBgm()
	{
		m_strBgm = "";
		Singleton<SoundPlayer>.instance.StopBGM(BGM_FADE);
	}

	// Notices

	public void Notice(int nID)
	{
		m_Notice.SetNotice(nID);
	}

	// Pages preloaded under Ready show no tips
	public void Notice2(string str)
	{
		if (Ready)
		{
			return;
		}
		m_Notice.SetNotice2(str, 5);
	}

	public void Notice3(string str, Vector2 pos, float wait, int se)
	{
		m_Notice.SetNotice3(str, pos, wait, se);
	}

	// Sprites

	public Sprite GetButton2(int nID) { return Resources.Load<Sprite>("Button2/" + nID); }
	public Sprite GetClear(int nID) { return Resources.Load<Sprite>("Clear/" + nID); }
	public Sprite GetLessonSprite(int nID) { return Resources.Load<Sprite>("Lesson/" + nID); }
	public Sprite GetKeyItem(int nID) { return Resources.Load<Sprite>("KeyItem/" + nID); }
	public Sprite GetItem(int nID) { return Resources.Load<Sprite>("Item/" + nID); }
	public Sprite GetEffect(int nID) { return Resources.Load<Sprite>("Effect/" + nID); }
	public Sprite GetRomeSprite(int nID) { return Resources.Load<Sprite>("Rome/" + nID); }
	public Sprite GetThumbnail(int nID) { return Resources.Load<Sprite>("Thumbnail/" + nID); }
	public Sprite GetTrophy(int nID) { return Resources.Load<Sprite>("Trophy/" + nID); }
	public Sprite GetBkgndS(int nID) { return Resources.Load<Sprite>("BkgndS/" + nID); }
	public Sprite GetCat(int nID) { return Resources.Load<Sprite>("Cat/" + m_nCatID[nID]); }
	public Sprite GetCat2(int nID) { return Resources.Load<Sprite>("Cat2/" + m_nCatID[nID]); }
	public Sprite GetCat3(int nID) { return Resources.Load<Sprite>("Cat3/" + m_nCatID[nID]); }

	// Background shown on every page
	public void SetBkgnd(int nID)
	{
		m_sptBkgnd = Resources.Load<Sprite>("Bkgnd/" + nID);
		foreach (PageAbstract page in m_Page)
		{
			page.SetBkgnd(m_sptBkgnd);
		}
	}

	// The 41 letters of a style; those it lacks come from style 0 and mark Global.within_line
	public void CreateAlpha(int nStyle)
	{
		Sprite[] alpha = new Sprite[ALPHA_NUM];
		Global.within_line = ALPHA_NUM;
		for (int i = 0; i < ALPHA_NUM; i++)
		{
			alpha[i] = Resources.Load<Sprite>("Alphabet/" + nStyle + "/" + i);
			if (alpha[i] == null)
			{
				Global.within_line = Math.Min(Global.within_line, i);
				alpha[i] = Resources.Load<Sprite>("Alphabet/0/" + i);
			}
		}
		GetTypeHome().SetSprite(alpha);
		GetTypeWord2().SetSprite(alpha);
	}

	// Cats

	// Six cats of those opened (ten, and ten more a reward level), in turn
	public void LoadCat(int nCount)
	{
		int num = 10 * (m_User.m_nRewardLV[m_User.m_nCat == 0 ? Achieve.PHOTO : Achieve.ILLUST] + 1);
		for (int i = 0; i < CAT_NUM; i++)
		{
			m_nCatID[i] = (nCount * CAT_NUM + i) % num;
		}
	}

	public int GetCatID(int nID)
	{
		return m_nCatID[nID];
	}

	public int GetCatID()
	{
		return m_nCatID[SelItem];
	}

	public int GetCatEffect(int nCatID)
	{
		return 0;
	}

	// Engines

	public TypeHome GetTypeHome()
	{
		if (m_TypeHome == null)
		{
			m_TypeHome = new TypeHome();
			m_TypeHome.SetTouch(this);
		}
		return m_TypeHome;
	}

	public TypeWord GetTypeWord()
	{
		if (m_TypeWord == null)
		{
			m_TypeWord = new TypeWord();
			m_TypeWord.SetTouch(this);
			m_TypeWord.SetWord(m_strWord, m_WordInfo);
		}
		return m_TypeWord;
	}

	public TypeWord2 GetTypeWord2()
	{
		if (m_TypeWord2 == null)
		{
			m_TypeWord2 = new TypeWord2();
			m_TypeWord2.SetTouch(this);
			m_TypeWord2.SetWord(m_strWord, m_WordInfo);
		}
		return m_TypeWord2;
	}

	public TypeRome GetTypeRome()
	{
		if (m_TypeRome == null)
		{
			m_TypeRome = new TypeRome();
			m_TypeRome.SetTouch(this);
			m_TypeRome.SetRomeID(m_User.m_nRomeID);
			m_TypeRome.SetRome(m_strRome);
			m_TypeRome.SetKana(m_strKana);
			m_TypeRome.SetKanaData(m_KanaData);
		}
		return m_TypeRome;
	}

	public TypeRome2 GetTypeRome2()
	{
		if (m_TypeRome2 == null)
		{
			m_TypeRome2 = new TypeRome2();
			m_TypeRome2.SetTouch(this);
			m_TypeRome2.SetRomeID(m_User.m_nRomeID);
			m_TypeRome2.SetRome(m_strRome);
			m_TypeRome2.SetKana(m_strKana);
			m_TypeRome2.SetKanaData(m_KanaData);
			m_TypeRome2.SetLowFile(m_LowList);
		}
		return m_TypeRome2;
	}

	public TypeWords GetTypeWords()
	{
		if (m_TypeWords == null)
		{
			m_TypeWords = new TypeWords();
			m_TypeWords.SetTouch(this);
		}
		return m_TypeWords;
	}

	public TypeRomes GetTypeRomes()
	{
		if (m_TypeRomes == null)
		{
			m_TypeRomes = new TypeRomes();
			m_TypeRomes.SetTouch(this);
			m_TypeRomes.SetRomeID(m_User.m_nRomeID);
			m_TypeRomes.SetRome(m_strRome);
			m_TypeRomes.SetKana(m_strKana);
			m_TypeRomes.SetKanaData(m_KanaData);
		}
		return m_TypeRomes;
	}

	// Romaji

	public string GetJP(int nID)
	{
		return m_strRome[nID][0];
	}

	public string GetRome(int nID)
	{
		return m_strRome[nID][2 + m_User.m_nRomeID[nID]];
	}

	public bool IsChangeRome(int nID)
	{
		return m_strRome[nID].Length > 3;
	}

	public void PlusRomeID(int nID)
	{
		m_User.m_nRomeID[nID]++;
		if (2 + m_User.m_nRomeID[nID] >= m_strRome[nID].Length)
		{
			m_User.m_nRomeID[nID] = 0;
		}
		SaveUser();
	}

	public void ResetRomeID()
	{
		for (int i = 0; i < m_User.m_nRomeID.Length; i++)
		{
			m_User.m_nRomeID[i] = 0;
		}
		SaveUser();
	}

	// Advanced

	public void SetHighTitle(string str)
	{
		m_strHighTitle = str;
	}

	public string GetHighTitle()
	{
		return m_strHighTitle;
	}

	// English: the title line, then the lines to type
	public string GetHighText()
	{
		return m_strHighTitle + "\n" + m_HighText[m_strHighTitle];
	}

	// Japanese: sentences joined by '$'
	public string GetHighText2()
	{
		return string.Join("$", Sentences(m_HighText2[m_strHighTitle]));
	}

	// Trophy band of a speed, 0 the fastest to 3; English in letters, Japanese in keys a minute
	public int GetHighClearID(int nSpeed)
	{
		int[] nLine = m_nMenu[1] == 0 ? new int[] { 300, 240, 180 } : new int[] { 320, 250, 180 };
		for (int i = 0; i < 3; i++)
		{
			if (nSpeed >= nLine[i])
			{
				return i;
			}
		}
		return 3;
	}

	// Speed test

	public void SetSpeedData(int nID, int nData)
	{
		m_nSpeedData[nID] = nData;
	}

	public int GetSpeedData(int nID)
	{
		return m_nSpeedData[nID];
	}

	public int GetSpeedID(int nNum)
	{
		return UnityEngine.Random.Range(0, nNum);
	}

	// Average speed of the stages so far, times their average accuracy
	public int GetScore()
	{
		int n = SpeedStep + 1;
		return Average(n, 0) * Average(n, 1) / 100;
	}

	// Average over the first n stages of their speed (0) or accuracy (1)
	int Average(int n, int nData)
	{
		int nSum = 0;
		for (int i = 0; i < n; i++)
		{
			nSum += m_nSpeedData[i * 2 + nData];
		}
		return nSum / n;
	}

	// Place of a score in the top ten (10: out of it); a tie goes above the old record
	public int GetRank(int nScore)
	{
		int n = 0;
		while (n < 10 && m_User.m_SpeedData[n].nScore > nScore)
		{
			n++;
		}
		return n;
	}

	// From Topic4: the next stage, the start again after a failed stage, or the final rank
	public void SpeedNext()
	{
		PageAbstract page = GetLastPage();
		PageAbstract prev = GetPrevPage(page);
		// Hidden first: the refresh of Course2 under them clears FocusRank
		page.Hide();
		prev.Hide();
		string strNext = null;
		if (SpeedStep == 0) strNext = "Speed2";
		if (SpeedStep == 1) strNext = "Speed3";
		if (SpeedStep == 2)
		{
			strNext = "Rank";
			int nScore = GetScore();
			FocusRank = GetRank(nScore);
			if (FocusRank < 10)
			{
				RecordData[] data = m_User.m_SpeedData;
				for (int i = 9; i > FocusRank; i--)
				{
					data[i] = data[i - 1];
				}
				data[FocusRank] = new RecordData();
				data[FocusRank].nSpeed = Average(3, 0);
				data[FocusRank].nPer = Average(3, 1);
				data[FocusRank].nScore = nScore;
				data[FocusRank].time = DateTime.Now;
			}
			else
			{
				FocusRank = -1;
			}
			SaveUser();
		}
		if (strNext != null)
		{
			LoadScene = true;
			StartCoroutine(CoNext(prev, strNext));
		}
	}

	IEnumerator CoNext(PageAbstract page, string str)
	{
		while (m_Page.Contains(page))
		{
			yield return C.LittleWait;
		}
		SceneManager.LoadSceneAsync(str, LoadSceneMode.Additive);
	}

	// Achievements

	// Marks the newly reached achievements, raises their rewards, returns the first or -1
	public int CheckAchieve()
	{
		int nFirst = -1;
		bool bNew = true;
		while (bNew)
		{
			bNew = false;
			for (int i = 0; i < Achieve.MAX_ACHIEVE; i++)
			{
				if (!m_Achieve.IsExist(i) || m_User.m_bAchieve[i] || GetAchievePass(i) < m_Achieve.Num(i))
				{
					continue;
				}
				m_User.m_bAchieve[i] = true;
				if (m_Achieve.Reward(i) != Achieve.NON)
				{
					m_User.m_nRewardLV[m_Achieve.Reward(i)]++;
				}
				if (nFirst == -1)
				{
					nFirst = i;
				}
				bNew = true;
			}
		}
		return nFirst;
	}

	public bool IsAchieve(int nID) { return m_User.m_bAchieve[nID]; }
	public bool IsAchieveExist(int nID) { return m_Achieve.IsExist(nID); }
	public string GetAchieveText(int nID) { return m_Achieve.Text(nID); }
	public string[] GetAchieveArray(int nID) { return m_Achieve.TextArray(nID); }
	public int GetReward(int nID) { return m_Achieve.Reward(nID); }
	public string GetRewardText(int nID) { return m_Achieve.RewardText(nID); }
	public int GetAchieveNum(int nID) { return m_Achieve.Num(nID); }

	// Progress toward the achievement's number, from the record
	public int GetAchievePass(int nID)
	{
		User u = m_User;
		int n = 0;
		switch (nID)
		{
		case Achieve.CAT_CLEAR: case Achieve.CAT_CLEAR2: n = u.m_nPhotoClear.Sum(); break;
		case Achieve.CAT_FULL_CLEAR: case Achieve.CAT_FULL_CLEAR2: n = u.m_nPhotoClear.Count(c => c >= 5); break;
		case Achieve.ILLUST_CLEAR: case Achieve.ILLUST_CLEAR2: n = u.m_nIllustClear.Sum(); break;
		case Achieve.ILLUST_FULL_CLEAR: case Achieve.ILLUST_FULL_CLEAR2: n = u.m_nIllustClear.Count(c => c >= 5); break;
		case Achieve.CAT_TOUCH: case Achieve.CAT_TOUCH2: case Achieve.CAT_TOUCH3: n = u.m_nCatTouch; break;
		case Achieve.TUTO_CLEAR: n = u.m_bTuto.Count(b => b); break;
		case Achieve.LOW_CLEAR: n = LessonClear(0, 14); break;
		case Achieve.LOW2_CLEAR: n = LessonClear(1, 7); break;
		case Achieve.LOW3_CLEAR: n = LessonClear(2, 7); break;
		case Achieve.LOW_CLEAR_NUM: n = ClearNum(0) + ClearNum(1) + ClearNum(2); break;
		case Achieve.MIDDLE_CLEAR: case Achieve.MIDDLE_CLEAR2: n = LessonClear(3, m_Achieve.Num(nID)); break;
		case Achieve.MIDDLE_CLEAR_NUM: case Achieve.MIDDLE_CLEAR_NUM2: n = ClearNum(3); break;
		case Achieve.MIDDLE2_CLEAR: case Achieve.MIDDLE2_CLEAR2: n = LessonClear(4, m_Achieve.Num(nID)); break;
		case Achieve.MIDDLE2_CLEAR_NUM: case Achieve.MIDDLE2_CLEAR_NUM2: n = ClearNum(4); break;
		case Achieve.HIGH_CLEAR: n = HighClear(u.m_HighData, 0); break;
		case Achieve.HIGH_SPEED: n = HighClear(u.m_HighData, 240); break;
		case Achieve.HIGH_SPEED2: n = HighClear(u.m_HighData, 300); break;
		case Achieve.HIGH2_CLEAR: n = HighClear(u.m_HighData2, 0); break;
		case Achieve.HIGH2_SPEED: n = HighClear(u.m_HighData2, 250); break;
		case Achieve.HIGH2_SPEED2: n = HighClear(u.m_HighData2, 320); break;
		case Achieve.ALL_CLEAR:
			n = LessonClear(0, 14) + LessonClear(1, 7) + LessonClear(2, 7) + LessonClear(3, 14) + LessonClear(4, 14)
				+ HighClear(u.m_HighData, 0) + HighClear(u.m_HighData2, 0);
			break;
		case Achieve.ALL_CLEAR_NUM: case Achieve.ALL_CLEAR_NUM2:
			n = ClearNum(0) + ClearNum(1) + ClearNum(2) + ClearNum(3) + ClearNum(4)
				+ u.m_HighData.Sum(d => d.Sum(l => l.nClear)) + u.m_HighData2.Sum(d => d.Sum(l => l.nClear));
			break;
		case Achieve.SPEED_UPDATE: n = u.m_nSpeedUpdate; break;
		case Achieve.SPEED_RANKIN: n = u.m_nRankInNum; break;
		case Achieve.ACHIEVE_NUM: case Achieve.ACHIEVE_NUM2: case Achieve.ACHIEVE_NUM3: n = u.m_bAchieve.Count(b => b); break;
		}
		return Math.Min(n, m_Achieve.Num(nID));
	}

	// Cleared lessons among lessons 1 to nNum of a course
	int LessonClear(int nType, int nNum)
	{
		return m_User.m_LessonData[nType].Take(nNum).Count(l => l.nClear > 0);
	}

	int ClearNum(int nType)
	{
		return m_User.m_LessonData[nType].Sum(l => l.nClear);
	}

	int HighClear(LessonData[][] data, int nSpeed)
	{
		return data.Sum(d => d.Count(l => l.nClear > 0 && l.nData >= nSpeed));
	}

	// Achievements reached, in tenths of a percent of all
	public int GetAchievePer()
	{
		return m_User.m_bAchieve.Count(b => b) * 1000 / Enumerable.Range(0, Achieve.MAX_ACHIEVE).Count(m_Achieve.IsExist);
	}

	// Cat power: the cat touches
	public int GetPower()
	{
		return m_User.m_nCatTouch;
	}
}
