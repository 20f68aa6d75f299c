/*
 * Drives several small popups that share this one class, branching on m_strName. Popup2 queues a
 * looping animation. Popup3 asks whether to reset the previous PageRome screen. Popup4 steps
 * through three sheets before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagePopup : PageAbstract
{
	public Image m_Image;

	public GameObject[] m_gText = new GameObject[2];
	public GameObject[] m_gRome;
	public Text m_RomeText;
	private int m_nRomePage;

	protected override void Start()
	{
		if( m_strName == "Popup2" ){
			// The animation is queued on track 0 to loop after a 0.5 second delay. This only
			// happens when m_Touch.IsAnimation() is true and the first animation exists.
			if( m_Touch.IsAnimation() && m_Animation[0] != null ){
				m_Animation[0].state.AddAnimation(0, "animation", true, 0.5f);
			}
		}
		if( m_strName == "Popup4" ){
			m_nRomePage = 0;
			m_gRome[0].SetActive(true);
			m_gRome[1].SetActive(false);
			m_gRome[2].SetActive(false);
		}
		base.Start();
	}

	protected override void ButtonClick(int nSel)
	{
		if( !IsOK() ){ return; }
		if( m_strName == "Popup3" ){
			m_Touch.PlaySE(SE_IDX.OK);
			// Choice 0 resets the previous page's IDs; the cast assumes that page is a PageRome.
			if( nSel == 0 ){
				((PageRome)m_Touch.GetPrevPage(this)).ResetRomeID();
			}
			Hide(); return;
		}
		if( m_strName == "Popup4" ){
			m_nRomePage++;
			m_Touch.PlaySE(SE_IDX.OK);
			// Clicks one and two show sheets 1 and 2; the third click raises the counter to 3 and
			// closes.
			if( m_nRomePage > 2 ){ Hide(); return; }
			if( m_nRomePage == 1 ){
				m_gRome[0].SetActive(false);
				m_gRome[1].SetActive(true);
				m_gRome[2].SetActive(false);
			}
			if( m_nRomePage == 2 ){
				m_gRome[0].SetActive(false);
				m_gRome[1].SetActive(false);
				m_gRome[2].SetActive(true);
				m_RomeText.text = "閉じる<size=20><color=#ffffffe0> (Enter)</color></size>";
			}
			return;
		}
	}
}
