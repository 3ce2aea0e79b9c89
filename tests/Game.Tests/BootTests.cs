/*
 * Boots the game twice on one save folder. The first run checks a fresh save and the fallback from
 * an unknown language, then records progress, a language and a key binding. The second run first
 * adds a cat and a photo to the shipped data, then checks that the save grows to fit them and
 * keeps what was recorded.
 */
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstStartCreatesTheSaveAndTheNextKeepsItsProgress()
	{
		string dir = Fresh.Run(() =>
		{
			PlayerPrefs.SetString("LastLanguage", "German");	// a language the game does not have
			Play.Boot();
			Assert.Equal("English", PlayerPrefs.GetString("LastLanguage"));
			Assert.Equal(new[] { true, false, false }, GameManager.saveData.catsUnlocked.ToArray());
			Assert.All(GameManager.saveData.objHitDict.Values, type => Assert.All(type.Values, hits => Assert.Equal(0, hits)));
			Assert.All(GameManager.saveData.statInts.Values, n => Assert.Equal(0, n));
			Assert.Equal(new[] { "Magoo_1", "Socks_1" }, GameManager.saveData.catPhotosP);
			GameManager.UnlockPhoto(1, "Magoo_1");
			GameManager.saveData.objHitDict["Kitchen"]["Mug"] = 2;
			GameManager.UnlockCat("Magoo");
			PlayerPrefs.SetString("LastLanguage", "Japanese");
			ControlManager.currActions.Jump.ClearBindings();
			ControlManager.currActions.Jump.AddBinding(new KeyBindingSource(Key.J));
			ControlManager.SaveBindings();
		});
		Assert.True(File.Exists(Path.Combine(dir, "purrofile.cds")));
		Assert.True(File.Exists(Path.Combine(dir, "savedlevels.cds")));
		// Passing the folder from the first run makes this boot read the files written there.
		Fresh.Run(() =>
		{
			CatList shipped = (CatList)Resources.Load("Data/CatList");	// a cat added to the shipped data
			Cat added = (Cat)Object.Instantiate(shipped.catList[2]);
			added.catName = "Tiger";
			shipped.catList = shipped.catList.Append(added).ToArray();
			((FramePhotoList)Resources.Load("Data/Photos/CatPhotos")).portraitPhotos.Insert(0, "Tiger_1");	// a photo added before an unlocked one
			Play.Boot();
			Assert.Equal(new[] { "Nippy", "Magoo", "Socks", "Tiger" }, GameManager.saveData.catNames);
			// Nippy starts unlocked and Magoo was unlocked before the restart; the added Tiger
			// gets a false flag at the end.
			Assert.Equal(new[] { true, true, false, false }, GameManager.saveData.catsUnlocked.ToArray());
			Assert.Equal(2, GameManager.saveData.objHitDict["Kitchen"]["Mug"]);
			// Tiger_1 now takes index 0, so the unlocked Magoo_1 moves from index 0 to 1 and its
			// flag moves with it.
			Assert.Equal(new[] { false, true, false }, GameManager.saveData.catPhotosPUnlocked);
			Assert.Contains("TutorialButton/Label: チュートリアル", Play.Run("print"));
			Assert.Equal(new[] { "J" }, ControlManager.currActions.Jump.Bindings.Select(b => b.Name));
		}, dir);
	}
}
