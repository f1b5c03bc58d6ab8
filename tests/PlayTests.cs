using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The play scene on the EASY chart of "Fall into the sky", whose notes reach their
/// bars at game time (chart ms + 4130 - 150) / 1000: e.g. the single on lane 1 at 5.351 s.
/// </summary>
public class PlayTests : GameTest
{
	// The first folder's first song chosen, the settings changed, the difficulty toggled, the jacket
	// tapped; then the play scene loaded at once, so that game time counts from this moment.
	void StartPlay(string difficulty = null, params string[] settings)
	{
		Run("wait 1", "click SquareButton", "wait 2");
		if (settings.Length > 0)
			Run(new[] { "click migiue", "wait 1" }.Concat(settings).Concat(new[] { "click ReturnFromConfigButton", "wait 1" }).ToArray());
		if (difficulty != null) Run("click " + difficulty, "wait 1");
		Run("click JacketButton", "scene Untitled");
		Assert.Equal("Untitled", EngineHost.SceneName);
	}

	// Frames run so that the next command's frame has game time t.
	void At(float t)
	{
		int n = (int)Math.Round((t - GameTimeGet.gameTime) * 60) - 1;
		if (n > 0) Run("wait " + (n / 60f).ToString(CultureInfo.InvariantCulture));
	}

	static (int, int, int, int) Counts =>
		(ResultManager.amazingCount, ResultManager.rightCount, ResultManager.safeCount, ResultManager.missCount);

	static Vector3 Position(string root, string child) =>
		EngineHost.Objects.Single(g => g.name == root).transform.Find(child).position;

	[Theory]
	[InlineData(0, 5.351f)]
	[InlineData(-2, 5.361f)]
	[InlineData(2, 5.341f)]
	public void ChartNotesReachTheirBarsAtTheirTimePlusTheDelayAndCalibration(int calib, float first)
	{
		StartPlay(null, Enumerable.Repeat(calib < 0 ? "click CalibDownButton" : "click CalibUpButton", Math.Abs(calib)).ToArray());
		At(first - 0.7f);
		Assert.DoesNotContain(EngineHost.Objects, g => g.name == "NoteSingle(Clone)");
		At(first);
		Run("wait 0.0166");
		// "1371,single,1": lane 1 is the left bar TouchBarBaseL2 (x -7, y 0); the beat line is at both bars.
		Vector3 p = Position("NoteSingle(Clone)", "NoteObj");
		Assert.InRange(p.x, -7.05f, -6.8f);
		Assert.Equal(0f, p.y);
		Assert.InRange(Position("Line(Clone)", "LineL").x, -7.05f, -6.8f);
		Assert.InRange(Position("Line(Clone)", "LineR").x, 6.8f, 7.05f);
		// "2057,single,5": the right bar TouchBarBaseR2.
		At(first + 0.686f);
		Run("wait 0.0166");
		p = Position("NoteSingle(Clone)", "NoteObj");
		Assert.InRange(p.x, 6.8f, 7.05f);
		Assert.Equal(0f, p.y);
		// "4114,long,2,4971" on TouchBarBaseL3 (y -2): its start at the bar on time, and, held, its end.
		At(first + 2.743f);
		Run("wait 0.0166");
		Assert.InRange(Position("NoteLong(Clone)", "NoteLongStart").x, -7.05f, -6.8f);
		Run("touch TouchBarBaseL3");
		At(first + 3.6f);
		Run("wait 0.0166");
		p = Position("NoteLong(Clone)", "NoteLongEnd(Clone)");
		Assert.InRange(p.x, -7.05f, -6.6f);
		Assert.Equal(-2f, p.y);
		// The first note, left alone, was judged against its time.
		string miss = Log.ToString().Split('\n').First(l => l.StartsWith("Miss,"));
		Assert.Equal(first, float.Parse(miss.Split(',')[2], CultureInfo.InvariantCulture), 3);
	}

