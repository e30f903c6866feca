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
				Rerun(type.TypeInitializer);
		}
		Program.Boot();
		Engine.Run(seconds);
	}

	// .NET runs a type initializer once only (a reflected Invoke is then a no-op): call it from emitted code.
	static void Rerun(ConstructorInfo initializer)
	{
		DynamicMethod call = new DynamicMethod("Rerun", null, Type.EmptyTypes, initializer.Module, true);
		ILGenerator il = call.GetILGenerator();
		il.Emit(OpCodes.Call, initializer);
		il.Emit(OpCodes.Ret);
		call.Invoke(null, null);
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
