/*
 * Builds a grid of clickable nodes, one for each ID that m_Touch.IsChangeRome accepts, on one of
 * two pages. Rome() destroys the old nodes and rebuilds them from the current page. It is rerun
 * after a page change or a reset. Clicking a node calls PlusRomeID and refreshes only that node's
 * second text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PageRome : PageAbstract
{
	private const int MAX_ROME = 30;
	public GameObject[] m_Sheet = new GameObject[2];
	public Text m_PageText;
	private GameObject[] m_gRome = new GameObject[MAX_ROME];
	private int m_nPage;
	private GameObject m_Folder;

	protected override void Start()
	{
		// Created before Rome() runs, because every node is parented under this folder.
		m_Folder = new GameObject("Rome");
		m_Folder.transform.SetParent(gameObject.transform, false);
		for( int i = 0; i < MAX_ROME; i++ ){ m_gRome[i] = null; }
		Rome();
		base.Start();
	}

	public void OnClick(BaseEventData eventData)
	{
		RomeNode rn = ((PointerEventData)eventData).pointerPress.GetComponent<RomeNode>();
		m_Touch.PlusRomeID(rn.id);
		rn.text2.text = m_Touch.GetRome(rn.id);
		m_Touch.PlaySE(SE_IDX.OK);
	}

	public void OnChangePage()
	{
		m_nPage++;
		// The page flips between 0 and 1, and sprite 2 or 3 is shown on the second button to
		// match.
		if( m_nPage > 1 ){ m_nPage = 0; }
		m_Button[1].image.sprite = m_Touch.GetRomeSprite(2+m_nPage);
		m_PageText.text = (m_nPage+1).ToString() + "/2";
		m_Touch.PlaySE(SE_IDX.OK);

		if( m_nPage == 0 ){
			m_Sheet[0].SetActive(true);
			m_Sheet[1].SetActive(false);
		} else {
			m_Sheet[0].SetActive(false);
			m_Sheet[1].SetActive(true);
		}
		Rome();
	}

	public void ResetRomeID()
	{
		m_Touch.ResetRomeID();
		Rome();
	}

	private void Rome()
	{
		for( int i = 0; i < MAX_ROME; i++ ){
			if( m_gRome[i] != null ){
				Destroy(m_gRome[i]);
				m_gRome[i] = null;
			}
		}
		Vector2 pos = new Vector2(-440, 290);

		EventTrigger.Entry eventTrigger;
		eventTrigger = new EventTrigger.Entry ();
		eventTrigger.eventID = EventTriggerType.PointerClick;
		// A single entry object is added to every node's trigger list, so all nodes share this one
		// listener.
		eventTrigger.callback.AddListener ((eventData) => {OnClick(eventData);});

		int nCount = 0;
		GameObject pref;
		pref = Resources.Load<GameObject>("Prefabs/Rome");
		int nRomeID;
		for( int i = 0; i < 2; i++ ){
			for( int j = 0; j < 10; j++ ){
				for( int k = 0; k < 5; k++ ){
					// IDs are page*100 + column*50 + row*5 + k. For example, page 1, column 1, row
					// 2, k 3 gives ID 163, placed at x -440+219+400 = 179 and y 290-130 = 160.
					nRomeID = m_nPage*100+i*50+j*5+k;
					if( m_Touch.IsChangeRome(nRomeID) ){
						m_gRome[nCount] = Instantiate(pref, new Vector3(0,0,0), Quaternion.identity);
						m_gRome[nCount].transform.SetParent(m_Folder.transform, false);
						RomeNode rn = m_gRome[nCount].GetComponent<RomeNode>();
						rn.frame.sprite = m_Touch.GetRomeSprite(1);
						rn.id = nRomeID;
						rn.frame.GetComponent<EventTrigger>().triggers.Add (eventTrigger);

						rn.text.text = m_Touch.GetJP(nRomeID);
						rn.text2.text = m_Touch.GetRome(nRomeID);

						rn.rt.localPosition = new Vector2(pos.x+k*73+i*400, pos.y-j*65);
						// Nodes are packed into m_gRome in creation order, so their slots do not
						// follow the ID.
						nCount++;
					}
				}
			}
		}
	}
}
