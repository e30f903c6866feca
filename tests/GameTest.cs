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
			// Invoking a type initializer by reflection is a no-op once it has run: call it from IL.
			if (type.TypeInitializer != null)
			{
				DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, type.Module, true);
				init.GetILGenerator().Emit(OpCodes.Call, type.TypeInitializer);
				init.GetILGenerator().Emit(OpCodes.Ret);
				init.Invoke(null, null);
			}
		}
		Program.Boot();
		Engine.Run(seconds);
	}

	protected static T Find<T>() where T : Component
	{
		return Engine.FindAll<T>().FirstOrDefault();
	}

	// The shop's store item for a product.
	protected static IAPItem Product(string id) => Engine.FindAll<IAPItem>().Single(item => item.productID == id);

	protected static int Balance(CurrencyType type)
	{
		return InventoryManager.Currencies.GetBalance(type);
	}

	// A press, a drag along x and a release, as a finger would.
	protected static void Swipe(float fromX, float toX)
	{
		Input.SetMousePosition(new Vector3(fromX, 100, 0));
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMousePosition(new Vector3(toX, 100, 0));
		Input.SetMouseButton(0, false);
		Engine.Step();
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
