using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void FirstLaunchShowsTheMainMenuAndASecondLaunchReadsTheSaveBack()
	{
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
		Assert.Equal(1, ProgressManager.Stats.TotalAppLaunches);
		Assert.True(File.Exists(Path.Combine(saveDir, "g.s")));

		Restart();
		Assert.Equal(2, ProgressManager.Stats.TotalAppLaunches);
	}
}
