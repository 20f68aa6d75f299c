/*
 * A popup page where correct key inputs fill a 36-step gauge for the selected cat, with visuals
 * chosen by mode. Start builds the display from the user's m_nCat value: a Spine photo, a plain
 * photo with one effect image, or an illustration with two effect images. Each frame, Update reads
 * the hit, miss and critical flags that CatType raises, then adjusts m_nHP, the slider, the
 * effects and the Spine animation. A full gauge starts CoComplete, which records the clear and
 * plays the heart sequence. A hint coroutine, CoFoot, runs after a 1.5 second pause from CatType's
 * focus time. OnShowComplete must run before the Spine animations can pick names from m_Photo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;


public class PageCatPopup : PageAbstract
{
	/// <summary>
	/// Gauge capacity: m_nHP is held within 0..MAX_GAGE and the slider shows m_nHP / MAX_GAGE, so
	/// 18 displays as 0.5.
	/// </summary>
	private const int MAX_GAGE = 36;

	public GameObject[] m_Pack;
	public Image m_Image;
	public Image m_PhotoBkgnd;
	public Image[] m_CatEffect;
	public Image[] m_Alpha;
	public GameObject[] m_gEffect;
	public Image[] m_Plus;
	public Image[] m_Critical;
	public DOTweenAnimation[] m_Tween;
	public Slider m_Slider;
	public Image m_Gage;
	public Animator m_Animator;
	public Animator[] m_AnimatorTbl;
	public GameObject m_Complete;
	public Toggle m_Toggle;
	public HandNode m_HandNode;
	public Image m_Focus;
	public Text m_ButtonText;
	public Text m_TouchText;
	public Image m_TabIcon;
	public Text m_TabText;
	public Text m_EscText;
	public Image[] m_Heart;
	public CanvasGroup m_BkgndGroup;
	public GameObject m_SpineFolder;

	private GameObject m_CatSpine;
	private SkeletonAnimation m_SpineAnimation;
	private PhotoEntity m_Photo;
	private int m_nAnimationID;
	/// <summary>
	/// Cached in Start at the same indices as m_Heart; CoComplete restarts indices 0 to 4.
	/// </summary>
	private DOTweenAnimation[] m_HeartTween;
	/// <summary>
	/// True while a Spine animation plays; OnCompleteMove clears it, so a new animation never cuts
	/// one that is still running.
	/// </summary>
	private bool m_bMoving;
	private DOTweenAnimation m_CatEffectTween;
	private DOTweenAnimation m_CatEffectTween2;
	/// <summary>
	/// Index into m_CatEffect of the main effect image; m_nCatEffect2 is a second index, where -1
	/// means none and every use checks for &gt;= 0.
	/// </summary>
	private int m_nCatEffect;
	private int m_nCatEffect2 = -1;
	/// <summary>
	/// GRAY tints the finger a hint points at; MOVE tints the focus marker while it slides.
	/// </summary>
	private Color GRAY = new Color(0.6f, 0.6f, 0.6f, 0.8f);
	private Color MOVE = new Color(1.0f, 1.0f, 1.0f, 0.3f);
	/// <summary>
	/// True while a hint is pending; a correct input or OnSwitch starting play clears it, and
	/// Update starts no new CoFoot until then.
	/// </summary>
	private bool m_bFoot;

	private CatType m_CatType;
	private int m_nHP;
	private bool m_bCatPlay;

	// オーバーライドメソッド
	protected override void Start()
	{
		// ※※※ 猫 ※※※ 準備/////////////////////////////////
		User User = m_Touch.GetUser();
		m_Image.gameObject.SetActive(true);
		m_CatSpine = null;
		m_SpineAnimation = null;
		// m_nCat 0 is photo mode, which looks for a Spine prefab by cat id and falls back to a
		// single effect image when no prefab exists.
		if (User.m_nCat == 0)
		{
			// フォトクールモード
			GameObject pSpine = Resources.Load<GameObject>("Prefabs/Spine/" + m_Touch.GetCatID());
			m_Image.sprite = m_Touch.GetCat(m_Touch.SelItem);
			if (pSpine == null)
			{
				m_PhotoBkgnd.gameObject.SetActive(false);
				m_nCatEffect = m_Touch.GetCatEffect(m_Touch.GetCatID());
				m_CatEffect[m_nCatEffect].gameObject.SetActive(true);
				m_CatEffect[m_nCatEffect].sprite = m_Image.sprite;
				m_nCatEffect2 = -1;
				// スパイン未使用
				m_SpineAnimation = null;
			}
			else
			{
				for (int cnt = 0; cnt < m_CatEffect.Length; cnt++)
				{
					m_CatEffect[cnt].gameObject.SetActive(false);
				}
				m_PhotoBkgnd.gameObject.SetActive(true);
				int nCatID = m_Touch.GetCatID();
				m_PhotoBkgnd.sprite = Resources.Load<Sprite>("Cat4/" + nCatID.ToString());
				// フォトモード
				m_CatSpine = Instantiate(pSpine);
				m_CatSpine.transform.SetParent(m_SpineFolder.transform, false);
				m_SpineAnimation = m_CatSpine.GetComponent<SkeletonAnimation>();
				// The Spine object starts inactive; OnShowComplete turns it on once the show
				// transition ends.
				m_CatSpine.GetComponent<MeshRenderer>().sortingOrder = 5;
				m_CatSpine.SetActive(false);
			}
		}
		else
		{
			// イラストモード
			m_Image.sprite = m_Touch.GetCat2(m_Touch.SelItem);
			m_PhotoBkgnd.gameObject.SetActive(true);
			m_PhotoBkgnd.sprite = m_Touch.GetCat3(m_Touch.SelItem);
			// Illustration mode always uses effect slots 1 and 3, filled with the cat sprite and
			// the background sprite.
			m_nCatEffect = 1;
			m_CatEffect[m_nCatEffect].gameObject.SetActive(true);
			m_CatEffect[m_nCatEffect].sprite = m_Image.sprite;
			m_nCatEffect2 = 3;
			m_CatEffect[m_nCatEffect2].gameObject.SetActive(true);
			m_CatEffect[m_nCatEffect2].sprite = m_PhotoBkgnd.sprite;
			// スパイン未使用
			m_SpineAnimation = null;
		}

		// ゲーム
		m_CatType = new CatType();
		m_nHP = 0;
		m_bCatPlay = false;
		m_CatType.SetCat(this, m_Touch);
		m_CatType.Reset();

		// ハンドや遊び方のパックの切り替え
		if (User.m_nRewardLV[Achieve.SPEED] == 0)
		{
			// 通常パック
			m_Pack[0].SetActive(true);
			m_Pack[1].SetActive(false);
		}
		else
		{
			// 夢中パック
			m_Pack[0].SetActive(false);
			m_Pack[1].SetActive(true);

			// トグル
			m_Toggle.isOn = User.m_bCatHand;

			// タイプ数
			m_TouchText.text = User.m_nCatTouch.ToString();
		}

		// ハートマーク初期化
		m_HeartTween = new DOTweenAnimation[m_Heart.Length];
		for (int cnt = 0; cnt < m_Heart.Length; cnt++)
		{
			// Hearts start transparent; CoComplete fades in one heart per recorded clear.
			C.SetAlpha(m_Heart[cnt], 0.0f);
			m_HeartTween[cnt] = m_Heart[cnt].gameObject.GetComponent
				<DOTweenAnimation>();
		}

		// 回転マーク
		C.SetAlpha(m_CatEffect[m_nCatEffect], 0.0f);
		m_CatEffectTween = m_CatEffect[m_nCatEffect].gameObject.GetComponent
			<DOTweenAnimation>();
		if (m_nCatEffect2 >= 0)
		{
			C.SetAlpha(m_CatEffect[m_nCatEffect2], 0.0f);
			m_CatEffectTween2 = m_CatEffect[m_nCatEffect2].gameObject.GetComponent
				<DOTweenAnimation>();
		}

		// 叫び
		m_Animator = m_AnimatorTbl[Random.Range(0, m_AnimatorTbl.Length)];

		base.Start();
	}

	// バリュー
	protected override void OnValueUpdate(float value)
	{
		base.OnValueUpdate(value);
		m_BkgndGroup.alpha = value;
	}

	// オンプレイ終了
	protected override void OnShowComplete()
	{
		base.OnShowComplete();
		// A linear search of excel.Photo finds the row whose id matches the cat; m_Photo stays
		// null if none match, and Update then always plays "move".
		if (m_CatSpine != null)
		{
			// スパイン有効
			m_CatSpine.SetActive(true);
			m_Image.gameObject.SetActive(false);
			m_bMoving = false;
			ExcelData excel = m_Touch.Excel;
			m_Photo = null;
			m_nAnimationID = 0;
			int nCatID = m_Touch.GetCatID();
			for (int cnt = 0; cnt < excel.Photo.Count; cnt++)
			{
				if (excel.Photo[cnt].id == nCatID)
				{
					m_Photo = excel.Photo[cnt];
					break;
				}
			}
		}

		Debug.Log("m_Animator.name = " + m_Animator.name);
		Texture2D pTexture2D = Resources.Load<Texture2D>("Cute/Texture/" + m_Animator.name);

		// cat1
		m_Touch.PlaySE(10, false);
	}
	public override void Hide()
	{
		base.Hide();
		if (m_CatSpine != null)
		{
			// スパイン有効
			m_Image.gameObject.SetActive(true);
			m_PhotoBkgnd.gameObject.SetActive(false);
			m_CatSpine.SetActive(false);
		}
	}
	public override void OnHideComplete()
	{
		User User = m_Touch.GetUser();
		m_Touch.SaveUser();
		base.OnHideComplete();
	}

	public override void Update()
	{
		base.Update();

		// Enterでスタート
		if (!m_bCatPlay && Input.GetKeyDown(KeyCode.Return))
		{
			OnSwitch();
			return;
		}

		m_CatType.Update();

		/////////////////////////////////////////////////////////////////
		///////// 進める
		/////////////////////////////////////////////////////////////////
		if (m_CatType.InputCat == true)
		{
			m_CatType.InputCat = false;
			m_nHP++;
			if (m_CatType.Critical == true)
			{
				m_nHP += m_CatType.CriticalHit;
				m_CatType.Critical = false;
			}

			// 上限
			if (m_nHP > MAX_GAGE)
			{
				m_nHP = MAX_GAGE;
			}

			// スライダー
			m_Slider.value = (float)(m_nHP) / MAX_GAGE;

			// クリア
			if (m_nHP >= MAX_GAGE)
			{
				m_bPlay = false;
				StartCoroutine(CoComplete());
			}

			// 動く
			if ((m_SpineAnimation != null) && (m_bMoving == false))
			{
				string strMove = "move";
				if (m_Photo != null)
				{
					// 要素を準備
					string strTemp = "";
					if (m_nAnimationID == 0)
					{
						strTemp = m_Photo.name;
					}
					if (m_nAnimationID == 1)
					{
						strTemp = m_Photo.name2;
					}
					if (m_nAnimationID == 2)
					{
						strTemp = m_Photo.name3;
					}
					if (m_nAnimationID == 3)
					{
						strTemp = m_Photo.name4;
					}

					m_nAnimationID++;

					strMove = strTemp.Trim();
					if (strMove.Length == 0)
					{
						// 空欄なら最初に戻る
						strMove = "move";
						m_nAnimationID = 0;
					}
				}
				// The animation plays once on track 0, and its Complete event clears m_bMoving.
				m_SpineAnimation.state.SetAnimation(0, strMove, false).Complete += OnCompleteMove;
				m_bMoving = true;
			}

			C.SetAlpha(m_CatEffect[m_nCatEffect], 0.6f);
			m_CatEffectTween.DORestartById("punch");
			m_CatEffectTween.DORestartById("fade");
			if (m_nCatEffect2 >= 0)
			{
				C.SetAlpha(m_CatEffect[m_nCatEffect2], 0.6f);
				m_CatEffectTween2.DORestartById("punch");
				m_CatEffectTween2.DORestartById("fade");
			}

			// A correct input clears the pending hint, so a later pause can show a new one.
			if (m_bFoot == true)
			{
				m_bFoot = false;
			}
		}


		/////////////////////////////////////////////////////////////////
		///////// ミス
		/////////////////////////////////////////////////////////////////
		if (m_CatType.MissCat == true)
		{
			m_CatType.MissCat = false;
			m_nHP--;
			if (m_nHP < 0)
			{
				m_nHP = 0;
			}
			m_Slider.value = (float)(m_nHP) / MAX_GAGE;
			m_Tween[0].DORestartById("shake");
		}

		// No hint while one is already pending, while FocusTime is 0, or within 1.5 seconds of
		// FocusTime.
		if (m_bFoot == true)
		{
			return;
		}
		if (m_CatType.FocusTime == 0.0f)
		{
			return;
		}
		if (Time.time - m_CatType.FocusTime < 1.5f)
		{
			return;
		}

		m_bFoot = true;
		StartCoroutine(CoFoot());
	}

	/// <summary>
	/// Shows which finger and direction to use. Fingers 0-3 use hand node 0 and fingers 4 and up
	/// use node 1, and (finger % 4) * 70 gives the x offset. The foot index selects an entry in
	/// each nine-entry table. For example, finger 5 with foot 4 gives an offset of 70, an arrow at
	/// (103, -8) rotated -90, and focus sliding from (70, 0) to (125, 0). A negative finger or foot
	/// ends the hint without showing anything.
	/// </summary>
	IEnumerator CoFoot()
	{
		int nFinger = m_CatType.GetFinger();
		int nFoot = m_CatType.GetFoot();

		if ((nFinger < 0) || (nFoot < 0))
		{
			yield break;
		}

		Image imgArrow = m_HandNode.arrow[0];
		RectTransform rtArrow = m_HandNode.rtArrow[0];
		Image imgFocus = m_HandNode.focus[0];
		RectTransform rtFocus = m_HandNode.rtFocus[0];
		DOTweenAnimation tweenFocus = m_HandNode.tween[0];
		if (nFinger >= 4)
		{
			imgArrow = m_HandNode.arrow[1];
			rtArrow = m_HandNode.rtArrow[1];
			imgFocus = m_HandNode.focus[1];
			rtFocus = m_HandNode.rtFocus[1];
			tweenFocus = m_HandNode.tween[1];
		}

				// Foot 1 has zero offsets in every table, so its arrow is left hidden.
				if (nFoot != 1)
				{
					imgArrow.enabled = true;
				}
		int[] nAngle = { 8, 0, 188, -40, -90, -135, 50, 90, 145 };
		int[] xx1 = { -5, 0, 2, 22, 33, 22, -24, -33, -22 };
		int[] yy1 = { 30, 0, -40, 12, -8, -34, 10, -5, -36 };
		int[] xx2 = { -10, 0, 10, 30, 55, 55, -55, -55, -30 };
		int[] yy2 = { 55, 0, -55, 55, 0, -55, 55, 0, -55 };

		int nOffsetX = (nFinger % 4) * 70;
		int nOffsetY = 0;
		C.SetLocalPosition(rtArrow, nOffsetX + xx1[nFoot], nOffsetY + yy1[nFoot]);
		C.SetLocalRotation(rtArrow, 0, 0, nAngle[nFoot]);
		imgFocus.enabled = true;
		C.SetLocalPosition(rtFocus, nOffsetX, nOffsetY);

		C.SetColor(m_HandNode.finger[nFinger], GRAY);
		C.SetColor(imgFocus, MOVE);

		int nX2 = nOffsetX;
		int nY2 = nOffsetY;
		nX2 += xx2[nFoot];
		nY2 += yy2[nFoot];

		bool bLoop = true;
		// The slide uses realtimeSinceStartup, so its 0.1 second length ignores time scale.
		float start = Time.realtimeSinceStartup;
		float x = nOffsetX;
		float y = nOffsetY;

		while (bLoop == true)
		{
			// per rises linearly from 0 to 1 over 0.1 seconds; the last step is pinned to exactly
			// 1 so the marker lands on the target.
			float per = (Time.realtimeSinceStartup - start) / 0.1f;
			if (per > 1.0f)
			{
				per = 1.0f;
				bLoop = false;
			}

			x = nOffsetX + (float)(nX2 - nOffsetX) * per;
			y = nOffsetY + (float)(nY2 - nOffsetY) * per;

			C.SetLocalPosition(rtFocus, x, y);

			yield return C.LittleWait;
		}

		C.SetColor(imgFocus, Color.white);
		tweenFocus.DORestartById("punch");

	}

	void OnCompleteMove(Spine.TrackEntry trackEntry)
	{
		m_bMoving = false;
	}

	// UI用
	public void OnSwitch()
	{
		User User = m_Touch.GetUser();
		// ※※※ 開始/停止
		if (m_bCatPlay == true)
		{
			// 停止
			m_CatType.Stop();
			m_ButtonText.text = "スタート";
			m_TabIcon.enabled = false;
			m_TabText.enabled = false;

			// エスケープボタン。
			m_Pack[3].SetActive(true);
		}
		else
		{
			m_CatType.SetCatID(m_Touch.GetCatID());
			m_CatType.Play();
			m_ButtonText.text = "ストップ";
			m_TabIcon.enabled = User.m_bCatHand;
			m_TabText.enabled = User.m_bCatHand;
			m_Touch.PlaySE(8);
			m_Touch.SetLastMenu(-1);

			// エスケープボタン。
			m_Pack[3].SetActive(false);

			m_bFoot = false;
		}
		m_bCatPlay = !m_bCatPlay;
	}

	// UI用
	public void OnCatHandChanged()
	{
		if (m_bStart == true)
		{
			m_Touch.PlaySE(SE_IDX.OK);
		}
		User User = m_Touch.GetUser();
		User.m_bCatHand = m_Toggle.isOn;
		m_HandNode.g.SetActive(User.m_bCatHand);
		m_Focus.gameObject.SetActive(User.m_bCatHand);
		if (User.m_bCatHand == true)
		{
			if (m_bCatPlay == true)
			{
				// 中
				m_TabIcon.enabled = true;
				m_TabText.enabled = true;
			}
		}
		else
		{
			// オフ
			m_TabIcon.enabled = false;
			m_TabText.enabled = false;
		}
		m_Touch.SaveUser();
	}

	/// <summary>
	/// Records the clear and plays the reward sequence. The count is per cat and per mode (photo or
	/// illustration), and the hearts show at most 5. On a third clear, hearts 0-2 fade in and heart
	/// 2 pops. At exactly 5 clears only heart 4 pops, and from the sixth clear on all five pop.
	/// </summary>
	private IEnumerator CoComplete()
	{
		// ※※※ クリア
		m_CatType.ClearStop();

		m_Animator.SetTrigger("change");
		m_Pack[2].SetActive(false);
		m_HandNode.g.SetActive(false);
		m_Focus.gameObject.SetActive(false);
		m_TabIcon.enabled = false;
		m_TabText.enabled = false;
		m_EscText.enabled = true;

		User User = m_Touch.GetUser();
		int nCatID = m_Touch.GetCatID();
		int nClear = 0;
		if (User.m_nCat == 0)
		{
			User.m_nPhotoClear[nCatID]++;
			nClear = User.m_nPhotoClear[nCatID];
		}
		else
		{
			User.m_nIllustClear[nCatID]++;
			nClear = User.m_nIllustClear[nCatID];
		}
		bool bFull = false;
		if (nClear > 5)
		{
			nClear = 5;
			bFull = true;
		}

		// 猫
		yield return new WaitForSeconds(FADE_TIME);

		m_Touch.PlaySE(10);
		yield return new WaitForSeconds(1.0f);

		for (int cnt = 0; cnt < nClear; cnt++)
		{
			m_HeartTween[cnt].DORestartById("fadein");
		}
		yield return new WaitForSeconds(1.0f);


		if (!bFull)
		{
			m_HeartTween[nClear - 1].DORestartById("poyon");
		}
		else
		{
			for (int cnt = 0; cnt < 5; cnt++)
			{
				m_HeartTween[cnt].DORestartById("poyon");
			}
		}
		yield return new WaitForSeconds(0.1f);
		m_Touch.PlaySE(11);

		// Page 0 is cast to PageTouch so its marks show the new clear count.
		PageTouch page = (PageTouch)m_Touch.GetPage(0);
		page.RefreshMark();

		// 当たり判定を消す
		m_CatType.Stop();

		// 称号
		nClear = m_Touch.CheckAchieve();
		if (nClear != -1)
		{
			m_Touch.Notice(nClear);
		}
	}
}
