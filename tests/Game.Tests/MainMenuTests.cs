using Xunit;

public class MainMenuTests : Play
{
	[Fact]
	public void NewGameWithoutSaveGoesToEraSelect()
	{
		string menu = Do("look");
		Assert.Contains("scene: MainMenu", menu);

		string after = Do("click StartNewGameCheckButton", "wait 1", "look");
		Assert.Contains("scene: EraSelect", after);
		Assert.DoesNotContain("exception", after);
	}
}
