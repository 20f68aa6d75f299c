// Stand-in for iTween, the tween library, with the part the game calls: ValueTo, Stop and Hash. As the real one, a
// ValueTo is a component added to the target: each frame of the simulated clock it sends "onupdate" the value (from
// "from" to "to" over "time" seconds after "delay", easing out as iTween's default easeOutExpo), and at the end
// "oncomplete" to "oncompletetarget" (or the target), through SendMessage. It dies with the target.
// Written for this project; not iTween's code.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	GameObject m_Update, m_Complete;
	string m_strUpdate, m_strComplete;
	object m_CompleteParams;
	float m_fFrom, m_fTo, m_fTime = 1, m_fDelay, m_fElapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		float F(string key, float def) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : def; }
		t.m_fFrom = F("from", 0);
		t.m_fTo = F("to", 0);
		t.m_fTime = F("time", 1);
		t.m_fDelay = F("delay", 0);
		t.m_strUpdate = args["onupdate"] as string;
		t.m_Update = args["onupdatetarget"] as GameObject ?? target;
		t.m_strComplete = args["oncomplete"] as string;
		t.m_Complete = args["oncompletetarget"] as GameObject ?? target;
		t.m_CompleteParams = args["oncompleteparams"];
	}

	/// <summary>Stops every tween on the target; none of them sends "oncomplete".</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) Destroy(t);
	}

	void Update()
	{
		m_fElapsed += Time.deltaTime;
		if (m_fElapsed < m_fDelay) return;
		float p = m_fTime > 0 ? Mathf.Min(1, (m_fElapsed - m_fDelay) / m_fTime) : 1;
		float v = p >= 1 ? m_fTo : m_fFrom + (m_fTo - m_fFrom) * (1 - (float)Math.Pow(2, -10 * p));
		if (m_strUpdate != null && m_Update != null) m_Update.SendMessage(m_strUpdate, v);
		if (p < 1) return;
		Destroy(this);
		if (m_strComplete != null && m_Complete != null) m_Complete.SendMessage(m_strComplete, m_CompleteParams);
	}
}
