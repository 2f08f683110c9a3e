// Stand-in for the Unity engine's UI (UnityEngine.UI): graphics, texts, images, toggles, buttons.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class UnityEvent
	{
		private List<Action> m_listeners = new List<Action>();

		public void AddListener(Action a_listener)
		{
			m_listeners.Add(a_listener);
		}

		public void Invoke()
		{
			foreach (Action listener in m_listeners.ToArray()) {
				listener();
			}
		}
	}

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Behaviour
	{
		public UnityEvent onValueChanged = new UnityEvent();
		private bool m_isOn = true;

		// a change of value calls the listeners
		public bool isOn
		{
			get { return m_isOn; }
			set {
				if (m_isOn != value) {
					m_isOn = value;
					// Listeners get no argument, unlike Unity's Toggle, whose onValueChanged
					// passes the new value.
					onValueChanged.Invoke();
				}
			}
		}
	}
}
