using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the game as the program does, in a fresh save folder, with the game's static state reset.
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir);
		Restart();
	}

	// A fresh process as far as the game can tell: no objects, statics as at load, then the Splash scene.
	protected void Restart(float seconds = 3f)
	{
		Engine.Reset();
		// The game's statics and the SDK stand-ins' records; the engine's own state is Engine.Reset's.
		var types = typeof(GameController).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()
			.Where(t => t.Namespace != "UnityEngine" && t.Namespace != "UnityEngine.SceneManagement"));
		foreach (Type type in types.Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
				field.SetValue(null, null);
			if (type.TypeInitializer != null)
				RunTypeInitializer(type.TypeInitializer);
		}
		Program.Boot();
		Engine.Run(seconds);
	}

	// Reflection's Invoke of a type initializer that has already run does nothing on .NET; a call
	// emitted in IL runs it again.
	static void RunTypeInitializer(ConstructorInfo initializer)
	{
		DynamicMethod method = new DynamicMethod("rerun", null, null, initializer.Module, true);
		ILGenerator il = method.GetILGenerator();
		il.Emit(OpCodes.Call, initializer);
		il.Emit(OpCodes.Ret);
		method.Invoke(null, null);
	}

	protected static T Find<T>() where T : Component
	{
		return Engine.FindAll<T>().FirstOrDefault();
	}

	protected static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	protected static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	static FieldInfo Field(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
				return field;
		}
		throw new MissingFieldException(name);
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}
}
