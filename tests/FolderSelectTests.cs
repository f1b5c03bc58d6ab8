using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Folder select: browsing, unlocking a folder with points, entering a folder.</summary>
public class FolderSelectTests : GameTest
{
	string Name => Find<Text>("FolderName").text;
	static FolderData[] Levels => MusicDataManager.Instance.Folders[1];

	// Moves the carousel once and lets its half-second slide finish.
	string Move(string command) { Run(command, "wait 1"); return Name; }

	[Fact]
	public void ButtonsAndSwipesBrowseBothCarouselsShowingNameLockAndCost()
	{
		Run("wait 1");
		Assert.Equal("Piano", Name);
		Assert.False(Find<Image>("NeedKey").gameObject.activeInHierarchy);
		// RightButton and a left swipe both step one folder right: Piano, Guitar, Violin,
		// Japanese.
		Assert.Equal("Guitar", Move("click RightButton"));
		Assert.Equal("Violin", Move("swipe left"));
		Assert.Equal("Japanese", Move("click RightButton"));
		// A locked folder shows its lock cover and its cost beside the points held.
		Assert.Equal("LOCKED", Find<Text>("Lock0").text);
		Assert.True(Find<Text>("Lock0").gameObject.activeInHierarchy);
		Assert.Equal("250", Find<Text>("NeedText").text);
		// Tests that set no MyPoint start with 500 points, which the unlock test pays 250 of.
		Assert.Equal("500", Find<Text>("HaveText").text);
		Assert.Equal("Violin", Move("swipe right"));
		// UpButton shows the level carousel, and swipe up or DownButton switch between the two
		// carousels; each keeps its place, so Violin and Level 2 come back.
		Assert.Equal("Level 1", Move("click UpButton"));
		Assert.Equal("Level 2", Move("swipe left"));
		Assert.Equal("Violin", Move("swipe up"));
		Assert.Equal("Level 2", Move("click DownButton"));
		Assert.Equal("Level 1", Move("click LeftButton"));
	}

	[Fact]
	public void BothCarouselsWrapAroundAtTheirEnds()
	{
		Run("wait 1");
		// From Piano one step left wraps to Electric, the last folder, and one step right wraps
		// back.
		Assert.Equal("Electric", Move("click LeftButton"));
		Assert.Equal("Piano", Move("click RightButton"));
		Assert.Equal("Electric", Move("swipe right"));
		// The five buttons are recycled round the wrap: two right of Electric comes Guitar.
		Assert.Equal(new[] { "FolderChiptune", "FolderAsian", "FolderElectric", "FolderPiano", "FolderGuitar" },
			new[] { 4, 0, 1, 2, 3 }.Select(i => Find<Image>("InstrumentFolder" + i).sprite.name));
		Run("swipe down", "wait 1");
		// Ten level folders hold unlocked songs: Level 1 .. Level 9.
		Assert.Equal("Level 9", Move("click LeftButton"));
		// Read in the same button order, the labels drop the word Level: 9 sits in the middle, 8+
		// before it, and 1 wraps in after it.
		Assert.Equal(new[] { "8", "8+", "9", "1", "2" }, new[] { 4, 0, 1, 2, 3 }.Select(i => Find<Text>("LevelFolderName" + i).text));
		Assert.Equal("Level 1", Move("swipe left"));
	}

	[Fact]
	public void EnoughPointsUnlockAFolderTakeThemAndRebuildTheLevelFolders()
	{
		// Two left steps from Piano reach Asian; SquareButton on a locked folder opens the unlock
		// panel.
		Run("wait 1", "click LeftButton", "wait 1", "click LeftButton", "wait 1", "click SquareButton");
		Assert.Equal("Asian", Name);
		Assert.Equal("フォルダを解禁しますか？", Find<Text>("UnLockText2").text);
		// The text Run returns must not contain refused.
		Assert.DoesNotContain("refused", Run("click YesButton", "wait 2.5"));
		Assert.Equal(250, new MyPoint().getMyPoint());
		Assert.False(Find<Text>("Lock0").gameObject.activeInHierarchy);
		// Asian Dancing Empire (hard 9+) opens the level folder 9+, now left of Level 1.
		Assert.Equal("Level 1", Move("click UpButton"));
		Assert.Equal("Level 9+", Move("click LeftButton"));
		Assert.Equal("9+", Find<Text>("LevelFolderName1").text);
		Assert.Equal("9", Find<Text>("LevelFolderName0").text);
		// The unlock and the payment must outlast a restart, not just the running scene.
		Restart();
		Assert.True(MusicDataManager.Instance.Folders[0][5].folderIsUnLocked);
		Assert.Equal(250, new MyPoint().getMyPoint());
	}

