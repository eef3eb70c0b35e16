using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashAddsDotsThenLoadsMenu()
	{
		Play.Start("inici");
		Engine.Run(0.2f);
		Assert.Contains("\"loading\"", Play.Screen());
		Assert.DoesNotContain("load: menu", Play.Reports);
		Engine.Run(0.1f);
		Assert.Contains("load: menu", Play.Reports);
	}
}
