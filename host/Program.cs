using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

// Unity's part: registers the scenes in build order, loads the first and runs the frame loop for
// the simulated seconds given as the first argument.
public class Program
{
	public static void Boot()
	{
		Engine.RegisterScene("Splash", SplashScene.Build);
		Engine.RegisterScene("Title", TitleScene.Build);
		Engine.RegisterScene("Gameplay", GameplayScene.Build);
		SceneManager.LoadScene(0);
	}

	public static int Main(string[] args)
	{
		Boot();
		Engine.Run(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 8f);
		Engine.Quit();
		return 0;
	}
}
