// Stand-in for the game engine's UI and events (UnityEngine.UI, UnityEngine.Events): nothing is
// drawn; the host reads Text.text and presses a Button or Toggle by invoking it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction> ();

		public void AddListener (UnityAction call) => calls.Add (call);

		public void Invoke ()
		{
			foreach (UnityAction call in calls.ToArray ())
				call ();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call) => calls.Add (call);

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray ())
				call (arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent ();
	}

	public class Toggle : MonoBehaviour
	{
		[SerializeField] bool m_IsOn = true;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		// onValueChanged fires only when the value changes.
		public bool isOn {
			get => m_IsOn;
			set {
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke (value);
			}
		}
	}
}
