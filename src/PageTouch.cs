/*
 * Drives the top page of a typing game: it shows six cat pictures, two rotating tip panels, sound
 * and cat-style toggles, and hotkeys that open other scenes. Start fills the tip tables and wires
 * clicks, then RefreshTouch rebuilds the cats, marks and tips, and RefreshSpine reveals the
 * animated cats once the page has shown. In photo mode (m_nCat 0), SpineCat replaces each photo
 * that has a Spine prefab with an animated copy. Update and OnCompleteMove step each SpineUnit
 * through START, PLAY and WAIT, sharing m_SpineUnit, m_TrackEntry and m_SpineAnimation by slot
 * index. A glowing menu effect runs when progress has grown since OnMenu last saved it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

/// <summary>
/// Wraps a list so that m_Mark can hold one list of mark objects per cat slot in a serialized
/// array.
/// </summary>
[Serializable]
public class ObjectList
{
	public List<GameObject> List = new List<GameObject>();

	public ObjectList(List<GameObject> list)
	{
		List = list;
	}
}

/// <summary>
/// Timing state for one animated cat: it waits delay seconds, plays the named animation count
/// times, then waits wait seconds and repeats. time holds when the current START or WAIT began.
/// </summary>
public class SpineUnit
{
	public enum State
	{
		START,
		PLAY,
		WAIT,
		END
	}

	public State state;

	public string name = "move";
	public float delay = 1;
	public float time;
	public int count = 1;
	/// <summary>
	/// Number of plays finished in the current cycle; reset to 0 on entering WAIT.
	/// </summary>
	public int now = 0;
	public float wait = 60;
}

public class PageTouch : PageAbstract
{
	public Image[] m_Cat = new Image[6];
	public Image[] m_Cat2 = new Image[6];
	public Image[] m_SpineBkgnd = new Image[6];
	public Text[] m_Text = new Text[2];
	public Text[] m_Text2 = new Text[3];
	public Toggle[] m_Sound = new Toggle[2];
	public Toggle[] m_Toggle = new Toggle[2];
	/// <summary>
	/// Per slot, five mark objects that SetMark turns on or off; index 4 stands for five or more
	/// clears.
	/// </summary>
	public ObjectList[] m_Mark = new ObjectList[6];

	public Text m_Note = null;

	private GameObject[] m_CatSpine = new GameObject[6];
	private SkeletonAnimation[] m_SpineAnimation = new SkeletonAnimation[6];
	private SpineUnit[] m_SpineUnit = new SpineUnit[6];
	private TrackEntry[] m_TrackEntry = new TrackEntry[6];

	public DOTweenAnimation m_MenuTween = null;

	/// <summary>
	/// Number of RefreshTouch calls so far; GetMsgID uses zero to spot the first tip shown, and
	/// LoadCat receives it.
	/// </summary>
	private int m_nTopCount = 0;
	private string[] m_strMsg;
	private string[] m_strMsg2;
	/// <summary>
	/// Times each tip has been shown, indexed like m_strMsg; GetMsgID favors low counts.
	/// </summary>
	private int[] m_nWeight;
	private int[] m_nWeight2;
	private bool m_bMenuEffect = false;
	private float m_fMenuEffectTime = 0;
	private RectTransform m_rtMenu;
	private int m_nTemp;

	protected override void Start()
	{
		SetAnimation();

		string[] ymsg = new string[]{
			"学校や会社などで使用される場合はライセンス|契約が必要になります(Windows版）",
			"最初はチュートリアル、次に初級コースの|基本練習をくり返し練習しましょう",
			"最初のうちは初級コースの基本練習を|納得できるまで何度もクリアしましょう",
			"継続は力なりです|少しずつでも練習してくださいね",
			"手元を見ていると上達しないのです|ホームポジションを維持すれば大丈夫",
			"手が疲れてきたら終わりにしましょう|無理をせずにのんびり少しずつ",
			"タイプ練習は楽しく楽しく♪|リズミカルにタイプすれば上達するかも",
			"タイピング速度が上がってきたらスピードテスト|にも挑戦してみてください",
			"右クリックでショートカットメニューが開きます|(チュートリアル中など開かない場所もあります)",
			"猫の写真をクリックすると…？|（イラストでもねこタッチ可能になりました）",
			"ねこタッチが新しくなりました|写真をクリックするか数字を入力してください",
			"右クリックで開くショートカットメニューで|前回の続きから再開できます",
		};
		string[] nmsg = new string[]{
			"個人以外での使用|にはライセンス|契約が必要です",
			"右クリックで|ショートカット|メニュー",
			"ホームポジション|が大事",
			"手元を見ずに|タイピング！",
			"楽しく練習|毎日継続|上達間違いなし！",
			"疲れたら猫達に|いやされましょう|写真をクリック！",
			"和風の練習曲が|個人的にオススメ",
			"音楽や背景は|達成度に応じて|増えていきます",
			"タイピングの|たちつてと",
			"ひじを曲げて|肩や腕の力を|抜きましょう",
			"ひとりの時は|声に出しながら|やってみたり",
			"ＦとＪキーには|でっぱりがある|はず",
			"ローマ字入力|カナ入力|どっちが好み？",
			"ローマ字入力なら|まず母音の5つを|確実に覚えよう",
			"思考のままに|入力できる|カナ入力",
			"覚える文字キー|が少なくてすむ|ローマ字入力",
			"タイプマスターを|目指して",
			"キーボードは|友達だ！",
			"最初は初級基本|を繰り返し練習！|クリア数も稼ごう",
			"写真、イラスト|は10ずつ増えて|いきます",
			"写真、イラストを|クリックすると|…！？",
			"猫の写真|ジーと見つめて|いると…！",
			"イラストでも|ねこタッチできる|ようになりました",
			"メニューボタン|から達成度などを|登録してみてね",
			"シンプルとクール|とファンシー|テーマを選んでね",
			"選べない背景|音楽は達成度に|応じて開放！",
			"達成度に応じて|猫の写真やイラ|ストが増えます",
			"合計クリア数が|5でねこタッチ|などが開放！",
			"タイピングの|eスポーツがある|って知ってます？",
			"にゃんこパワーは|ねこタッチで|得られる力です",
			"テストに挑戦する|とスピードスコア|が決まります",
			"タブレット版|(Android版)|もあります",
		};

		// Each message is later split on '|' into display lines: at most two for m_Text and three
		// for m_Text2.
		m_strMsg = new string[ymsg.Length];
		for (int i = 0; i < ymsg.Length; i++)
		{
			m_strMsg[i] = ymsg[i];
		}

		m_strMsg2 = new string[nmsg.Length];
		for (int i = 0; i < nmsg.Length; i++)
		{
			m_strMsg2[i] = nmsg[i];
		}

		m_nWeight = new int[ymsg.Length];
		for (int i = 0; i < ymsg.Length; i++)
		{
			m_nWeight[i] = 0;
		}

		m_nWeight2 = new int[nmsg.Length];
		for (int i = 0; i < nmsg.Length; i++)
		{
			m_nWeight2[i] = 0;
		}

		// One shared PointerClick entry goes to every m_Cat EventTrigger, so OnClick has to find
		// the clicked slot from pointerPress.
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerClick;
		entry.callback.AddListener(OnClick);

		for (int i = 0; i < 6; i++)
		{
			m_Cat[i].GetComponent<EventTrigger>().triggers.Add(entry);
			m_CatSpine[i] = null;
			m_SpineAnimation[i] = null;
			m_SpineUnit[i] = null;
			m_TrackEntry[i] = null;
		}

		User user = m_Touch.GetUser();
		for (int i = 0; i < 2; i++)
		{
			// Turns on the toggle for the saved cat style (0 photo, 1 illustration).
			if (i == user.m_nCat) m_Toggle[i].isOn = true;
		}

		// Position of button 4 is where Update plays the menu effect.
		m_rtMenu = m_Button[4].GetComponent<RectTransform>();

		// Achievements are checked before RefreshTouch, which reads achievement state for the note
		// and the menu effect.
		m_Touch.CheckAchieve();
		RefreshTouch();

		base.Start();

		if(user.m_bBgm == false)
		{
			m_Sound[0].isOn = false;
		}
		if(user.m_bSE == false)
		{
			m_Sound[1].isOn = false;
		}
		
		m_Touch.CheckPath();
	}

	/// <summary>
	/// On the first run (m_nRun 0) it holds the page and loads the "First" scene additively instead
	/// of starting BGM. The run count is raised in both cases, and a version check follows.
	/// </summary>
	public void StartTouch()
	{
		User user = m_Touch.GetUser();
		if(user.m_nRun == 0)
		{
			m_Touch.Hold = true;
			SceneManager.LoadSceneAsync("First",LoadSceneMode.Additive);
		}
		else
		{
			m_Touch.PlayBgm(0);
		}
		user.m_nRun++;
		StartCoroutine(CheckVersion());
	}

	IEnumerator CheckVersion()
	{
		using UnityWebRequest request = UnityWebRequest.Get("http://typing-game.example/info/version.txt");
		// A three-second timeout keeps the check short; HTTP and network failures both show the
		// same notice.
		request.timeout = 3;
		yield return request.SendWebRequest();
		if (request.isHttpError)
		{
			string str = "バージョンチェックに失敗しました";
			m_Touch.Notice3(str,new Vector2(360, 354),3,12);
		}
		else if (request.isNetworkError)
		{
			string str = "バージョンチェックに失敗しました";
			m_Touch.Notice3(str,new Vector2(360, 354),3,12);
		}
		else
		{
			int version;
			if (int.TryParse(request.downloadHandler.text, out version))
			{
				// Only integers from 100 to 1000 count as versions. A newer one is shown with a
				// dot after its first digit, so 105 becomes "1.05".
				if (version >= 100 && version <= 1000)
				{
					if(version > m_Touch.Version)
					{
						string strver = version.ToString().Insert(1,".");
						string str = "新しいバージョン" + strver + "があります|「メニュー」→「ホームページ」から";
						m_Touch.Notice3(str,new Vector2(360, 354),5,5);
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes se00 to se08 to PlaySE and bgm00 and bgm01 to LoadBGM. The names come from "0" plus
	/// one digit, which holds for these indexes.
	/// </summary>
	public void LoadSound()
	{
		string strid = "se";
		for(int i = 0;i <= 8;i++)
		{
			strid = "se";
			strid += "0" + i.ToString();
			Singleton<SoundPlayer>.instance.PlaySE(strid, false);
		}
		string strbgm = "bgm";
		for(int i = 0;i < 2;i++)
		{
			strbgm = "bgm";
			strbgm += "0" + i.ToString();
			Singleton<SoundPlayer>.instance.LoadBGM(strbgm, 0);
		}
	}

	protected override void OnShowComplete()
	{
		base.OnShowComplete();
		RefreshSpine();
	}

	/// <summary>
	/// Nothing is refreshed while m_Touch.Ready is set, or when the page from GetNextPage has one
	/// of the listed names. In both cases the cats and tips stay as they were.
	/// </summary>
	protected override void Refresh()
	{
		if(m_Touch.Ready)
		{
			return;
		}
		string[] strSkip = new string[]{ "First", "First2", "Popup", "Setting", "Shortcut", "Menu" };
		PageAbstract next = m_Touch.GetNextPage(this);
		if (next != null)
		{
			for (int i = 0; i < strSkip.Length; i++)
			{
				if (next.m_strName == strSkip[i])
				{
					return;
				}
			}
		}
		RefreshTouch();
		RefreshSpine();
	}

	public void RefreshTouch()
	{
		RefreshCat();
		User user = m_Touch.GetUser();
		int nAchieve = m_Touch.GetAchievePer();
		int nScore = user.m_SpeedData[0].nScore;
		int nPower = m_Touch.GetPower();
		int nAchieveDiff = nAchieve - user.m_nRankingData[3];
		int nScoreDiff = nScore - user.m_nRankingData[4];
		int nPowerDiff = nPower - user.m_nRankingData[5];
		// Growth is weighted: achievement percent times ten plus score and power gains. For
		// example +50 achievement, +400 score and +200 power gives 1100, which is over 1000.
		// Starting the timer two seconds back makes the first effect play two seconds later, not
		// four.
		if (nAchieveDiff * 10 + nScoreDiff + nPowerDiff > 1000)
		{
			m_bMenuEffect = true;
			m_fMenuEffectTime = Time.time - 2;
		}

		// The first tip panel shows up to two lines and blanks the second if there is only one.
		int nID = GetMsgID(0, m_strMsg, m_nWeight);
		string[] strLine = m_strMsg[nID].Split('|');
		m_Text[0].text = strLine[0];
		if (strLine.Length > 1)
		{
			m_Text[1].text = strLine[1];
		}
		else
		{
			m_Text[1].text = "";
		}

		nID = GetMsgID(1, m_strMsg2, m_nWeight2);
		strLine = m_strMsg2[nID].Split('|');
		for (int i = 0; i < 3; i++)
		{
			if (i < strLine.Length)
			{
				m_Text2[i].text = strLine[i];
			}
			else
			{
				m_Text2[i].text = "";
			}
		}
		m_nTopCount++;
	}

	public void RefreshSpine()
	{
		if (m_Touch.GetUser().m_nCat != 0)
		{
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			if (m_CatSpine[i] != null)
			{
				C.SetAlpha(m_Cat[i], 0);
				m_SpineBkgnd[i].enabled = true;
				m_CatSpine[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Picks a tip index, preferring ones shown less often. On the very first run and first
	/// refresh, set 0 always gives index 1. Otherwise it makes ten random draws: any draw with a
	/// zero count wins at once, or else the lowest count among the draws wins. Index 0 is skipped
	/// while m_nTopCount is 0. If every draw is skipped, nID stays 1.
	/// </summary>
	private int GetMsgID(int nMsg, string[] strMsg, int[] table)
	{
		User user = m_Touch.GetUser();
		if (nMsg == 0 && user.m_nRun == 0 && m_nTopCount == 0)
		{
			table[1]++;
			return 1;
		}
		int nMin = 10000;
		int nID = 1;
		for (int i = 0; i < 10; i++)
		{
			int n = UnityEngine.Random.Range(0, strMsg.Length);
			if (m_nTopCount != 0 || n != 0)
			{
				if (table[n] >= 1)
				{
					if (table[n] < nMin)
					{
						nID = n;
						nMin = table[n];
					}
				}
				else
				{
					nID = n;
					break;
				}
			}
		}
		table[nID]++;
		if (nMsg == 0 && nID == 0)
		{
			// Once index 0 of set 0 is chosen, its count becomes 10000. No later draw is below the
			// starting minimum of 10000, so that tip is not shown again.
			table[0] = 10000;
		}
		return nID;
	}

	private void RefreshCat()
	{
		User user = m_Touch.GetUser();
		// Photo mode sets only m_Cat sprites. Illustration mode puts GetCat2 images on m_Cat2 and
		// GetCat3 images on m_Cat.
		m_Touch.LoadCat(m_nTopCount);
		for (int i = 0; i < 6; i++)
		{
			if (user.m_nCat == 0)
			{
				m_Cat[i].sprite = m_Touch.GetCat(i);
			}
			else
			{
				m_Cat2[i].sprite = m_Touch.GetCat2(i);
				m_Cat[i].sprite = m_Touch.GetCat3(i);
			}
		}
		RefreshMark();
		SpineCat();

		// Adds up clears over the first 100 photos and illustrations, stopping early once the
		// total reaches 3. The note shows only when ALL_CLEAR_NUM is achieved and the total is
		// below 3.
		int nClear = 0;
		for (int i = 0; i < 100; i++)
		{
			nClear += user.m_nPhotoClear[i];
			nClear += user.m_nIllustClear[i];
			if (nClear >= 3) break;
		}
		if (m_Touch.IsAchieve(Achieve.ALL_CLEAR_NUM) && nClear < 3)
		{
			m_Note.enabled = true;
			return;
		}
		m_Note.enabled = false;
	}

	public void RefreshMark()
	{
		User user = m_Touch.GetUser();
		for (int i = 0; i < 6; i++)
		{
			int num = 0;
			if (user.m_nCat == 0)
			{
				num = user.m_nPhotoClear[m_Touch.GetCatID(i)];
			}
			else
			{
				num = user.m_nIllustClear[m_Touch.GetCatID(i)];
			}
			SetMark(i, num);
		}
	}

	/// <summary>
	/// Shows one mark per clear up to four. From five clears on, only the fifth mark is shown, so 3
	/// lights marks 0 to 2 and 7 lights only mark 4.
	/// </summary>
	private void SetMark(int nID, int num)
	{
		for (int i = 0; i < 5; i++)
		{
			m_Mark[nID].List[i].SetActive(false);
		}
		if (num < 5)
		{
			for (int i = 0; i < num; i++)
			{
				m_Mark[nID].List[i].SetActive(true);
			}
			return;
		}
		m_Mark[nID].List[4].SetActive(true);
	}

	private void SpineCat()
	{
		// Old animated cats are destroyed first and their photos made opaque again, so repeat
		// calls never stack copies.
		for (int i = 0; i < 6; i++)
		{
			if (m_CatSpine[i] != null)
			{
				Destroy(m_CatSpine[i]);
				m_CatSpine[i] = null;
				m_SpineAnimation[i] = null;
				m_SpineUnit[i] = null;
				m_SpineBkgnd[i].enabled = false;
				C.SetAlpha(m_Cat[i], 1);
			}
		}
		if (m_Touch.GetUser().m_nCat != 0)
		{
			return;
		}

		ExcelData excel = m_Touch.Excel;
		int nCount = 0;
		for (int i = 0; i < 6; i++)
		{
			int nCatID = m_Touch.GetCatID(i);
			GameObject prefab = Resources.Load<GameObject>("Prefabs/Spine/" + nCatID.ToString());
			// Cats without a prefab under Prefabs/Spine keep their still photo.
			if (prefab == null) continue;

			m_SpineBkgnd[i].sprite = Resources.Load<Sprite>("Cat4/" + nCatID.ToString());
			Transform tfPrefab = prefab.GetComponent<Transform>();
			RectTransform rtBkgnd = m_SpineBkgnd[i].GetComponent<RectTransform>();
			Vector2 pos = Vector2.zero;
			float scaleX = 0.3069307f;
			float scaleY = 0.30714285f;
			// The prefab's own offset is scaled by the same factors used for its size and added to
			// the background's position. The copy is made with no parent and then attached with
			// worldPositionStays false, so this value ends up as its local position under "Touch".
			pos.x = rtBkgnd.position.x + tfPrefab.position.x * scaleX;
			pos.y = rtBkgnd.position.y + tfPrefab.position.y * scaleY;
			pos.x += 0.011f;
			pos.y += 0.012f;
			m_CatSpine[i] = Instantiate<GameObject>(prefab, pos, Quaternion.identity);

			GameObject touch = Global.touch;
			if (touch == null)
			{
				touch = GameObject.Find("Touch");
			}
			m_CatSpine[i].transform.SetParent(touch.transform, false);
			Vector2 scale = m_CatSpine[i].transform.localScale;
			scale.x = scale.x * scaleX;
			scale.y = scale.y * scaleY;
			m_CatSpine[i].transform.localScale = scale;
			m_SpineAnimation[i] = m_CatSpine[i].GetComponent<SkeletonAnimation>();

			PhotoEntity photo = null;
			for (int j = 0; j < excel.Photo.Count; j++)
			{
				if (excel.Photo[j].id == nCatID)
				{
					photo = excel.Photo[j];
					break;
				}
			}
			// Without a matching Photo row it plays "move" three times per cycle.
			int nNum = 3;
			string strName = "move";
			if (photo != null)
			{
				nNum = photo.photo_num;
				strName = photo.name;
			}

			m_SpineUnit[i] = new SpineUnit();
			m_SpineUnit[i].state = SpineUnit.State.START;
			m_SpineUnit[i].name = strName;
			// Each later cat gets a wider random delay range (2 to 7 s for the first, 2 to 12 s
			// for the second, and so on), so cats start at different times. The wait between
			// cycles is a whole number from 15 to 29 seconds.
			m_SpineUnit[i].delay = 2 + UnityEngine.Random.Range(0f, 5f + 5f * nCount);
			m_SpineUnit[i].count = nNum;
			m_SpineUnit[i].wait = 15 + UnityEngine.Random.Range(0, 15);
			m_SpineUnit[i].time = Time.time;
			// Kept hidden until RefreshSpine shows it and fades the photo out.
			m_CatSpine[i].SetActive(false);
			nCount++;
		}
	}

	public override void Update()
	{
		// Hotkeys: T speed test, A achievements, S settings, and 1 to 6 open the Popup scene for
		// that cat slot.
		if (!IsOK())
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.T))
		{
			OnSpeedTest();
			return;
		}
		if (Input.GetKeyDown(KeyCode.A))
		{
			OnAchieve();
			return;
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			OnSetting();
			return;
		}

		KeyCode[] keys = new KeyCode[]{ KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6 };
		m_Touch.GetUser();
		for (int i = 0; i < keys.Length; i++)
		{
			if (Input.GetKeyDown(keys[i]))
			{
				m_Touch.SelItem = i;
				LoadScene("Popup");
				return;
			}
		}

		base.Update();

		for (int i = 0; i < 6; i++)
		{
			if (m_SpineUnit[i] == null) continue;
			SpineUnit unit = m_SpineUnit[i];
			// Starting one animation returns from Update, so at most one cat starts per frame.
			// Base update and the spine loop still run before this each frame.
			if (unit.state == SpineUnit.State.START && Time.time - unit.time > unit.delay)
			{
				unit.state = SpineUnit.State.PLAY;
				m_TrackEntry[i] = m_SpineAnimation[i].state.SetAnimation(0, unit.name, false);
				m_TrackEntry[i].Complete += OnCompleteMove;
				return;
			}
			if (unit.state == SpineUnit.State.WAIT && Time.time - unit.time > unit.wait)
			{
				unit.state = SpineUnit.State.PLAY;
				m_TrackEntry[i] = m_SpineAnimation[i].state.SetAnimation(0, unit.name, false);
				m_TrackEntry[i].Complete += OnCompleteMove;
				return;
			}
		}

		// While the effect is on, it replays every four seconds at the menu button.
		if (m_bMenuEffect && Time.time - m_fMenuEffectTime > 4)
		{
			m_fMenuEffectTime = Time.time;
			EfkPlayer.Slot = 4;
			EfkPlayer.Scale = 0.8f;
			EfkPlayer.Speed = 0.3f;
			EfkPlayer.Play(4, m_rtMenu.position);
			m_MenuTween.DORestartById("menu");
		}
	}

	/// <summary>
	/// Finds the slot whose track just finished. It replays the animation until now reaches count,
	/// then switches to WAIT and restarts that slot's timer.
	/// </summary>
	private void OnCompleteMove(TrackEntry trackEntry)
	{
		for (int i = 0; i < 6; i++)
		{
			if (m_TrackEntry[i] != null && m_TrackEntry[i] == trackEntry)
			{
				SpineUnit unit = m_SpineUnit[i];
				if (unit != null)
				{
					unit.now++;
					if (unit.now < unit.count)
					{
						m_TrackEntry[i] = m_SpineAnimation[i].state.SetAnimation(0, unit.name, false);
						m_TrackEntry[i].Complete += OnCompleteMove;
					}
					else
					{
						unit.state = SpineUnit.State.WAIT;
						unit.now = 0;
						unit.time = Time.time;
					}
				}
			}
		}
	}

	/// <summary>
	/// Loops "animation" on m_Animation[0] when m_Touch allows animation, otherwise clears its
	/// track.
	/// </summary>
	public void SetAnimation()
	{
		if (m_Animation[0] != null)
		{
			if (m_Touch.IsAnimation())
			{
				m_Animation[0].state.AddAnimation(0, "animation", true, 0.5f);
				return;
			}
			m_Animation[0].state.ClearTrack(0);
		}
	}

	public void OnClick(BaseEventData eventData)
	{
		User user = m_Touch.GetUser();
		PointerEventData data = (PointerEventData)eventData;
		// Pointer id -2 is the right mouse button in Unity's input module, so right clicks are
		// ignored here.
		if (data.pointerId == -2)
		{
			return;
		}
		// An unmatched press falls back to slot 0. m_Cat2 images count only in illustration mode.
		int nSel = 0;
		for (int i = 0; i < 6; i++)
		{
			if (data.pointerPress == m_Cat[i].gameObject)
			{
				nSel = i;
				break;
			}
			if (user.m_nCat == 1 && data.pointerPress == m_Cat2[i].gameObject)
			{
				nSel = i;
				break;
			}
		}
		m_Touch.SelItem = nSel;
		LoadScene("Popup");
	}

	/// <summary>
	/// The sound toggle handlers do nothing until m_bStart is set. After that each change is stored
	/// in the user and saved.
	/// </summary>
	public void OnChangeBgm()
	{
		if (!m_bStart)
		{
			return;
		}
		User user = m_Touch.GetUser();
		user.m_bBgm = m_Sound[0].isOn;
		if (user.m_bBgm)
		{
			m_Touch.PlayBgm(0);
		}
		else
		{
			m_Touch.StopBgm();
		}
		m_Touch.SaveUser();
	}

	public void OnChangeSE()
	{
		if (!m_bStart)
		{
			return;
		}
		m_Touch.GetUser().m_bSE = m_Sound[1].isOn;
		m_Touch.SaveUser();
	}

	/// <summary>
	/// Acts only on the toggle being turned on. Re-selecting the current style after start is
	/// ignored, and the OK sound plays only after start. m_Cat2 images are shown only in
	/// illustration mode.
	/// </summary>
	public void OnChangeCat(int number)
	{
		if (!m_Toggle[number].isOn)
		{
			return;
		}
		User user = m_Touch.GetUser();
		if (m_bStart && user.m_nCat == number)
		{
			return;
		}
		user.m_nCat = number;
		if (m_bStart)
		{
			m_Touch.PlaySE(SE_IDX.OK);
		}
		for (int i = 0; i < 6; i++)
		{
			if (user.m_nCat == 0)
			{
				m_Cat2[i].enabled = false;
			}
			else
			{
				m_Cat2[i].enabled = true;
			}
		}
		RefreshCat();
		// Photo cats made again while the page is open are shown at once, not at the next show.
		if (m_bStart)
		{
			RefreshSpine();
		}
	}

	/// <summary>
	/// Stores current achievement, score and power as the baseline that RefreshTouch compares
	/// against, and stops the menu effect.
	/// </summary>
	public void OnMenu()
	{
		User user = m_Touch.GetUser();
		m_bMenuEffect = false;
		int nAchieve = m_Touch.GetAchievePer();
		int nScore = user.m_SpeedData[0].nScore;
		int nPower = m_Touch.GetPower();
		user.m_nRankingData[3] = nAchieve;
		user.m_nRankingData[4] = nScore;
		user.m_nRankingData[5] = nPower;
		LoadScene("Menu");
	}

	public void OnSpeedTest()
	{
		// The menu index is set only if the Course2 scene load is accepted.
		if (LoadScene("Course2"))
		{
			m_Touch.SetMenu(4);
		}
	}

	public void OnAchieve()
	{
		LoadScene("Achieve");
	}

	public void OnSetting()
	{
		LoadScene("Setting");
	}
}
