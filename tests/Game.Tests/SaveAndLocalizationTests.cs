using Xunit;

public class SaveAndLocalizationTests
{
	[Fact]
	public void AKeyWithNoTextInTheLanguageGivesTheKey()
	{
		Fresh.Start ();
		Assert.Equal ("Purchased", LocalizationManager.instance.GetLocalizedValue ("purchased"));
		Assert.Equal ("no_such_key", LocalizationManager.instance.GetLocalizedValue ("no_such_key"));
	}
}
