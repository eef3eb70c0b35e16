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
		// The first dot comes on the frame that loads the menu.
		for (int i = 0; i < 10 && !Play.Reports.Contains("load: menu"); i++) Play.Do("wait 0.0167");
		Assert.Contains("load: menu", Play.Reports);
		Assert.Contains("\"loading.\"", Play.Screen());
	}
}
