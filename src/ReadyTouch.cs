/*
 * Shows a random loading background while the Touch scene and five more scenes load additively.
 * CoReady waits until the Touch object exists, loads its sound and waits until six pages are
 * present. It hides the last five pages, then waits until one page remains and two seconds of real
 * time have passed. Hide fades the CanvasGroup to 0, and OnHideComplete unloads the Start scene
 * and starts the touch page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class ReadyTouch : MonoBehaviour {
	public Image m_Bkgnd;
	public Text m_Text;

	private CanvasGroup m_CanvasGroup;

	private Touch m_Touch;

	// Use this for initialization
	void Start () {
		m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
		m_Touch = null;

		// The integer Random.Range excludes its upper bound, so rnd is 0 to 4, selecting sprites
		// Loading/0 to Loading/4; backgrounds 1 and 2 get white text.
		int rnd = Random.Range( 0, 5 );
		Sprite sprite = Resources.Load<Sprite>( "Loading/" + rnd );
		m_Bkgnd.sprite = sprite;
		if( rnd == 1 || rnd == 2 ) {
			m_Text.color = Color.white;
		}

		StartCoroutine( CoReady() );
	}

	private IEnumerator CoReady() {
		float time = Time.realtimeSinceStartup;
		AsyncOperation async = SceneManager.LoadSceneAsync( "Touch", LoadSceneMode.Additive );
		while( async.isDone == false ) {
			yield return C.LittleWait;
		}
		GameObject gt = null;
		while( ( gt = GameObject.Find( "Touch" )) == null ) {
			yield return C.LittleWait;
		}
		m_Touch = gt.GetComponent<Touch>();
		( (PageTouch)m_Touch.GetPage( 0 ) ).LoadSound();
		// Ready stays true while the remaining scenes load and pages are trimmed, and is cleared
		// just before fading out.
		m_Touch.Ready = true;
		SceneManager.LoadSceneAsync( "Course", LoadSceneMode.Additive );
		SceneManager.LoadSceneAsync( "Lesson", LoadSceneMode.Additive );
		SceneManager.LoadSceneAsync( "Topic", LoadSceneMode.Additive );
		SceneManager.LoadSceneAsync( "Low", LoadSceneMode.Additive );
		SceneManager.LoadSceneAsync( "Topic2", LoadSceneMode.Additive );
		while( m_Touch.GetPageNum() < 6 ) {
			yield return C.LittleWait;
		}
		yield return new WaitForSeconds( 0.05f );

		//ページ調整
		PageAbstract page = m_Touch.GetLastPage();
		// Walks backwards from the last page, hiding five pages.
		for( int i = 0; i < 5; i++ ) {
			page.Hide();
			page = m_Touch.GetPrevPage( page );
		} 

		while( m_Touch.GetPageNum() != 1 ) {
			yield return C.LittleWait;
		}
		yield return new WaitForSeconds( 0.05f );

		yield return new WaitForSeconds( 0.15f );
		while( ( Time.realtimeSinceStartup - time ) < 2.0f ) {
			yield return C.LittleWait;
		}
		m_Touch.Ready = false;
		Hide();
	}


	public void Hide() {
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, "time", 0.2f, "onupdate", "OnValueUpdate", "oncomplete", "OnHideComplete", "oncompletetarget", gameObject ) );
	}

	private void OnHideComplete() {
		SceneManager.UnloadSceneAsync( "Start" );
		Resources.UnloadUnusedAssets();
		( (PageTouch)m_Touch.GetPage( 0 ) ).StartTouch();
	}

	private void OnValueUpdate( float value ) {
		m_CanvasGroup.alpha = value;
	}
}
