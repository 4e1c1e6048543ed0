// Stand-in for the tween plug-in (DG.Tweening): a DOTweenAnimation moves its object's local
// position from where it stood when it woke to its end value over its duration, frame by frame.
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour, Host.ITicking
	{
		public string id = "";
		public float duration = 0.5f;
		public Vector3 endValue;
		Vector3 startValue;
		float elapsed;
		bool playing;

		public bool Ticking => playing;

		void Awake ()
		{
			startValue = transform.localPosition;
		}

		public void DORestart (bool fromHere = false)
		{
			if (fromHere)
				startValue = transform.localPosition;
			DORewind ();
			playing = true;
		}

		public void DORewind ()
		{
			elapsed = 0;
			playing = false;
			transform.localPosition = startValue;
		}

		void Update ()
		{
			if (!playing)
				return;
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp (elapsed / duration, 0, 1);
			transform.localPosition = startValue + (endValue - startValue) * t;
			playing = t < 1;
		}
	}

	public static class DOTween
	{
		/// <summary>Plays every tween with that id from its start.</summary>
		public static int Restart (object id, bool includeDelay = true)
		{
			DOTweenAnimation[] tweens = Object.FindObjectsOfType<DOTweenAnimation> ().Where (a => a.id.Equals (id)).ToArray ();
			foreach (DOTweenAnimation tween in tweens)
				tween.DORestart ();
			return tweens.Length;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>Puts the transform's tweens back at their start.</summary>
		public static int DORewind (this Transform target, bool includeDelay = true)
		{
			DOTweenAnimation[] tweens = target.GetComponentsInChildren<DOTweenAnimation> ().Where (a => a.transform == target).ToArray ();
			foreach (DOTweenAnimation tween in tweens)
				tween.DORewind ();
			return tweens.Length;
		}
	}
}
