// Stands in for Prime31's Utils. logObject writes the object (a list item by item, with its
// public fields) to the console.
using System;
using System.Collections;
using System.Reflection;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			if (obj is IEnumerable list && !(obj is string))
			{
				foreach (var item in list)
					logObject(item);
				return;
			}
			var text = obj == null ? "null" : obj.GetType().Name;
			if (obj != null)
				foreach (var field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					text += " " + field.Name + "=" + field.GetValue(obj);
			Console.WriteLine(text);
		}
	}
}
