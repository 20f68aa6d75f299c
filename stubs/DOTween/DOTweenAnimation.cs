// Stand-in for DOTween Pro's DOTweenAnimation component: a tween set up on an object (in Unity, in the scene; here by
// the host through the public fields), started by DORestartById. Written for this project; not DOTween's code.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum DOTweenAnimationType { Fade, PunchScale, ShakePosition }

	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = "";
		public DOTweenAnimationType animationType;
		public float duration = 1, endValueFloat;
		public Vector3 endValueV3;
		Tween m_Tween;

		public void DORestart() { if (m_Tween == null || m_Tween.m_bKilled) Create(); else m_Tween.Restart(); }
		/// <summary>Restarts every animation with this id on this object.</summary>
		public void DORestartById(string id)
		{
			foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>())
				if (a.id == id) a.DORestart();
		}

		void Create()
		{
			switch (animationType)
			{
				case DOTweenAnimationType.Fade: m_Tween = GetComponent<Graphic>().DOFade(endValueFloat, duration); break;
				case DOTweenAnimationType.PunchScale: m_Tween = transform.DOWobble(endValueV3, duration, false); break;
				case DOTweenAnimationType.ShakePosition: m_Tween = transform.DOWobble(endValueV3, duration, true); break;
			}
		}
	}
}