	[Fact]
	public void TapsAreJudgedByHowFarFromTheNoteTheyLand()
	{
		StartPlay();
		// Too early, or on another lane: nothing is judged.
		At(5.351f - 0.25f);
		Run("key F");
		At(5.341f);
		Run("touch TouchBarBaseL1", "release");
		Assert.Equal((0, 0, 0, 0), Counts);
		// A touch on the note's lane 0.02 s late: Amazing; a key 0.07 s late: Right; 0.12 s: Safe.
		At(5.371f);
		Run("touch TouchBarBaseL2", "release");
		Assert.Equal((1, 0, 0, 0), Counts);
		At(6.037f + 0.07f);
		Run("key J");
		Assert.Equal((1, 1, 0, 0), Counts);
		At(6.723f + 0.12f);
		Run("touch TouchBarBaseL1", "release");
		Assert.Equal((1, 1, 1, 0), Counts);
		Assert.Equal(3, ResultManager.combo);
		Assert.Equal(1000000 / 68.0 * (1 + 0.8 + 0.5), ResultManager.score, 1);
		// 0.18 s early (between the Miss and Safe windows): both notes of the double are Misses.
		At(9.466f - 0.18f);
		int missed = ResultManager.missCount, players = ResultManager.player1MissCount + ResultManager.player2MissCount;
		Run("key F");
		Assert.Equal(missed + 2, ResultManager.missCount);
		Assert.Equal(0, ResultManager.combo);
		// Each player's own miss too, their combos broken (the left lane's is player 2's, the right's player 1's).
		Assert.Equal(players + 2, ResultManager.player1MissCount + ResultManager.player2MissCount);
		Assert.Equal((0, 0), (ResultManager.player1Combo, ResultManager.player2Combo));
		// On time: both notes of the double at once.
		At(12.894f);
		Run("key F");
		Assert.Equal(3, ResultManager.amazingCount);
		Assert.Equal(2, ResultManager.combo);
	}

	[Fact]
	public void ALaterNoteOfALaneWaitsForTheEarlierOne()
	{
		StartPlay();
		At(1f);
		// Two notes on lane 1 spawned as NoteMaker spawns a chart row, due 1.0 s and 1.08 s from now.
		MethodInfo create = typeof(NoteMaker).GetMethod("createNote", BindingFlags.NonPublic | BindingFlags.Instance);
		NoteMaker maker = Find<NoteMaker>("NoteMaker");
		float now = GameTimeGet.gameTime;
		create.Invoke(maker, new object[] { new[] { "0", "single", "1", "" }, 1f });
		create.Invoke(maker, new object[] { new[] { "0", "single", "1", "" }, 1.08f });
		// A tap on the second one's time judges only the first (0.08 s late: Right).
		At(now + 1.08f);
		Run("key F");
		Assert.Equal((0, 1, 0, 0), Counts);
		Run("wait 0.0166", "key F");
		Assert.Equal((1, 1, 0, 0), Counts);
	}

	[Fact]
	public void ALongNoteIsPressedHeldAndReleasedAndLettingGoBreaksTheCombo()
	{
		StartPlay();
		// "4114,long,2,4971" and "4543,middle,2": pressed on time, the middle taken while held, released on time.
		At(8.094f);
		Run("touch TouchBarBaseL3");
		Assert.Equal(1, ResultManager.amazingCount);
		Assert.Equal(1, ResultManager.combo);
		At(8.6f);
		Assert.Equal(2, ResultManager.combo);
		// A key takes "4800,single,4" while the finger holds the long note.
		At(8.78f);
		Run("key J");
		At(8.951f);
		Run("release", "wait 0.05");
		Assert.Equal(4, ResultManager.combo);
		Assert.Equal(3, ResultManager.amazingCount);
		Assert.Contains("AmazingEnd", Log.ToString());
		// "7543,long,5,8057": let go before the end breaks the combo (no Miss); a re-press still
		// gets the release judged.
		At(11.523f);
		Run("touch TouchBarBaseR2");
		Assert.Equal(4, ResultManager.amazingCount);
		At(11.75f);
		int missed = ResultManager.missCount;
		Run("release", "wait 0.05");
		Assert.Equal(0, ResultManager.combo);
		Assert.Equal(missed, ResultManager.missCount);
		Run("touch TouchBarBaseR2");
		At(12.037f);
		Run("release", "wait 0.05");
		Assert.Equal(5, ResultManager.amazingCount);
		Assert.Equal(1, ResultManager.combo);
		Assert.DoesNotContain(EngineHost.Objects, g => g.name == "NoteLong(Clone)");
	}

