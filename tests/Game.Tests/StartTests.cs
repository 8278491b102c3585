using Xunit;

public class StartTests
{
	[Fact]
	public void SplashLeadsToTheMainMenu()
	{
		var host = Play.Start().Run("wait 4");
		Assert.Equal(new[] { "scene SplashScene", "scene MenuScene" }, host.Lines.FindAll(l => l.StartsWith("scene ")));
		host.NoExceptions();
	}
}
