/*
 * Keeps one timed floating text entry per owner object. CreateFloatingTextBox replaces an existing
 * owner's entry or adds a new one, and sets its duration to the time per character times the
 * message length. FixedUpdate advances each entry's stopwatch and removes entries whose time is up
 * or whose owner is gone. GetTextBoxes returns the live list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingTextManager : MonoBehaviour
{
	public class FloatingTextBox
	{
		public GameObject owner;
		public string text;
		public float duration;
		public Color color;
		public StopWatch watch = new StopWatch();

		public FloatingTextBox(GameObject owner, string text, float duration, Color color)
		{
			this.owner = owner;
			this.text = text;
			this.duration = duration;
			this.color = color;
		}

		public void Update(string text, float duration, Color color)
		{
			this.text = text;
			this.duration = duration;
			this.color = color;
		}

		public void Destroy()
		{
			owner = null;
			text = null;
			watch = null;
		}
	}

	public GUISkin Skin;
	
	public List<FloatingTextBox> m_activeFloatingTextboxes = new List<FloatingTextBox>();

	public bool isEmpty
	{
		get{
			return m_activeFloatingTextboxes.Count <= 0;
		}
	}

	void Start()
	{
		// Registers the manager with a one-character blank message, so the entry expires after 0.1
		// seconds.
		CreateFloatingTextBox(this.gameObject, " ", 0.1f, Color.red);
	}
	
	public void CreateFloatingTextBox(GameObject owner, string message, float timeperchar, Color color)
	{
		bool found = false;
		for (int i = 0; i < m_activeFloatingTextboxes.Count; i++)
		{
			FloatingTextBox box = m_activeFloatingTextboxes[i];
			if (box.owner == owner)
			{
				found = true;
				// Duration scales with message length: 0.05 per character for a 20-character
				// message gives 1 second.
				box.Update(message, timeperchar * message.Length, color);
				box.watch.Start(false);
				break;
			}
		}
		if (!found)
		{
			FloatingTextBox box = new FloatingTextBox(owner, message, timeperchar * message.Length, color);
			m_activeFloatingTextboxes.Add(box);
			box.watch.Start (false);
		}
	}
	
	void FixedUpdate()
	{
		// Iterates backwards so removing an entry does not skip the one after it.
		for (int i = m_activeFloatingTextboxes.Count - 1; i >= 0; i--)
		{
			FloatingTextBox box = m_activeFloatingTextboxes[i];
			if (box == null)
			{
				continue;
			}
			box.watch.Update();

			// Unity's overloaded null check also treats destroyed owner GameObjects as null, so
			// their entries are dropped.
			if (box.watch.RetrieveTimeElapsed() >= box.duration || box.owner == null)
			{
				m_activeFloatingTextboxes.Remove(box);
				box.Destroy();
			}
		}
	}

	public List<FloatingTextBox> GetTextBoxes()
	{
		return m_activeFloatingTextboxes;
	}
}