	[Fact]
	public void ASlideIsTakenOnItsLane()
	{
		StartPlay();
		// "6171,slide,3" touched on time: Amazing; "6514,slide,7" left alone: Miss.
		At(10.151f);
		int missed = ResultManager.missCount;
		Run("touch TouchBarBaseL4", "release");
		Assert.Equal(1, ResultManager.amazingCount);
		Assert.Equal(1, StatusUIManager.slideCount);
		Assert.Equal(1, ResultManager.combo);
		At(10.494f + 0.2f);
		Assert.Equal(missed + 1, ResultManager.missCount);
		Assert.Equal(0, ResultManager.combo);
	}

	[Fact]
	public void ASwipeIsTheBarTouchedThenLetGoOverTheSwipeArea()
	{
		StartPlay();
		// "3429,swipe,6": the finger on TouchBarBaseR3 on time, moved out to SwipeBaseR3, let go.
		At(7.409f);
		Run("touch TouchBarBaseR3", "touch SwipeBaseR3", "release");
		Assert.Equal(1, ResultManager.amazingCount);
		Assert.Equal(1, StatusUIManager.swipeCount);
		Assert.Equal(1, ResultManager.combo);
		// "6857,swipe,1": let go on the bar itself is a Miss.
		At(10.837f);
		int missed = ResultManager.missCount, player2 = ResultManager.player2MissCount;
		Run("touch TouchBarBaseL2", "release", "wait 0.05");
		Assert.Equal(missed + 1, ResultManager.missCount);
		Assert.Equal(player2 + 1, ResultManager.player2MissCount);
		Assert.Equal(1, ResultManager.amazingCount);
	}

	[Fact]
	public void AutoPlayJudgesEveryKindOfNoteAmazingByItself()
	{
		StartPlay("Hard", "click AutoToggle");
		Run("wait 20");
		Assert.Equal(0, ResultManager.missCount + ResultManager.rightCount + ResultManager.safeCount);
		Assert.Equal(StatusUIManager.judgeCount, ResultManager.amazingCount);
		Assert.Equal(ResultManager.amazingCount, ResultManager.combo);
		Assert.True(StatusUIManager.longCount > 0 && StatusUIManager.slideCount > 0 && StatusUIManager.swipeCount > 0
			&& StatusUIManager.doubleCount > 0 && StatusUIManager.singleCount > 0);
	}

	[Fact]
	public void ASongWithNoChartOfItsOwnPlaysThePlaceholderChartToTheResult()
	{
		string screen = Run("wait 1", "click SquareButton", "wait 2", "click RightButton", "wait 2", "click migiue", "wait 1",
			"click AutoToggle", "click ReturnFromConfigButton", "wait 1", "click JacketButton", "wait 20", "show");
		Assert.Equal("Result", EngineHost.SceneName);
		foreach (string s in new[] { "MusicName: Gelid Doll", "MusicLevel: EASY  Lv.2", "Amazing: 10", "Miss: 0" })
			Assert.Contains(s, screen);
	}

	[Fact]
	public void ANoteLeftAloneIsAMissAndTheChartsEndLoadsTheResult()
	{
		StartPlay();
		At(5.351f);
		Run("key F");
		Assert.Equal(1, ResultManager.combo);
		At(6.25f);
		Assert.Equal((1, 0, 0, 1), Counts);
		Assert.Equal(0, ResultManager.combo);
		// The last note is a long one ending at 29657 ms (33.637 s); two seconds after it the result comes.
		At(35.5f);
		Assert.Equal("Untitled", EngineHost.SceneName);
		string screen = Run("wait 0.5", "show");
		Assert.Equal("Result", EngineHost.SceneName);
		Assert.Contains("Miss: 67", screen);
		Assert.Contains("MaxCombo: 1", screen);
	}
}
