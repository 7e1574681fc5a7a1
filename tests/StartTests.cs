// The Splash start, its version check and the installer check that stays in force.
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The argument to TestGame.Player sets the served version, and null serves none. Each test
	/// starts at the Splash scene and reads the status after three seconds.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void InstallerCheckRefusesAfterVersionCheck()
		{
			// Version "1" passes the version check, so the message comes from the installer check,
			// which offers update but not retry.
			GamePlayer player = TestGame.Player("1");
			player.Start();
			player.Wait(3);
			string screen = player.Show();
			Assert.Contains("SplashManager/BC/status_txt  \"" + MenuBaseScreen.GetTextByTextID("install_valid_app") + "\"", screen);
			Assert.Contains("SplashManager/BC/update_button", screen);
			Assert.DoesNotContain("SplashManager/BC/retry_button", screen);
		}

		[Fact]
		public void NoVersionFileShowsErrorAndRetryTriesAgain()
		{
			GamePlayer player = TestGame.Player(null);
			player.Start();
			player.Wait(3);
			Assert.Contains("SplashManager/BC/retry_button", player.Show());
			player.Run("tap SplashManager/BC/retry_button");
			// The retry button hides as soon as it is tapped and returns after the next failed
			// attempt, which shows the check runs again.
			Assert.DoesNotContain("SplashManager/BC/retry_button", player.Show());
			player.Wait(3);
			Assert.Contains("SplashManager/BC/retry_button", player.Show());
		}

		[Fact]
		public void NewerVersionAsksForUpdate()
		{
			GamePlayer player = TestGame.Player("5");
			player.Start();
			player.Wait(3);
			Assert.Contains(MenuBaseScreen.GetTextByTextID("new_version_required_txt"), player.Show());
		}
	}
}
