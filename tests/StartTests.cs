/*
 * Checks start-up: a fresh boot lands on the splash state through RootApp with analytics and
 * localization ready, and pausing then quitting each send the exit event naming the splash screen.
 */
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootOpensTheSplashThroughTheRootApp()
	{
		string screen = Play.Fresh();

		Assert.StartsWith("== SplashState ==", screen);
		Assert.Equal(StateReferenceApp.TYPE_STATE.SPLASH, RootApp.Instance.currentTypeState);
		Assert.NotNull(ViQuizFlurry.flurryInstance);
		Assert.Equal("Cargando...", LocalizationApp.TextApp("splash_loading"));
	}

	[Fact]
	public void PauseAndQuitSendTheExitEventWithTheScreen()
	{
		Play.Fresh();
		Play.Do("pause");
		GameHost.Quit();

		Assert.Equal(new[] { "E17_exit_app pantalla=Splash", "E17_exit_app pantalla=Splash" },
			FlurryAnalytics.Instance().events.Where(e => e.StartsWith("E17")));
	}
}