	[Fact]
	public void TooFewPointsAreRefusedAndNothingIsTaken()
	{
		// The 249 points are saved before the scene starts; Electric, one step left of Piano, must
		// refuse them.
		PreviewLabs.PlayerPrefs.SetInt("MyPoint", 249);
		Run("wait 1", "click LeftButton", "wait 1", "click SquareButton");
		Assert.Equal("所持   249", Find<Text>("UnLockText3").text);
		// No YesButton is offered, so ReturnButton is the only way out.
		Assert.False(Find<Button>("YesButton").gameObject.activeInHierarchy);
		Run("click ReturnButton", "wait 0.5");
		Assert.False(Find<Image>("UnLockPanel").gameObject.activeInHierarchy);
		Assert.False(MusicDataManager.Instance.Folders[0][6].folderIsUnLocked);
		Assert.Equal(249, new MyPoint().getMyPoint());
		// A right step from Electric wraps to Piano, so the carousel still responds once the panel
		// closes.
		Assert.Equal("Piano", Move("click RightButton"));
	}

	[Fact]
	public void EnteringAFolderOpensItsSongsAndALevelFolderTheirMatchingDifficulty()
	{
		// Electric is unlocked by a saved flag, flushed and restarted into, so it can be entered
		// without paying.
		PreviewLabs.PlayerPrefs.SetBool("Electric_IsUnLocked", true);
		PreviewLabs.PlayerPrefs.Flush();
		Restart();
		// Each instrument folder opens its own songs (Electric is the last, number 6).
		string[] first = { "Fall into the sky", "up up up", "End of this night" };
		// Each pass enters the shown folder, checks its first song, leaves through hidariue and
		// steps right: Piano, Guitar, then Violin.
		for (int i = 0; i < 3; i++)
		{
			Run("wait 1", "click SquareButton", "wait 2");
			Assert.Equal("SelectMusic", EngineHost.SceneName);
			Assert.Equal(first[i], Find<Text>("Kyokumei").text);
			Run("click hidariue", "wait 2", "click RightButton");
		}
		// The loop's last step leaves Japanese shown; four left steps pass Violin, Guitar and
		// Piano and wrap round to Electric.
		Run("wait 1", "click LeftButton", "wait 1", "click LeftButton", "wait 1", "click LeftButton", "wait 1", "click LeftButton", "wait 1");
		Assert.Equal("Electric", Name);
		Run("click SquareButton", "wait 2");
		Assert.Equal("Candy Struggle!!", Find<Text>("Kyokumei").text);
		// Level 9 (left of Level 10, which Electric's 0_20k adds): each song at its hard (Lv.9) difficulty.
		Run("click hidariue", "wait 2", "swipe down", "wait 1", "click LeftButton", "wait 1", "click LeftButton", "wait 1");
		Assert.Equal("Level 9", Name);
		Run("click SquareButton", "wait 2");
		// Four right steps over Level 9's three songs come back to Knight, so the song list wraps
		// too.
		foreach (string song in new[] { "Knight", "The World", "Candy Struggle!!", "Knight" })
		{
			Assert.Equal(song, Find<Text>("Kyokumei").text);
			Assert.Equal("Lv.9", Find<Text>("LevelText").text);
			Assert.True(Find<Toggle>("Hard").isOn);
			Run("click RightButton", "wait 2");
		}
		// Level 1 after Normal was chosen, its first song's Easy toggle already on: Easy's level shown.
		Run("click Normal", "wait 1", "click hidariue", "wait 2", "click RightButton", "wait 1", "click RightButton", "wait 1");
		Assert.Equal("Level 1", Name);
		Run("click SquareButton", "wait 2");
		Assert.Equal(("Fall into the sky", "Lv.1"), (Find<Text>("Kyokumei").text, Find<Text>("LevelText").text));
		Assert.True(Find<Toggle>("Easy").isOn);
	}

	[Fact]
	public void LevelFoldersHoldOnlyUnlockedSongsAndAnUnlockAddsAFoldersSongs()
	{
		MusicDataManager m = MusicDataManager.Instance;
		// Each song is paired with the difficulty index that placed it in this folder.
		var songs = Levels.SelectMany(f => f.Musics.Cast<MusicData>().Zip(f.Difficulties.Cast<int>(), (s, d) => (f, s, d))).ToList();
		Assert.All(songs, e => Assert.True(e.s.getIsUnLocked() && e.f.folderName == "Level " + e.s.getLevel(e.d)));
		// Blazing Girl and siren start locked; the last assertion shows Blazing Girl joining the
		// first level folder once Asian is unlocked.
		Assert.DoesNotContain(songs, e => e.s.getKyokumei() == "Blazing Girl" || e.s.getKyokumei() == "siren");
		Assert.Equal(10, m.availableLevelFolderNumber);
		Assert.Empty(Levels[10].Musics);
		// Unlocking alone changes nothing in the level folders; UpdateLevelFolder must run to
		// rebuild them.
		m.Folders[0][5].setIsUnLocked();
		m.UpdateLevelFolder();
		Assert.Equal(11, m.availableLevelFolderNumber);
		Assert.Equal(10, m.convert[10]);
		Assert.Equal("Asian Dancing Empire", ((MusicData)Levels[10].Musics[0]).getKyokumei());
		// Difficulty index 2 is the hard one, which puts the song in 9+, as the unlock test shows.
		Assert.Equal(2, (int)Levels[10].Difficulties[0]);
		Assert.Contains(Levels[0].Musics.Cast<MusicData>(), s => s.getKyokumei() == "Blazing Girl");
	}
}
