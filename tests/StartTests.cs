using Xunit;

public class StartTests
{
	[Fact]
	public void SplashAddsDotsThenLoadsMenu()
	{
		Play.Start("inici");
		Play.Do("wait 0.2");
		Assert.Contains("\"loading\"", Play.Screen());
		Assert.DoesNotContain("load: menu", Play.Reports);
		Play.Do("wait 0.1");
		Assert.Contains("load: menu", Play.Reports);
	}
}
