/*
 * Logs the event data whenever the EventSystem sends this selected object its per-frame
 * update-selected event.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class EventSystemTest : MonoBehaviour, IUpdateSelectedHandler {
	
	public void OnUpdateSelected(BaseEventData eventData)
		=> Debug.Log("OnUpdateSelected : " +eventData);
}
