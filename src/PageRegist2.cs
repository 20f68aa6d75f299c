/*
 * Sends the player's stored name, comment and best records to a ranking server as one GET query,
 * then shows the outcome. Start clears the labels and arrows and runs the Regist coroutine, which
 * checks the name, builds the query, waits for the reply and parses it. A new entry updates the
 * user's rank counters, may award a character through CheckAchieve and saves the user. OnRanking
 * opens the ranking page for the player's ID.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Collections;

public class PageRegist2 : PageAbstract
{
	public Text[] m_Text;
	public GameObject[] m_Arrow;
	public Image m_Icon;
	private int m_nType;
	/// <summary>
	/// Three ranks, in the order of strRank; a rank of 0 or less is shown as ---.
	/// </summary>
	private int[] m_nNowRank = new int[3];
	private int[] m_nOldRank = new int[3];
	private int m_nAllNum;

	protected override void Start()
	{
		for( int i = 0; i < m_Text.Length; i++ ){
			m_Text[i].text = "";
		}
		for( int i = 0; i < 3; i++ ){
			m_Arrow[i].SetActive(false);
		}
		for( int i = 0; i < 3; i++ ){
			m_nNowRank[i] = 0;
			m_nOldRank[i] = 0;
		}
		
		base.Start();

		StartCoroutine(Regist());
	}

	private IEnumerator Regist()
	{
		User user = m_Touch.GetUser();
		int achieve = m_Touch.GetAchievePer();
		int power = m_Touch.GetPower();
		int score = user.m_SpeedData[0].nScore;
		int speed = user.m_SpeedData[0].nSpeed;
		int per = user.m_SpeedData[0].nPer;

		bool bFind = false;
		// A name that is empty, or made only of half-width spaces, full-width spaces and tabs, is
		// rejected before any request.
		for( int i = 0; i < user.m_strNetName.Length; i++ ){
			char c = user.m_strNetName[i];
			if( c == ' ' || c == '　' || c == '\t' ){ continue; }
			bFind = true;
		}
		if( bFind ){
			m_Text[0].text = "登録中…";
		} else {
			m_Text[0].text = "登録失敗";
			m_Text[1].text = "名前を入力してください";
			yield break;
		}
		string URL = "http://ranking.example/rank/rank.cgi";
		string name = user.m_strNetName;
		string id = user.m_strID;
		string comment = m_Touch.Comment;
		// Check value sent with the record. For example, achieve 50, power 10, score 100, speed
		// 200 and per 90 give 150+20+300+400+360+1823 = 3053.
		int psw = achieve*3+power*2+score*3+speed*2+per*4+1823;
		int cx = Screen.currentResolution.width;
		int cy = Screen.currentResolution.height;
		int os = 3;
		if( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ) { os = 0;}
		if( Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) { os = 1;}
		if( Application.platform == RuntimePlatform.WebGLPlayer) { os = 2;}
		int rome = 0;
		if( Global.rome ) { rome = 1; }

		string URLa;
		// Name and comment are escaped; the stored ID is appended as is, and the other values are
		// integers.
		URLa = URL + "?action=true&name=" + Uri.EscapeDataString(name);
		URLa += "&id=" + id;
		URLa += "&achieve=" + achieve.ToString();
		URLa += "&power=" + power.ToString();
		URLa += "&score=" + score.ToString();
		URLa += "&speed=" + speed.ToString();
		URLa += "&per=" + per.ToString();
		URLa += "&password=" + psw.ToString();
		URLa += "&cx=" + cx.ToString();
		URLa += "&cy=" + cy.ToString();
		URLa += "&os=" + os.ToString();
		URLa += "&rome=" + rome.ToString();
		if( comment.Length > 0 ){
			URLa += "&comment=" + Uri.EscapeDataString(comment);
		}

		float fStart = Time.time;
		using var request = UnityWebRequest.Get(URLa);
		request.timeout = 3;
		yield return request.SendWebRequest();
		// Keeps the in-progress status on screen for at least one second from the start of the
		// request, even if the reply arrives sooner.
		while( Time.time - fStart < 1.0f ){
			yield return C.LittleWait;
		}

		string[] strRank = { "達成度", "スピードスコア", "にゃんこパワー" };

		// 通信エラー
		if (request.isHttpError) {
			m_Text[0].text = "<color=#ff0000be>登録に失敗しました</color>";
			m_Text[1].text = "時間をおいて実行してみてください";
			Debug.Log(request.error);
			yield break;
		}
		if (request.isNetworkError) {
			m_Text[0].text = "<color=#ff0000be>登録に失敗しました</color>";
			m_Text[1].text = "時間をおいて実行してみてください";
			Debug.Log(request.error);
			yield break;
		}

		// 応答あり
		if (request.responseCode == 200) {
			string[] strData = request.downloadHandler.text.Split('\n');
			if( strData.Length < 5 || strData[0].IndexOf("[ERROR]") >= 0 ){
				m_Text[0].text = "<color=#ff0000be>登録に失敗しました</color>";
				m_Text[1].text = strData.Length > 1 ? strData[1] : "";
				yield break;
			}

			m_Text[0].text = "<color=#0000ffbe>登録完了</color>";
			if( strData.Length >= 5 ){
				m_nType = int.Parse(strData[1]);
				string[] now = strData[2].Split(',');
				string[] old = strData[3].Split(',');

				if( now.Length == 3 && old.Length == 3 ){
					for( int i = 0; i < 3; i++ ){
						m_nNowRank[i] = int.Parse(now[i]);
						m_nOldRank[i] = int.Parse(old[i]);
					}
				}else{
					m_nType = 5; // 今回通信できたのにランキング情報がないのはあり得ない
				}
				m_nAllNum = int.Parse(strData[4]);

				// For type 1, m_Text 1-3 get the labels, 4-6 the current ranks and 7-9 the
				// previous ranks.
				if( m_nType == 1 ){
					for( int i = 0; i < 3; i++ ){
						m_Arrow[i].SetActive(true);
						m_Text[1+i].text = strRank[i];
						if( m_nNowRank[i] > 0 ){
							m_Text[4+i].text = m_nNowRank[i].ToString() + "位";
						} else{
							m_Text[4+i].text = "---";
						}
						if( m_nOldRank[i] > 0 ){
							m_Text[7+i].text = m_nOldRank[i].ToString() + "位";
						} else{
							m_Text[7+i].text = "---";
						}
					}

					// The speed score rank (index 1) is stored, and a rank from 1 to 1000 raises
					// m_nRankInNum.
					user.m_nRank = m_nNowRank[1];
					if( m_nNowRank[1] >= 1 && m_nNowRank[1] <= 1000 ){
						user.m_nRankInNum++;
					}
					user.m_nSpeedUpdate++;

					int nAC = m_Touch.CheckAchieve();
					if( nAC != -1 ){	// キャラクター獲得
						m_Touch.Notice(nAC);
					}

					m_Touch.SaveUser();
				}
				if( m_nType == 2 ){
					m_Text[1].text = "残念ながらランク外でした…";
				}
				if( m_nType == 3 ){
					m_Text[1].text = "トータルでより上位の記録がすでに";
					m_Text[2].text = "登録されています";
				}
				if( m_nType == 4 ){
					m_Text[1].text = "すでに同じ記録が登録されています";
				}
				if( m_nType == 5 ){
					m_Text[1].text = "すでに同じ記録が登録されています";
					m_Text[2].text = "(コメントのみ更新しました)";
				}
				// These records are set for every parsed reply type, but SaveUser runs only for
				// type 1.
				user.m_nRankingData[0] = achieve;
				user.m_nRankingData[1] = score;
				user.m_nRankingData[2] = power;
			}
		} else {
			m_Text[0].text = "<color=#ff0000be>登録に失敗しました</color>";
			m_Text[1].text = "時間をおいて実行してみてください";
			Debug.Log(request.error);
		}
		yield break;
	}

	public void OnRanking()
	{
		User user = m_Touch.GetUser();
		string URL = "http://ranking.example/rank/rank.cgi";
		URL += "?id=" + user.m_strID;
		// Link receives the ranking page URL for this user's ID.
		m_Touch.Link(URL);
	}

	public void OnClose()
	{
		OnCloseButtonClick();
	}
}
