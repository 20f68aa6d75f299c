/*
 * Searches depth-first under a GameObject by name. Find returns the first match and gives up at
 * once if obj itself is inactive. SetActive visits every descendant, inactive ones included, and
 * sets each match.
 */
using UnityEngine;


public static class FindAllChildren{
	
	public static GameObject Find(GameObject obj, string name)
	{
		if(obj.activeSelf==false){return null;}
		// GetComponentInChildren checks obj itself first, so this is obj's own Transform.
		Transform parent = obj.GetComponentInChildren<Transform>();
		if (parent.childCount == 0) { return null; }
		
		foreach (Transform child in parent)
		{
			if (child.gameObject.name ==name)
			{
				return child.gameObject;
			}
			GameObject found = Find(child.gameObject,name);
			if (found != null)
			{
				return found;
			}
		}
		
		return null;
	}
	
	public static void SetActive(GameObject obj, string name, bool flag)
	{
		Transform parent = obj.GetComponentInChildren<Transform>(true);
		if (parent.childCount == 0) { return; }
		
		foreach (Transform child in parent)
		{
			if (child.gameObject.name ==name)
			{
				child.gameObject.SetActive(flag);
			}
			SetActive(child.gameObject,name,flag);
		}
	}
}
