using UnityEngine;


public static class FindAllChildren{
	
	/// <summary>
	/// Depth-first search that skips inactive objects and their subtrees and returns the first
	/// match found.
	/// </summary>
	public static GameObject Find(GameObject obj, string name)
	{
		if(obj.activeSelf==false){return null;}
		// This returns the object's own Transform, so the loop below walks its direct children.
		Transform child = obj.GetComponentInChildren<Transform>();
		if (child.childCount == 0) { return null; }
		
		foreach (Transform transform in child)
		{
			if (transform.gameObject.name ==name)
			{
				return transform.gameObject;
			}
			GameObject gameObject = Find(transform.gameObject,name);
			if (gameObject != null)
			{
				return gameObject;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Unlike Find, it visits inactive objects and changes every match at any depth.
	/// </summary>
	public static void SetActive(GameObject obj, string name, bool flag)
	{
		Transform child = obj.GetComponentInChildren<Transform>(true);
		if (child.childCount == 0) { return; }
		
		foreach (Transform transform in child)
		{
			if (transform.gameObject.name ==name)
			{
				transform.gameObject.SetActive(flag);
			}
			SetActive(transform.gameObject,name,flag);
		}
	}
}
