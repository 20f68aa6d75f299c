/*
 * Sets up the lesson introduction popup from the lesson chosen on the previous page. Awake reads
 * that lesson's text. It then uses the two menu values from m_Touch to choose the heading colour,
 * button sprites, check visuals and the scene name kept in m_strScene[0]. Start queues the talk
 * animation before base.Start runs.
 */
using UnityEngine.UI;
using UnityEngine;


public class PageTopic : PageAbstract
{
	public Text		m_Text;
	public Text		m_Text2;
	public Text		m_PopText;
	public Text		m_PopText2;
	public Image[]	m_Check;
	public Text		m_CheckText;
	public Text		m_CheckText2;
	public Image	m_KeyItem;
	
	// コールバック /////////////////////////////////
	
	protected override void Awake()
	{
		base.Awake();
		
		// The previous page must be a PageLesson and m_Touch.Lesson a valid index into its
		// m_gLesson, otherwise the cast or the lookup fails.
		LessonNode lesson = ((PageLesson)m_Touch.GetPrevPage( this )).m_gLesson[m_Touch.Lesson].GetComponent<LessonNode>();
		
		
		m_Text2.text = lesson.text.text;
		m_PopText.text = "それでは練習をはじめましょう";
		m_PopText2.text = "3回連続でクリアーすればレッスン合格です";
		
		// The second check image stays hidden unless menu values 1 and 2 select the "Low3" scene.
		m_Check[1].gameObject.SetActive( false );
		
		if( m_Touch.GetMenu( 0 ) == 1 ){
			m_Text.text = "<color=#b0ed5f>レッスン" + (m_Touch.Lesson+1).ToString() +"</color>";
			m_Button[0].image.sprite = m_Touch.GetButton2( 2 );
			m_CloseButton.image.sprite = m_Touch.GetButton2( 2 );
			m_CheckText.enabled = true;
			m_CheckText2.enabled = false;
			
			
			if( m_Touch.GetMenu( 1 ) == 0 ){
				m_strScene[0] = "Low";
				// Lesson is zero-based, so key items appear for lessons 0 through 12, shown to the
				// player as 1 to 13.
				if( m_Touch.Lesson + 1 <= 13 ){
					m_KeyItem.gameObject.SetActive( true );
					m_KeyItem.sprite = m_Touch.GetKeyItem( m_Touch.Lesson );
				}
				m_Check[0].gameObject.SetActive( false );
				m_PopText.text = "ステップが進むとキーが遅れて表示されます";
			}
			if( m_Touch.GetMenu( 1 ) == 1 ){
				m_strScene[0] = "Low2";
			}
			if( m_Touch.GetMenu( 1 ) == 2 ){
				m_strScene[0] = "Low3";
				m_Check[0].gameObject.SetActive( false );
				m_Check[1].gameObject.SetActive( true );
			}
		}
		if( m_Touch.GetMenu( 0 ) == 2 ){
			m_Text.text = "<color=#80ecf1>レッスン" + (m_Touch.Lesson+1).ToString() +"</color>";
			m_Button[0].image.sprite = m_Touch.GetButton2( 3 );
			m_CloseButton.image.sprite = m_Touch.GetButton2( 3 );
			m_Check[0].GetComponent<RectTransform>().localScale = new Vector2( 0.8f, 0.8f ); 
			m_CheckText.enabled = false;
			m_CheckText2.enabled = true;
			
			if( m_Touch.GetMenu( 1 ) == 0 ){
				m_strScene[0] = "Middle";
			}
			if( m_Touch.GetMenu( 1 ) == 1 ){
				m_strScene[0] = "Middle2";
			}
		}
		
	}
	
	
	protected override void Start()
	{
		if( m_Touch.IsAnimation() == true && m_Animation[0] != null ){
			// Queues "talk" to play once after a 0.5-second delay, then "talk3" to loop after it.
			m_Animation[0].state.AddAnimation( 0, "talk", false, 0.5f);
			m_Animation[0].state.AddAnimation( 0, "talk3", true, 0 );
		}

		base.Start();
	}

	// オーバーロード /////////////////////////////////

	// ローマ字入力教室ヘルプ
	public void OnRome()
	{
		LoadScene( "Popup4" );
	}

}
