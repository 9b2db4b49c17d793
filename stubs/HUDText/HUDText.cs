// Stand-in for the HUD Text add-on of NGUI (HUDText): floating texts such as damage numbers. Each text
// shows for its stay time and then fades for a second, on real time. Nothing is drawn: the texts being
// shown are kept in `entries`, and every text ever added (the last 100) in `history`, so a caller can see
// what was shown.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public object value;
		public string text;
		public Color color;
		public float stay;

		/// <summary>
		/// Real time the text was shown, or last added to.
		/// </summary>
		public float time;

		public bool IsShownAt(float now)
		{
			return now < time + stay + FadeTime;
		}
	}

	public const float FadeTime = 1f;

	private const int HistorySize = 100;

	/// <summary>
	/// When false, a number added while the newest text is a number of the same color still being shown
	/// is summed into that text instead of being shown apart.
	/// </summary>
	public bool separateText = true;

	public readonly List<Entry> entries = new List<Entry>();

	public readonly List<Entry> history = new List<Entry>();

	public bool isVisible
	{
		get
		{
			float now = Time.realtimeSinceStartup;
			return entries.Exists(e => e.IsShownAt(now));
		}
	}

	public void Add(object value, Color color, float stay)
	{
		float now = Time.realtimeSinceStartup;
		bool numeric = IsNumber(value);

		if (numeric && !separateText && entries.Count > 0)
		{
			Entry last = entries[entries.Count - 1];
			if (IsNumber(last.value) && last.color == color && last.IsShownAt(now))
			{
				last.value = System.Convert.ToSingle(last.value, CultureInfo.InvariantCulture) + System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
				last.text = Format(last.value);
				last.stay = Mathf.Max(last.stay, stay);
				last.time = now;
				return;
			}
		}

		var entry = new Entry { value = value, text = Format(value), color = color, stay = stay, time = now };
		entries.Add(entry);
		history.Add(entry);
		if (history.Count > HistorySize)
		{
			history.RemoveAt(0);
		}
	}

	public void Update()
	{
		float now = Time.realtimeSinceStartup;
		entries.RemoveAll(e => !e.IsShownAt(now));
	}

	private static bool IsNumber(object value)
	{
		return value is float || value is int || value is double;
	}

	/// <summary>
	/// Numbers are shown whole and signed ("-25", "+10"); anything else as its string.
	/// </summary>
	private static string Format(object value)
	{
		if (IsNumber(value))
		{
			int number = Mathf.RoundToInt(System.Convert.ToSingle(value, CultureInfo.InvariantCulture));
			return number > 0 ? "+" + number.ToString(CultureInfo.InvariantCulture) : number.ToString(CultureInfo.InvariantCulture);
		}
		return value != null ? value.ToString() : string.Empty;
	}
}
