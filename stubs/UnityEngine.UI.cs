// Stand-in for Unity's UI, EventSystems and Events (not Unity itself): plain components that
// hold what the game sets (colour, text, sprite, interactable), an EventSystem whose pointer
// test the host sets, and UnityEvent / UnityAction.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize() { }
	}

	public class RawImage : Graphic { }

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem currentSystem;

		/// <summary>Always there (a plain object when the scene has none).</summary>
		public static EventSystem current
		{
			get { return currentSystem ?? (currentSystem = new EventSystem()); }
			set { currentSystem = value; }
		}

		/// <summary>Set by the host: whether the pointer is over UI.</summary>
		public static bool pointerOverUI;

		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		/// <summary>A copy for Instantiate, each listener's target passed through remap.</summary>
		internal abstract UnityEventBase CloneRemapped(Func<object, object> remap);
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray()) call();
		}

		internal override UnityEventBase CloneRemapped(Func<object, object> remap)
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
			foreach (UnityAction call in calls)
				foreach (UnityAction single in call.GetInvocationList())
				{
					object target = remap(single.Target);
					copy.calls.Add(ReferenceEquals(target, single.Target) ? single
						: (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, single.Method));
				}
			return copy;
		}
	}
}
