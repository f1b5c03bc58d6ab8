/*
 * Drives the song select scene with scripted clicks, swipes and waits, then checks shown texts,
 * which objects are active, sound state and saved preferences. The helpers read a Text by object
 * name, find an object by name and fetch a song of the first folder by index. Saved writes
 * preferences, flushes them and restarts, so a test begins as if an earlier run had saved them.
 * Most tests go through Enter first, and several restart partway through to check that a change
 * was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

// Song select (SelectMusic, Config, SoundManager, UIFader), entered from the first folder (Piano:
// Fall into the sky, Gelid Doll, 龍女, stairs, ..., Awakening 100, さくらスコール 200, siren 300 points).
public class SongSelectTests : GameTest
{
	// Into song select from the first folder, its mask lifted and the first preview playing.
	void Enter() { Run("wait 1", "click SquareButton", "wait 2"); }

	/// <summary>
	/// Returns the text of the named Text component, so Select(T) maps object names to the strings
	/// on screen.
	/// </summary>
	static string T(string name) { return Find<Text>(name).text; }

	/// <summary>
	/// First throws if no object has the name, which fails the test; used where activeSelf matters.
	/// </summary>
	static GameObject Obj(string name) { return EngineHost.Objects.First(g => g.name == name); }

	/// <summary>
	/// The index follows the folder order in the class comment: 0 is Fall into the sky, 1 is Gelid
	/// Doll, 7 is さくらスコール and 8 is siren.
	/// </summary>
	static MusicData Song(int i) { return (MusicData)MusicDataManager.Instance.Folders[0][0].Musics[i]; }

	// Saved data as an earlier run left it, read by a fresh start.
	void Saved(System.Action write)
	{
		write();
		// Flush comes before Restart so that the fresh start reads what write set.
		Prefs.Flush();
		Restart();
	}

	[Fact]
	public void PagesTurnBothWaysWrappingAndShowEachSongsDataAndMarks()
	{
		Saved(() =>
		{
			// Keys take the form title_difficulty_field, where difficulty 0 is Easy, 1 is Normal
			// and 2 is Hard, as the marks checked below show.
			Prefs.SetFloat("Fall into the sky_0_HighScore", 5000);
			Prefs.SetBool("Fall into the sky_2_IsHardClear", true);
			Prefs.SetBool("Fall into the sky_2_IsFullCombo", true);
			Prefs.SetBool("Gelid Doll_1_IsClear", true);
		});
		Enter();
		// The first page opens on Easy, so it shows the difficulty 0 score padded to seven digits:
		// 5000 becomes HI:0005000.
		Assert.Equal(new[] { "Fall into the sky", "artist07", "175", "Lv.1", "HI:0005000", "artist01", "artist07" },
			new[] { "Kyokumei", "Artist", "BPM", "LevelText", "HighScore", "Illustrator", "ScoreMaker" }.Select(T));
		string screen = Run("show");
		Assert.Contains("Easy: on\n  Background <NormalMark0>", screen);
		// A hard clear together with a full combo gives HardClearMark2 and the FullComboHardClear
		// decoration.
		Assert.Contains("Hard: off\n  Background <HardClearMark2>\n  Kazari <FullComboHardClear>", screen);

		// Back from the first song wraps to the last, a locked one.
		Run("click LeftButton", "wait 2");
		Assert.Equal("siren", T("Kyokumei"));
		Assert.True(Obj("LockedJacket").activeSelf);
		// NeedText is siren's cost, and 500 is the balance when no MyPoint was saved.
		Assert.Equal(("300", "500"), (T("NeedText"), T("HaveText")));
		// A right swipe steps back like LeftButton, so this goes from index 8 to 7 and then to 6
		// (Awakening).
		Run("swipe right", "wait 2", "swipe right", "wait 2");
		Assert.Equal(("Awakening", "110～140"), (T("Kyokumei"), T("BPM")));
		// Three left swipes take index 6 to 7, then 8, then wrap to 0, and RightButton then
		// reaches 1 (Gelid Doll).
		Run("swipe left", "wait 2", "swipe left", "wait 2", "swipe left", "wait 2", "click RightButton", "wait 2");
		Assert.Equal(("Gelid Doll", "60", "artist11"), (T("Kyokumei"), T("BPM"), T("Illustrator")));
		Assert.False(Obj("LockedJacket").activeSelf);
		// Normal is still off because Easy stays chosen, but its saved IsClear already gives
		// ClearMark1.
		Assert.Contains("Normal: off\n  Background <ClearMark1>\n  Hard", Run("show"));
	}

	[Fact]
	public void TheDifficultyTogglesChangeLevelHighScoreAndChartMaker()
	{
		Saved(() => Prefs.SetFloat("龍女 (piano arranged)_1_HighScore", 876543));
		Enter();
		// Two pages right from index 0 reach 龍女 at index 2.
		Run("click RightButton", "wait 2", "click RightButton", "wait 2");
		Assert.Equal(("Lv.1", "HI:0000000", "artist13"), (T("LevelText"), T("HighScore"), T("ScoreMaker")));
		Run("click Normal", "wait 1");
		// The Normal score saved as 876543 is shown padded to HI:0876543.
		Assert.Equal(("Lv.5", "HI:0876543", "artist01"), (T("LevelText"), T("HighScore"), T("ScoreMaker")));
		Run("click Hard", "wait 1");
		Assert.Equal(("Lv.7", 2), (T("LevelText"), SelectMusic.level));
		// The next song opens on the chosen difficulty.
		Run("click RightButton", "wait 2");
		// stairs opens on Hard because the difficulty carries over to the next page.
		Assert.Equal(("stairs", "Lv.8"), (T("Kyokumei"), T("LevelText")));
	}

	[Fact]
	public void APreviewPlaysFromItsStartAndTheSelectMusicComesBackAfterItsEnd()
	{
		Enter();
		CriAtomSource bgm = SoundManager.Instance.atomSourceBGM;
		Assert.Same(Song(0), SoundManager.Instance.nowPlaying);
		// Time is in milliseconds, and the window is wide because Enter waits after the preview
		// starts.
		Assert.InRange(bgm.time, 92500, 94500);
		Assert.Equal(1f, bgm.volume);
		// Turning the page fades the preview out, then the next song's fades in from its start.
		Run("click RightButton", "wait 0.3");
		Assert.InRange(bgm.volume, 0.01f, 0.99f);
		Run("wait 0.55");
		Assert.Same(Song(1), SoundManager.Instance.nowPlaying);
		// This narrow window shows that the new preview has only just started from its start
		// point.
		Assert.InRange(bgm.time, 64000, 64200);
		Assert.True(bgm.volume < 0.5f);
		// Gelid Doll's preview ends at 87 s; then the select music, looped.
		Run("wait 22.5");
		Assert.Same(Song(1), SoundManager.Instance.nowPlaying);
		Run("wait 1.2");
		// Compared by reference with the select-music entry.
		Assert.Same(MusicDataManager.Instance.senkyoku, SoundManager.Instance.nowPlaying);
		Assert.True(bgm.loop && bgm.status == CriAtomSource.Status.Playing);
	}

	[Fact]
	public void ASongUnlocksWithEnoughPointsIsRefusedWithTooFewAndJoinsItsLevelFolders()
	{
		// 250 points lies between the two costs, 200 and 300.
		Saved(() => Prefs.SetInt("MyPoint", 250));
		Enter();
		// siren costs 300: only the return button.
		Run("click LeftButton", "wait 2", "click JacketButton");
		Assert.True(Obj("UnLockPanel").activeSelf && Obj("UnLockReturnButton").activeSelf && !Obj("YesButton").activeSelf);
		Assert.Equal("所持   250", T("UnLockText3"));
		Run("click UnLockReturnButton");
		// Closing with the return button neither unlocks siren nor leaves the panel open.
		Assert.False(Obj("UnLockPanel").activeSelf || Song(8).getIsUnLocked());
		// さくらスコール costs 200 (levels 1, 4, 8).
		FolderData level8 = MusicDataManager.Instance.Folders[1][7];
		Assert.DoesNotContain(Song(7), level8.Musics.Cast<MusicData>());
		Run("click LeftButton", "wait 2", "click JacketButton");
		Assert.True(Obj("YesButton").activeSelf && Obj("NoButton").activeSelf);
		Run("click YesButton", "wait 3");
		// The unlock spends 200 of the 250 points, which leaves 50.
		Assert.Equal("50", T("HaveText"));
		Assert.False(Obj("LockedJacket").activeSelf);
		Assert.Contains(Song(7), level8.Musics.Cast<MusicData>());
		// Difficulties runs parallel to Musics, so the song's position gives its difficulty there;
		// 2 is Hard.
		Assert.Equal(2, level8.Difficulties[level8.Musics.IndexOf(Song(7))]);
		// The restart shows that both the unlock and the new balance were saved and not only held
		// in memory.
		Restart();
		Assert.True(Song(7).getIsUnLocked());
		Assert.Equal(50, new MyPoint().getMyPoint());
	}

	[Fact]
	public void TheKeyButtonAddsToTheBalanceLeftAfterASongUnlock()
	{
		Enter();
		// siren's 300 of the 500 points spent after the settings panel read the balance.
		Run("click LeftButton", "wait 2", "click JacketButton", "click YesButton", "wait 3", "click migiue", "wait 1", "click KeyUpButton");
		// 500 − 300 = 200, plus 1000 from the key button, makes 1200; a balance read before the
		// unlock would give 1500.
		Assert.Equal(1200, new MyPoint().getMyPoint());
	}

	[Fact]
	public void TheTutorialShowsFourPagesThenFadesOutAndIsInactive()
	{
		Enter();
		Run("click migishita", "wait 1");
		Image page = Find<Image>("TutorialImage");
		// Each click moves to the next of Tutorial0 to Tutorial3, and the fourth click starts the
		// fade.
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal("Tutorial" + i, page.sprite.name);
			Run("click TutorialButton");
		}
		GameObject panel = Obj("TutorialPanel");
		// At 0.25 s the fade is partway done; 0.5 s later it has finished and the panel is
		// deactivated.
		Run("wait 0.25");
		Assert.True(panel.activeSelf);
		Assert.InRange(panel.GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
		Run("wait 0.5");
		Assert.False(panel.activeSelf);
		Assert.Equal(0f, panel.GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void SettingsSavedWhenThePanelClosesAreReadBackByAFreshStart()
	{
		Enter();
		Run("click migiue", "wait 1", "click SpeedUpButton", "click CalibDownButton", "click SeVolumeDownButton",
			"click AutoToggle", "click HardToggle", "click KeyUpButton", "click ReturnFromConfigButton", "wait 1");
		Assert.False(Obj("ConfigPanel").activeSelf);
		// Changed again but not closed: not saved.
		Run("click migiue", "wait 1", "click SpeedUpButton");
		Restart();
		Enter();
		Run("click migiue", "wait 1");
		// Each value moved one step from its default: speed 5, calibration 0 and SE volume 9.
		Assert.Equal(("6", "-1", "8"), (T("SpeedText"), T("CalibText"), T("SeVolumeText")));
		Assert.True(Find<Toggle>("AutoToggle").isOn && Find<Toggle>("HardToggle").isOn && Config.Auto && Config.Hard);
		// This is the default 500 plus 1000 from KeyUpButton.
		Assert.Equal(1500, new MyPoint().getMyPoint());
		// Tapped again, the toggles switch off, and that is read back too.
		Run("click AutoToggle", "click HardToggle", "click ReturnFromConfigButton", "wait 1");
		Restart();
		Enter();
		Assert.False(Config.Auto || Config.Hard || Find<Toggle>("AutoToggle").isOn);
	}

	[Fact]
	public void SettingButtonsAreDisabledAtTheEndsAlsoAfterAFreshStart()
	{
		Enter();
		Run("click migiue", "wait 1");
		// Clicks sends n clicks in one Run and returns its text, where refused clicks are
		// reported.
		string Clicks(string button, int n) { return Run(Enumerable.Repeat("click " + button, n).ToArray()); }
		bool On(string button) { return Find<Button>(button).interactable; }

		// From the default of 5, four clicks reach 9 and the fifth is refused.
		Assert.Contains("refused: SpeedUpButton is not interactable", Clicks("SpeedUpButton", 5));
		Assert.Equal(("9", false), (T("SpeedText"), On("SpeedUpButton")));
		// Eight steps take the speed from 9 down to 1.
		Clicks("SpeedDownButton", 8);
		Assert.Equal(("1", false, true), (T("SpeedText"), On("SpeedDownButton"), On("SpeedUpButton")));
		Clicks("CalibUpButton", 10);
		Assert.Equal(("+10", false), (T("CalibText"), On("CalibUpButton")));
		Clicks("CalibDownButton", 20);
		Assert.Equal(("-10", false, true), (T("CalibText"), On("CalibDownButton"), On("CalibUpButton")));
		Clicks("SeVolumeUpButton", 1);
		Assert.Equal(("10", false), (T("SeVolumeText"), On("SeVolumeUpButton")));
		Clicks("SeVolumeDownButton", 10);
		Assert.Equal(("0", false, true), (T("SeVolumeText"), On("SeVolumeDownButton"), On("SeVolumeUpButton")));

		Run("click ReturnFromConfigButton", "wait 1");
		Restart();
		Enter();
		Run("click migiue", "wait 1");
		// After a restart the stored low ends disable the down buttons as soon as the panel opens.
		Assert.False(On("SpeedDownButton") || On("CalibDownButton") || On("SeVolumeDownButton"));
		Assert.True(On("SpeedUpButton") && On("CalibUpButton") && On("SeVolumeUpButton"));
	}

	[Fact]
	public void BackGoesToTheFolderListAndTheFolderOpensOnItsFirstSong()
	{
		Enter();
		// The page is moved to song 1 first, so the check at the end shows that the folder reopens
		// on song 0.
		Run("click RightButton", "wait 2", "click hidariue", "wait 2");
		Assert.Equal("SelectFolder", EngineHost.SceneName);
		Assert.Equal("Piano", T("FolderName"));
		Run("click SquareButton", "wait 2");
		Assert.Equal("Fall into the sky", T("Kyokumei"));
	}

	[Fact]
	public void TheJacketOpensTheUnlockDialogOrStartsThePlaySetUpWithSongDifficultyAndSettings()
	{
		Enter();
		// The locked siren opens the unlock dialog and stays in this scene.
		Run("click LeftButton", "wait 2", "click JacketButton", "wait 1");
		Assert.Equal("SelectMusic", EngineHost.SceneName);
		Assert.True(Obj("UnLockPanel").activeSelf);
		// NoButton closes the dialog, and RightButton wraps from siren back to index 0.
		Run("click NoButton", "click RightButton", "wait 2", "click Normal", "wait 1",
			"click migiue", "wait 1", "click SpeedUpButton", "click AutoToggle", "click HardToggle",
			"click ReturnFromConfigButton", "wait 1", "click JacketButton", "wait 1");
		Assert.Equal("Untitled", EngineHost.SceneName);
		Assert.Same(Song(0), MusicDataManager.Instance.selected);
		Assert.Equal(("Fall into the sky", "1", "4"), (GameInitializer.pureMusicname, GameInitializer.level, GameInitializer.musicLevelValue));
		// A speed of 6 is handed on as 2.25.
		Assert.Equal((2.25f, true, true), (GameInitializer.highSpeed, GameInitializer.isHardMode, DebugManager.configAuto));
	}
}
