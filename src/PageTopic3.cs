/*
 * Shows the running results of a speed test of up to three stages. Awake finds the stage index
 * from the previous page's name, stores this run's speed and accuracy into m_Touch speed data
 * slots 2n and 2n+1, then lists stages 0 to n with their averages. Start ranks the score when
 * accuracy is at least 70, or else sets SpeedStep to -1 and shows a failure. Button 0 advances
 * through SpeedNext.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageTopic3 : PageAbstract
{
	public Text[]			m_ResultText = new Text[8];
	public Text[]			m_Message = new Text[2];
	public Image			m_Result;
	public Image[]			m_Image;
	public Text				m_RankText;

	My.Type		m_Type;

	protected override void Awake()
	{
		base.Awake();

		PageAbstract page = m_Touch.GetPrevPage(this);
		m_Type = page.GetMyType();
		// "Speed" maps to stage 0, "Speed2" to stage 1, and any other name to stage 2. For
		// example, n = 1 writes slots 2 and 3.
		int n;
		if (page.m_strName == "Speed") {
			n = 0;
		}
		else if (page.m_strName == "Speed2") {
			n = 1;
		}
		else {
			n = 2;
		}
		m_Touch.SetSpeedData(n * 2, m_Type.GetSpeed());
		m_Touch.SetSpeedData(n * 2 + 1, m_Type.GetPer());

		// All eight texts are blanked so that rows for later stages stay empty.
		for (int i = 0; i < 8; i++) {
			m_ResultText[i].text = "";
		}
		for (int i = 0; i <= n; i++) {
			// A negative slot means that stage has no result and its text stays blank.
			if (m_Touch.GetSpeedData(i * 2) >= 0) {
				m_ResultText[i * 2].text = m_Touch.GetSpeedData(i * 2).ToString() + "／分";
			}
			if (m_Touch.GetSpeedData(i * 2 + 1) >= 0) {
				m_ResultText[i * 2 + 1].text = m_Touch.GetSpeedData(i * 2 + 1).ToString() + "％";
			}
		}
		int total = 0;
		int totalPer = 0;
		int count = 0;
		// The averages take the stages 0 to n that have a result; a negative placeholder is left
		// out. For example, speeds 200, 220 and 240 average to 220.
		for (int i = 0; i <= n; i++) {
			if (m_Touch.GetSpeedData(i * 2) < 0) continue;
			total += m_Touch.GetSpeedData(i * 2);
			totalPer += m_Touch.GetSpeedData(i * 2 + 1);
			count++;
		}

		m_ResultText[6].text = (total / count).ToString() + "／分";
		m_ResultText[7].text = (totalPer / count).ToString() + "％";
	}

	protected override void Start()
	{
		m_Touch.SetLastMenu(m_Touch.GetMenu(0));
		if (m_Type.GetPer() >= 70) {
			User user = m_Touch.GetUser();
			int score = m_Touch.GetScore();
			int nRank = m_Touch.GetRank(score);
			// At SpeedStep 2 the ranking is final: a badge shows rank nRank + 1 when nRank is
			// below 9, the close button is hidden, and rank 0 plays sound 3.
			if (m_Touch.SpeedStep == 2) {
				if (nRank < 9) {
					m_Image[0].gameObject.SetActive(true);
					m_RankText.text = (nRank + 1).ToString();
				}
				m_CloseButton.gameObject.SetActive(false);
				m_strClose = "";
				if (nRank == 0) m_Touch.PlaySE(3);

				// It is reported as the best ever only when a top score already exists and this
				// score reaches it.
				if (user.m_SpeedData[0].nScore > 0 && score >= user.m_SpeedData[0].nScore) {
					m_Message[0].text = "今までで最高の記録です！";
					m_Message[1].text = "ハイスコアランキングに登録してみましょう";
				}
				else if (nRank < 10) {
					m_Message[0].text = "今までで" + (nRank + 1).ToString() + "番目のスコアでした！";
				}
				else {
					m_Message[0].text = "残念ながらランク外でした";
				}
			}
			else {
				// At earlier steps the rank is reported as provisional.
				if (nRank == 0) {
					m_Message[0].text = "現在のところ最高の記録です！";
				}
				else if (nRank < 10) {
					m_Message[0].text = "現在のところ" + (nRank + 1).ToString() + "番目のスコアです";
				}
				else {
					m_Message[0].text = "現在のところランク外です";
				}
			}
			if (m_Touch.IsAnimation() && m_Animation[0] != null) {
				// A top-ten rank gets the jump-and-wave sequence; otherwise only the looping wave
				// plays.
				if (nRank < 10) {
					m_Animation[0].state.AddAnimation(0, "jump2", false, FADE_TIME);
					m_Animation[0].state.AddAnimation(0, "wave3", false, 0.7f);
					m_Animation[0].state.AddAnimation(0, "wave3", false, 0);
					m_Animation[0].state.AddAnimation(0, "wave2", true, 0);
				}
				else {
					m_Animation[0].state.AddAnimation(0, "wave2", true, 0);
				}
			}
		}
		else {
			m_Touch.SpeedStep = -1; // Topicに戻ったら最初からやり直すように
			m_Result.gameObject.SetActive(false);
			m_Message[0].text = "入力ミスが多すぎます（正確さ" + m_Type.GetPer().ToString() + "％）";
			m_Message[1].text = "最初からやり直してください";
			if (m_Spine[0] != null) m_Spine[0].SetActive(false);
			if (m_Spine[1] != null) {
				m_Spine[1].SetActive(true);
				m_Animation[0] = m_Spine[1].GetComponent<Spine.Unity.SkeletonAnimation>();
			}
			if (m_Touch.IsAnimation() && m_Animation[0] != null) {
				m_Animation[0].state.AddAnimation(0, "cry", true, 0.3f);
			}
		}
		base.Start();
	}

	protected override void ButtonClick(int nSel)
	{
		if (!IsOK()) return;
		m_Touch.PlaySE(SE_IDX.OK);
		// Only button 0 acts, moving on to the next speed stage.
		if(nSel == 0) {
			m_Touch.SpeedNext();
		}
	}
}
