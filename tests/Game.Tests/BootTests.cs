/*
 * Checks the boot that ends in the menu scene in three ways: a fresh boot that signs in, a boot
 * from saved data where the sign-in was cancelled, and a boot whose host refuses the sign-in.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J1: the start, from the boot scene to the showroom.</summary>
	public class BootTests
	{
		[Fact]
		public void BootSignsInAndReachesTheShowroom()
		{
			GameRun.Boot();
			Assert.Equal("SceneMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.True(GooglePlayServicesHandler.Instance.Logued);
			Assert.Equal(Configuration.Instance.Car.getCar(), Object.FindObjectOfType<CarController>().CarType);
			Assert.NotNull(Main.Instance);
		}

		[Fact]
		public void BootAfterTheLoginWasCancelledSkipsSignIn()
		{
			string data = GameRun.Start();
			// The cancel flag is saved into the data folder before booting from it again, so the
			// second boot starts with the flag already set.
			Configuration.Instance.setGPSLoginCanceled(true);
			PlayerPrefs.Save();
			GameRun.Boot(data);
			Assert.False(GooglePlayServicesHandler.Instance.Logued);
			Assert.True(GameHost.Scenes.Showing("GuiCarSelection"));
		}

		[Fact]
		public void RefusedSignInStillReachesTheShowroom()
		{
			GameRun.Start();
			PlayGamesPlatform.HostSignInFails = true;
			Assert.True(GameHost.Scenes.Boot());
			Assert.False(GooglePlayServicesHandler.Instance.Logued);
		}
	}
}
