/*
 * Drives the play scene through the GameTest command runner and checks the HUD, the gauge in
 * normal and hard mode, pausing, pair play and the debug menu. Play reaches the scene through the
 * menus with settings clicked on the config screen, while DebugPlay loads it directly and sets
 * GameInitializer's debug fields instead. Until steps one engine frame at a time, so a test can
 * stop on the exact frame a counter changes. Most checks then run one more frame, because the HUD
 * shows values from the frame before.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play scene's HUD, hard-mode failure, pause menu, pair play and debug menu
/// on the EASY chart of "Fall into the sky" (68 notes; its first note, on a left bar, is judged
/// about 5.5 s into the play, its second, on a right bar, 0.7 s later).
/// </summary>
public class HudTests : GameTest
{
	// The first song from the folder list, these settings switched, the jacket tapped: in the play scene.
	void Play(params string[] settings)
	{
		// Each setting is clicked once between opening the config (migiue) and returning from it,
		// so a toggle is flipped from its default before the jacket starts the play.
		Run(new[] { "wait 1", "click SquareButton", "wait 2", "click migiue", "wait 1" }
			.Concat(settings.Select(s => "click " + s))
			.Concat(new[] { "click ReturnFromConfigButton", "wait 1", "click JacketButton" }).ToArray());
		// The play scene loads after a transition, so frames are stepped until its name appears.
		Until(() => EngineHost.SceneName == "Untitled");
	}

	// The debug path: the play scene loaded on its own, GameInitializer's debug fields set before its Start.
	void DebugPlay(params string[] lines)
	{
		Run(new[] { "scene Untitled", "set GameInitializer skipSenkyoku true", "set GameInitializer debugMusicName Fall into the sky",
			"set GameInitializer debugMusicLevel 0", "set GameInitializer debugHighSpeed 2" }.Concat(lines).ToArray());
	}

	/// <summary>
	/// Checks done before each frame, so no frame runs if it already holds; after 60 * 60 frames
	/// without it the test fails with "never came".
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < 60 * 60, "never came");
			EngineHost.Frame();
		}
	}

	/// <summary>
	/// Reads the static percentage that StatusUIManager keeps, and GaugeSprite reads the name of
	/// the sprite on the GageMeter image.
	/// </summary>
	static int Gauge => StatusUIManager.nowGagePercent;
	static string GaugeSprite => Find<UnityEngine.UI.Image>("GageMeter").sprite.name;

	[Fact]
	public void HudShowsScoreComboJudgeSongAndFullComboAndPlaysHitSoundsAtTheSetVolume()
	{
		// AutoToggle lets the game hit the notes; one SeVolumeDownButton click is checked below as
		// a source volume of 0.8.
		Play("AutoToggle", "SeVolumeDownButton");
		Until(() => ResultManager.combo == 1);
		// The extra frame lets the HUD catch up with the combo counted on the frame before.
		EngineHost.Frame();
		// One note of 68: 1000000 / 68 = 14705.88, shown cut to seven digits.
		string screen = Run("show");
		foreach (string s in new[] { "Score: 0014705", "Combo: 1", "Judge <perfectImage>", "MusicName: Fall into the sky", "MusicLevel: Easy  Lv.1" })
			Assert.Contains(s, screen);
		Assert.Contains("play CueSheet_0/Clap1_short", Log.ToString());
		Assert.Equal(0.8f, Find<CriAtomSource>("StatusUIManager").volume);
		Until(() => ResultManager.combo == 2);
		EngineHost.Frame();
		// Two notes of 68: 2 * 14705.88 = 29411.76, shown as 0029411.
		Assert.Contains("Score: 0029411", Run("show"));
		// FULL COMBO stays hidden until the last note.
		Assert.DoesNotContain("FULL COMBO", Run("show"));
		// A combo of 68 is every note, so the score reaches exactly 1000000.
		Until(() => ResultManager.maxNowCombo == 68);
		EngineHost.Frame();
		screen = Run("show");
		Assert.Contains("FullComboAnime(Clone): FULL COMBO", screen);
		Assert.Contains("Score: 1000000", screen);
	}

	[Fact]
	public void NormalGaugeRisesWithHitsTurnsClearAt70AndAMissCostsOnePercent()
	{
		Play("AutoToggle");
		Until(() => ResultManager.amazingCount == 1);
		// On the frame the first hit is counted, the gauge still shows 0.
		Assert.Equal(0, Gauge);
		// Each frame the gauge shows last frame's percentage: the clear sprite from 70 on.
		while (Gauge < 75)
		{
			int before = Gauge;
			EngineHost.Frame();
			// At most one percent per frame, so the loop passes through 70 and the sprite switch
			// is seen.
			Assert.InRange(Gauge, before, before + 1);
			Assert.Equal(before >= 70 ? "scoreGage3" : "scoreGage2", GaugeSprite);
		}
		Run("click AutoOffButton");
		int atMiss = 0;
		// atMiss is taken on each check, so it holds the gauge from the frame the miss was
		// counted.
		Until(() => { atMiss = Gauge; return ResultManager.missCount == 1; });
		EngineHost.Frame();
		Assert.Equal(atMiss - 1, Gauge);
	}

	[Fact]
	public void HardGaugeStartsFullLosesSevenAMissAndAtZeroFailsStopsTheMusicAndGoesToTheResult()
	{
		Play("HardToggle");
		EngineHost.Frame();
		Assert.Equal(100, Gauge);
		Assert.Equal("scoreGageHard", GaugeSprite);
		Until(() => ResultManager.missCount == 1);
		EngineHost.Frame();
		// 100 - 7 = 93; the music keeps playing while the gauge is above 0.
		Assert.Equal(93, Gauge);
		Assert.Equal(CriAtomSource.Status.Playing, NoteMaker.atomSourceBGM.status);
		Until(() => Gauge == 0);
		// On the frame the gauge reaches 0 nothing is shown yet; the next frame shows FAILURE and
		// stops the BGM.
		Assert.DoesNotContain("FAILURE", Run("show"));
		EngineHost.Frame();
		Assert.Contains("FailureAnime(Clone): FAILURE", Run("show"));
		Assert.Equal(CriAtomSource.Status.Stop, NoteMaker.atomSourceBGM.status);
		// The scene is still the play after 3.45 s and the result by 3.55 s.
		Run("wait 3.45");
		Assert.Equal("Untitled", EngineHost.SceneName);
		Run("wait 0.1");
		Assert.Equal("Result", EngineHost.SceneName);
		Assert.Contains("Clear <failureResImage>", Run("wait 10", "show"));
	}

	[Fact]
	public void PauseStopsTimeAndChartResumeGoesOnRestartAndBackAndTheBackgroundPauses()
	{
		Play("AutoToggle");
		Until(() => ResultManager.combo == 1);
		// Two clicks still leave a single pause menu.
		Run("wait 0.1", "click PauseButton", "click PauseButton");
		Assert.Single(EngineHost.Objects, g => g.name == "PauseMenu(Clone)");
		float time = GameTimeGet.gameTime;
		long bgm = NoteMaker.atomSourceBGM.time;
		Vector3 note = EngineHost.Objects.Last(g => g.name == "NoteObj").transform.position;
		string screen = Run("wait 2", "show");
		Assert.Contains("[PausePanel]", screen);
		Assert.Contains("ResumeText: Resume", screen);
		// After 2 s paused, game time, BGM time, the last note's position and the combo are all
		// unchanged.
		Assert.Equal(time, GameTimeGet.gameTime);
		Assert.Equal(bgm, NoteMaker.atomSourceBGM.time);
		Assert.Equal(note, EngineHost.Objects.Last(g => g.name == "NoteObj").transform.position);
		Assert.Equal(1, ResultManager.combo);

		screen = Run("click ResumeButton", "wait 1.5", "show");
		Assert.DoesNotContain("PausePanel", screen);
		// After resuming, game time and BGM time move on together, by 1.1 to 1.3 s over the 1.5 s
		// waited.
		Assert.InRange(GameTimeGet.gameTime, time + 1.1f, time + 1.3f);
		Assert.InRange(NoteMaker.atomSourceBGM.time, bgm + 1100, bgm + 1300);
		Assert.Equal(2, ResultManager.combo);

		// Sending the app to the background pauses the play like the button, with time scale 0.
		EngineHost.ApplicationPause(true);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("[PausePanel]", Run("wait 1", "show"));
		Run("click RestartButton", "wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(77, ReadCSV.csvDatas.Count);	// the chart's rows once, not again on top of the first start's
		// The restart starts game time again from 0 with time scale back at 1.
		Assert.InRange(GameTimeGet.gameTime, 0.4f, 0.6f);
		Assert.Contains("Score: 0000000", Run("show"));
		Run("click PauseButton", "click BackButton", "wait 1");
		Assert.Equal("SelectMusic", EngineHost.SceneName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PairPlayScoresLeftLanesForPlayer2AndRightLanesForPlayer1()
	{
		DebugPlay("set GameInitializer debugPairPlay true", "click AutoOnButton");
		Until(() => ResultManager.combo == 1);
		EngineHost.Frame();
		string screen = Run("show");
		// The first note is on a left bar, so it counts for player 2, 1000 for an Amazing.
		foreach (string s in new[] { "P2Score: 0001000", "P2Combo: 1", "P2Judge: Amazing", "P1Score: 0000000" })
			Assert.Contains(s, screen);
		Assert.DoesNotContain("P1Combo", screen);
		Assert.DoesNotContain("P1Judge", screen);
		// The single-player score line, indented by two spaces, is absent in pair play.
		Assert.DoesNotContain("\n  Score:", screen);
		Until(() => ResultManager.combo == 2);
		EngineHost.Frame();
		screen = Run("show");
		foreach (string s in new[] { "P1Score: 0001000", "P1Combo: 1", "P1Judge: Amazing", "P2Combo: 1" })
			Assert.Contains(s, screen);
		// A miss breaks its player's combo and shows as that player's judge.
		Run("click AutoOffButton");
		Until(() => ResultManager.missCount == 1);
		EngineHost.Frame();
		Assert.Equal(1, ResultManager.player1MissCount + ResultManager.player2MissCount);
		// Which player's note is missed first is not fixed, so the check follows whichever counter
		// rose.
		Assert.Contains(ResultManager.player1MissCount == 1 ? "P1Judge: Miss" : "P2Judge: Miss", Run("show"));
		Assert.Equal(0, ResultManager.player1MissCount == 1 ? ResultManager.player1Combo : ResultManager.player2Combo);
	}

	[Fact]
	public void DebugMenuShowsTimesSwitchesAutoRestartsAndGoesBack()
	{
		DebugPlay("set GameInitializer debugHardMode true", "wait 1");
		// The time display is off until DebugManager.timeDisplay is set.
		Assert.DoesNotContain("GameTime(Debug)", Run("show"));
		Assert.Equal(100, Gauge);
		Run("set DebugManager timeDisplay true", "click AutoOnButton");
		Until(() => ResultManager.combo == 1);
		string screen = Run("show");
		// The first hit comes about 5.5 s in, so the shown game time starts with "5.".
		Assert.Contains("GameTime(Debug): GameTime = 5.", screen);
		Assert.Contains("BGMTime(Debug): BGMTime = ", screen);
		Run("click AutoOffButton");
		Until(() => ResultManager.missCount == 1);
		EngineHost.Frame();
		Assert.Equal(93, Gauge);
		Assert.Equal(1, ResultManager.amazingCount);

		// Back to the first scene on the same save folder, then into the play through the menus
		// with no settings.
		Restart();
		Play();
		Run("wait 1", "click DebugRestartButton", "wait 0.5");
		Assert.Equal("Untitled", EngineHost.SceneName);
		Assert.InRange(GameTimeGet.gameTime, 0.4f, 0.6f);
		Run("click DebugBackButton", "wait 0.5");
		Assert.Equal("SelectMusic", EngineHost.SceneName);
	}
}
