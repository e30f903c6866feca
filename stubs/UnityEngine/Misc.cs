// Stands in for the small parts of UnityEngine: Debug (lines on standard output; errors also kept
// in Engine.Errors), Screen (a fixed 1080x1920 portrait phone at 320 dpi), SleepTimeout,
// QualitySettings, Shader (a name), Material (stores the colours and floats it is given, draws
// nothing) and AnimationCurve (a blank one: Evaluate(t) gives t).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Engine.LogError(text);
			Console.Out.WriteLine("ERROR: " + text);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static float dpi
		{
			get { return 320f; }
		}

		public static int width
		{
			get { return 1080; }
		}

		public static int height
		{
			get { return 1920; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class QualitySettings
	{
		public static float shadowDistance { get; set; } = 150f;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		Shader()
		{
		}

		// Any shader is there (it draws nothing); none for an empty name.
		public static Shader Find(string name)
		{
			return string.IsNullOrEmpty(name) ? null : new Shader { name = name };
		}

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
				ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();

		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		internal Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<int, Color>(source.colors);
			floats = new Dictionary<int, float>(source.floats);
		}

		internal Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// White for a colour never set.
		public Color GetColor(string name)
		{
			return colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : Color.white;
		}

		public void SetColor(string name, Color value)
		{
			SetColor(Shader.PropertyToID(name), value);
		}

		public void SetColor(int nameID, Color value)
		{
			colors[nameID] = value;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(Shader.PropertyToID(name), value);
		}

		public void SetFloat(int nameID, float value)
		{
			floats[nameID] = value;
		}

		internal override Object Copy()
		{
			return new Material(this);
		}
	}

	public class AnimationCurve
	{
		public float Evaluate(float time)
		{
			return time;
		}
	}
}
