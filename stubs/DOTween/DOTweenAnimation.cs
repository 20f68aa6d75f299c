// Stand-in for DOTween Pro's DOTweenAnimation component: a tween set up on an object (in Unity, in the scene; here by
// the host through the public fields), started by autoPlay or by DORestartById. Written for this project; not
// DOTween's code.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum DOTweenAnimationType { None, LocalMove, LocalRotate, Scale, Color, Fade, PunchScale, ShakePosition }

	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = "";
		public DOTweenAnimationType animationType;
		public float duration = 1, delay, endValueFloat;
		public Vector3 endValueV3;
		public Color endValueColor = Color.white;
		public Ease easeType = Ease.OutQuad;
		public int loops = 1;
		public LoopType loopType;
		public bool autoPlay = true;
		Tween m_Tween;

		void Start() { if (autoPlay) DOPlay(); }

		public void DOPlay() { if (m_Tween == null || m_Tween.m_bKilled) Create(); else m_Tween.Play(); }
		public void DORestart() { if (m_Tween == null || m_Tween.m_bKilled) Create(); else m_Tween.Restart(); }
		/// <summary>Restarts every animation with this id on this object.</summary>
		public void DORestartById(string id)
		{
			foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>())
				if (a.id == id) a.DORestart();
		}

		void Create()
		{
			Transform t = transform;
			Graphic g = GetComponent<Graphic>();
			CanvasGroup cg = GetComponent<CanvasGroup>();
			Tweener tw;
			switch (animationType)
			{
				case DOTweenAnimationType.LocalMove: tw = t.DOLocalMove(endValueV3, duration); break;
				case DOTweenAnimationType.LocalRotate: tw = t.DOLocalRotate(endValueV3, duration); break;
				case DOTweenAnimationType.Scale: tw = t.DOScale(endValueV3, duration); break;
				case DOTweenAnimationType.Color: tw = g.DOColor(endValueColor, duration); break;
				case DOTweenAnimationType.Fade: tw = cg != null ? cg.DOFade(endValueFloat, duration) : g.DOFade(endValueFloat, duration); break;
				case DOTweenAnimationType.PunchScale: tw = t.DOWobble(endValueV3, duration, false); break;
				case DOTweenAnimationType.ShakePosition: tw = t.DOWobble(endValueV3, duration, true); break;
				default: return;
			}
			m_Tween = tw.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType);
		}
	}
}
