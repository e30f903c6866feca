// Stands in for UnityEngine.Resources and the asset types it hands out (TextAsset, Sprite,
// RuntimeAnimatorController). Text comes from Resources/<path>.csv or .txt beside the program;
// a Sprite is a blank named after a placeholder file of that name; a GameObject is the prefab the
// host registered under that path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public class Sprite : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public static class Resources
	{
		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		// null when there is no such asset.
		public static T Load<T>(string path) where T : Object
		{
			if (path == null)
				return null;
			Type t = typeof(T);
			if (t.IsAssignableFrom(typeof(GameObject)))
				foreach (KeyValuePair<string, GameObject> p in Engine.prefabs)
					if (p.Key == path)
						return p.Value as T;
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			if (t.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".csv", ".txt" })
					if (File.Exists(full + ext))
						return Text(full + ext) as T;
			if (t.IsAssignableFrom(typeof(Sprite)) && Directory.GetFiles(dir, file + ".*").Length > 0)
				return new Sprite { name = file } as T;
			return null;
		}

		// Everything of that type in the folder: prefabs in registration order, files by name.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			Type t = typeof(T);
			string prefix = path.TrimEnd('/') + "/";
			if (t.IsAssignableFrom(typeof(GameObject)))
				foreach (KeyValuePair<string, GameObject> p in Engine.prefabs)
					if (p.Key.StartsWith(prefix))
						found.Add(p.Value as T);
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					string ext = Path.GetExtension(f);
					if (t.IsAssignableFrom(typeof(TextAsset)) && (ext == ".csv" || ext == ".txt"))
						found.Add(Text(f) as T);
					else if (t.IsAssignableFrom(typeof(Sprite)))
						found.Add(new Sprite { name = Path.GetFileNameWithoutExtension(f) } as T);
				}
			return found.ToArray();
		}

		static TextAsset Text(string file)
		{
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
		}
	}
}
