/*
 * Shows the user's ten speed-test records as a ranking table. The row whose index equals
 * m_Touch.FocusRank is highlighted by its own filter and by a moved focus frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageRank : PageAbstract
{
	public Image m_Focus;

	public GameObject[] m_gRank = new GameObject[10];
	private SpeedNode[] m_SpeedNode = new SpeedNode[10];

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		Ranking();

		m_bChangeOrder = true;
		base.Start();
	}

	protected override void ButtonClick(int nSel)
	{
		// Brings this page to the top sorting order before any button is handled.
		if( Canvas.sortingOrder != MAX_DEPTH ){
			Canvas.sortingOrder = MAX_DEPTH;
		}
		base.ButtonClick(nSel);
	}

	protected override void OnCloseButtonClick()
	{
		// Cleared so that Ranking highlights no row when the page is built again.
		m_Touch.FocusRank = -1;
		base.OnCloseButtonClick();
	}

	void Ranking()
	{
		User user = m_Touch.GetUser();
		SpeedNode sn;
		RecordData rd;

		for( int i = 0; i < 10; i++ ){
			sn = m_SpeedNode[i] = m_gRank[i].GetComponent<SpeedNode>();
			sn.rank.text = (i+1).ToString();
			if( i == m_Touch.FocusRank ){
				sn.fillter.gameObject.SetActive(true);
			} else {
				sn.fillter.gameObject.SetActive(false);
			}
			rd = user.m_SpeedData[i];

			// A score of zero or less marks an empty slot, and its four text fields are blanked.
			if( rd.nScore > 0 ){
				sn.text[0].text = rd.nScore.ToString();
				sn.text[1].text = rd.nSpeed.ToString() + "打鍵／分";
				sn.text[2].text = rd.nPer.ToString() + "％";

				sn.text[3].text = C.sprintf("%4d/%2d/%2d", new object[]{ rd.time.Year, rd.time.Month, rd.time.Day });
			} else {
				sn.text[0].text = "";
				sn.text[1].text = "";
				sn.text[2].text = "";
				sn.text[3].text = "";
			}
		}

		if( m_Touch.FocusRank >= 0 ){
			m_Focus.gameObject.SetActive(true);
			RectTransform rt;
			rt = m_Focus.GetComponent<RectTransform>();
			// Rows are 66.2 units apart starting from y 280, so FocusRank 2 puts the frame at
			// 280-132.4 = 147.6.
			Vector2 pos = new Vector2(-480, 280-m_Touch.FocusRank*66.2f);
			rt.localPosition = pos;
		} else {
			m_Focus.gameObject.SetActive(false);
		}
	}
}
