using System.IO;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstStartCreatesTheSaveAndTheNextKeepsItsProgress()
	{
		string dir = Fresh.Run(() =>
		{
			Play.Boot();
			Assert.Equal(new[] { true, false, false }, GameManager.saveData.catsUnlocked.ToArray());
			Assert.All(GameManager.saveData.objHitDict.Values, type => Assert.All(type.Values, hits => Assert.Equal(0, hits)));
			GameManager.saveData.objHitDict["Kitchen"]["Mug"] = 2;
			GameManager.UnlockCat("Magoo");
		});
		Assert.True(File.Exists(Path.Combine(dir, "purrofile.cds")));
		Assert.True(File.Exists(Path.Combine(dir, "savedlevels.cds")));
		Fresh.Run(() =>
		{
			Play.Boot();
			Assert.Equal(new[] { true, true, false }, GameManager.saveData.catsUnlocked.ToArray());
			Assert.Equal(2, GameManager.saveData.objHitDict["Kitchen"]["Mug"]);
		}, dir);
	}
}
