// Stand-in for the Unity engine: UnityEvent and the UI components (Graphic, Text, Image, Button,
// ScrollRect, VerticalLayoutGroup).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// Listeners added at run time; like Unity, a clone made by Instantiate does not get them.
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized]
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke()
		{
			// Only listeners added in code are called; Unity also invokes persistent calls set in
			// the Inspector.
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField]
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic
	{
		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }
	}

	public class ScrollRect : MonoBehaviour
	{
		/// <summary>
		/// A plain stored value here; Unity derives it from the content's position.
		/// </summary>
		public float verticalNormalizedPosition { get; set; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class VerticalLayoutGroup : MonoBehaviour
	{
	}
}
