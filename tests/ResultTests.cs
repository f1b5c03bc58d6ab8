using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The result screen, records and points, the score posted online, the result buttons,
/// the ranking screen and the score sync. The online store lives as long as the test run, so
/// ranking tests use songs and players of their own.
/// </summary>
public class ResultTests : GameTest
{
	static string Unique(string s) { return s + Guid.NewGuid().ToString("N").Substring(0, 8); }

	// From the start into the play scene of the first song at difficulty dif (0 Easy, 1 Normal, 2 Hard),
	// hard mode set in the settings; GameInitializer's Start has then zeroed the play's statics.
	// song: the selected song taken as one of that name (its own ranking and records).
	void Play(int dif = 0, bool hard = false, string song = null)
	{
		Run("wait 1", "click SquareButton", "wait 2", "click migiue", "wait 1", "set HardToggle isOn " + hard,
			"click ReturnFromConfigButton", "wait 1", "click " + new[] { "Easy", "Normal", "Hard" }[dif], "wait 0.5",
			"click JacketButton", "wait 1");
		Assert.Equal("Untitled", EngineHost.SceneName);
		if (song == null) return;
		MusicDataManager.Instance.selected = new MusicData(true, 0, song, "", 100, 100, 0, 0, "", "", "", "", "1", "4", "7");
		GameInitializer.pureMusicname = song;
	}

	// The play's end as the play leaves it, then "Result" loaded and run; the screen.
	string Result(double score, int gauge, bool fullCombo = false, float wait = 5)
	{
		ResultManager.score = score;
		StatusUIManager.nowGagePercent = gauge;
		ResultManager.isFullCombo = fullCombo;
		return Run("scene Result", "wait " + wait, "show");
	}

	// Plays the first song's Easy chart by hand: F on each tap, double, slide and middle as it reaches
	// its bar (the song's note delay 4130 ms - 150 ms); long notes and swipes are let go (Miss).
	string PlayByHand()
	{
		Run("wait 1", "click SquareButton", "wait 2", "click JacketButton");
		while (EngineHost.SceneName != "Untitled") EngineHost.Frame();
		EngineHost.Frame();
		string[] taps = { "single", "double", "slide", "middle" };
		foreach (float t in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources/Charts/Fallintothesky-0.csv"))
			.Select(l => l.Split(',')).Where(r => taps.Contains(r[1])).Select(r => int.Parse(r[0]) / 1000f + 3.98f).Distinct())
		{
			while (GameTimeGet.gameTime + 1.5f / 60f < t) EngineHost.Frame();
			Run("key F");
		}
		while (EngineHost.SceneName != "Result") EngineHost.Frame();
		return Run("wait 5", "show");
	}

	// Registers a player name on the ranking screen; the screen.
	string Register(string name)
	{
		return Run("scene Ranking", "wait 0.2", "type NameInput " + name, "click SubmitButton", "show");
	}

	// The ranking screen's rows, "rank name score", in screen order.
	static string[] Rows()
	{
		return EngineHost.Objects.Where(g => g.name == "RankValue").Select(g => g.transform.parent)
			.Select(p => string.Join(" ", new[] { "RankValue", "RankName", "RankScore" }.Select(n => p.FindChild(n).GetComponent<Text>().text)))
			.ToArray();
	}

	// The selected song and level's top ten, by the ranking screen's button.
	string[] Ranking()
	{
		Run("scene Ranking", "wait 0.2", "click RankingButton", "wait 0.1");
		return Rows();
	}

	static void Has(string screen, params string[] lines)
	{
		foreach (string l in lines) Assert.True((screen + "\n").Contains("\n  " + l + "\n"), l + " not in:\n" + screen);
	}

	[Fact]
	public void TheResultScreenShowsThePlayWhileItsGaugeRises()
	{
		Play(dif: 1);
		ResultManager.maxNowCombo = 120;
		ResultManager.amazingCount = 100;
		ResultManager.rightCount = 20;
		ResultManager.safeCount = 0;
		ResultManager.missCount = 0;
		string early = Result(970000.7, 80, fullCombo: true, wait: 1.5f);
		Assert.Contains("\n  Percent: ", early);
		Assert.DoesNotContain("Rank:", early);
		string screen = Run("wait 3.5", "show");
		Has(screen, "MusicName: Fall into the sky", "MusicLevel: NORMAL  Lv.4", "Score: 970000", "HighScore: + 970000",
			"Rank: SS", "MaxCombo: 120", "Amazing: 100", "Right: 20", "Safe: 0", "Miss: 0", "GageMeter <gageImage>",
			"Clear <fullComboResImage>", "FullCombo <FullCombo>");
		Assert.DoesNotContain("Percent:", screen);
		Assert.Contains("play CueSheet_2/ResultBGM volume 1 loop", Log.ToString());
		Assert.Equal(Quaternion.Euler(0, 0, 1.8f * 80 + 180).z, Find<Image>("GageMeter").GetComponent<RectTransform>().rotation.z, 3);
	}

	[Fact]
	public void RanksFollowTheScoreBoundariesAnd999999IsShownAsAMillion()
	{
		foreach (var (score, shown, rank) in new[] { (999999.0, "1000000", "SSS"), (999998.9, "999998", "SSS"),
			(990000, "990000", "SSS"), (989999.9, "989999", "SS"), (970000, "970000", "SS"), (969999, "969999", "S"),
			(950000, "950000", "S"), (949999, "949999", "A"), (900000, "900000", "A"), (899999, "899999", "B"),
			(800000, "800000", "B"), (799999, "799999", "C"), (700000, "700000", "C"), (699999, "699999", "D") })
		{
			Restart();
			Play();
			Has(Result(score, 80, wait: 3), "Score: " + shown, "Rank: " + rank);
		}
	}

	[Fact]
	public void PointsAndTheBadgeFollowModeGaugeLevelFullComboAndScore()
	{
		int total = 500;
		foreach (var (hard, gauge, dif, fc, score, points, badge) in new[] {
			(false, 69, 0, false, 899999.0, 10, "failure"),    // play only
			(false, 70, 0, false, 900000, 30, "clear"),        // play, clear, Easy 5, score 5
			(false, 80, 1, true, 950000, 55, "fullCombo"),     // play, clear, Normal 10, full combo 15, score 10
			(false, 100, 2, false, 970000, 50, "clear"),       // play, clear, Hard 15, score 15
			(false, 100, 2, true, 999999, 75, "perfect"),      // play, clear, Hard 15, full combo 15, score 25
			(true, 0, 2, false, 990000, 25, "failure"),        // a failed hard play: the score bonus only
			(true, 1, 0, false, 800000, 30, "clear"),          // hard clear 25, Easy 5
			(true, 100, 1, true, 1000000, 75, "perfect") })    // hard clear 25, Normal 10, full combo 15, score 25
		{
			Restart();
			Play(dif, hard);
			string screen = Result(score, gauge, fc);
			total += points;
			Has(screen, "KeyDiff: +" + points, "KeyValue: " + total, "Clear <" + badge + "ResImage>");
		}
		Restart();
		Play(hard: true);
		string none = Result(500000, 0);
		Has(none, "KeyValue: " + total, "Clear <failureResImage>");
		Assert.DoesNotContain("KeyDiff", none);
	}

	[Fact]
	public void AHandPlaySavesItsRecordsAndPointsAndALaterPlayKeepsTheBest()
	{
		string screen = PlayByHand();
		string score = screen.Split('\n').Single(l => l.StartsWith("  Score: ")).Substring(9);
		Assert.True(int.Parse(score) > 500000, screen);
		Has(screen, "HighScore: + " + score, "Clear <clearResImage>", "KeyDiff: +25", "KeyValue: 525");
		Restart();
		string select = Run("wait 1", "click SquareButton", "wait 2", "show");
		Has(select, "HighScore: HI:" + score.PadLeft(7, '0'), "Background <ClearMark0>");
		Assert.DoesNotContain("FullComboClear", select);

		// Lower, but a hard-mode clear with a full combo: the best is kept, the flags are added.
		Restart();
		Play(hard: true);
		Has(Result(300000, 40, fullCombo: true), "HighScore: - " + (int.Parse(score) - 300000), "KeyDiff: +45", "KeyValue: 570");
		Restart();
		Has(Run("wait 1", "click SquareButton", "wait 2", "show"), "HighScore: HI:" + score.PadLeft(7, '0'),
			"Background <HardClearMark0>", "Kazari <FullComboHardClear>");
		Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("Fall into the sky_0_PlayCount"));
	}

	[Fact]
	public void ResultsPostUnderTheRegisteredNameAndTheRankingShowsThemInOrder()
	{
		string song = Unique("Song"), a = Unique("A"), b = Unique("B"), c = Unique("C");
		// Each beats the local best (per song, not per player), so each posts its own score.
		foreach (var (name, score) in new[] { (a, 900000.0), (c, 950000), (b, 990000) })
		{
			Restart();
			Has(Register(name), "Caution: 登録しました");
			Restart();
			Play(dif: 2, song: song);
			Result(score, 80);
		}
		Assert.Equal(new[] { "1 " + b + " 990000", "2 " + c + " 950000", "3 " + a + " 900000" }, Ranking());
		Restart();
		Play(dif: 0, song: song);
		Assert.Empty(Ranking());
	}

	[Fact]
	public void APostedScoreIsOnlyRaised()
	{
		string song = Unique("Song"), name = Unique("P");
		Has(Register(name), "Caution: 登録しました");
		Run("call CloudManager saveScoreRanking " + song + " 0 " + name + " 950000");
		Restart();
		Play(song: song);
		Has(Result(900000, 80), "HighScore: + 900000");
		Assert.Equal(new[] { "1 " + name + " 950000" }, Ranking());
		Restart();
		Play(song: song);
		Result(980000, 80);
		Assert.Equal(new[] { "1 " + name + " 980000" }, Ranking());
		// A tie with the best (its fraction dropped as saved) shows no difference.
		Restart();
		Play(song: song);
		Assert.DoesNotContain("HighScore:", Result(980000.5, 80));
	}

	[Fact]
	public void TheResultButtonsComeBackAfterTheGaugeAndShareRetryAndGoBack()
	{
		Play();
		Has(Result(812345, 75, wait: 3f), "Rank: B");
		Assert.StartsWith("refused", Run("click TwitterShare"));
		Run("wait 1");
		Assert.True(Find<Button>("Back").enabled && Find<Button>("Retry").enabled && Find<Button>("TwitterShare").enabled);

		TextWriter console = Console.Out;
		var shared = new StringWriter();
		Console.SetOut(shared);
		try { Run("click TwitterShare", "wait 0.5"); Assert.StartsWith("refused", Run("click Back")); Run("wait 1"); }
		finally { Console.SetOut(console); }
		Assert.Contains("Share: text=Fall into the sky[Easy]\r\nゲージ75%でClear！\r\nスコア 812345\r\n#RHYTH_METRIA url= image="
			+ Path.Combine(Data, "image.png") + " (exists)", shared.ToString());

		Run("click Retry", "wait 1.5");
		Assert.Equal("Untitled", EngineHost.SceneName);
		Result(500000, 50);
		Run("wait 1", "click Back", "wait 1.5");
		Assert.Equal("SelectMusic", EngineHost.SceneName);
	}

	[Fact]
	public void TheRankingScreenChecksNamesShowsTheTopTenRenamesAndGoesBack()
	{
		string song = Unique("Song"), name = Unique("P"), taken = Unique("T");
		Has(Register(""), "Caution: 名前を入力して下さい");
		Has(Register(name), "Caution: 登録しました");
		for (int i = 1; i <= 12; i++) Run("call CloudManager saveScoreRanking " + song + " 1 " + (i == 5 ? taken : "P" + i) + " " + i * 1000);
		Has(Register(taken), "Caution: 登録できません");
		Restart("Ranking");
		Run("wait 0.1");
		Assert.Equal(name, Find<InputField>("NameInput").text);
		Run("call CloudManager renamePlayerName " + taken + " " + name, "call CloudManager getScoreRanking " + song + " Normal");
		Assert.Equal(Enumerable.Range(3, 10).Reverse().Select((s, i) => (i + 1) + " " + (s == 5 ? name : "P" + s) + " " + s * 1000), Rows());
		Run("click BackButton", "wait 0.5");
		Assert.Equal("SelectMusic", EngineHost.SceneName);
	}

	[Fact]
	public void ScoreSyncCreatesTheEntryOrReadsTheSavedScoreBack()
	{
		string song = Unique("Song"), name = Unique("P");
		new CloudScoreSync(song, "Hard", name, 700000).saveScoreRanking();
		var again = new CloudScoreSync(song, "Hard", name, 10);
		again.saveScoreRanking();
		Assert.Equal(700000, again.score);
		Run("scene Ranking", "wait 0.2", "call CloudManager getScoreRanking " + song + " Hard");
		Assert.Equal(new[] { "1 " + name + " 700000" }, Rows());
		// A higher score than the saved one is saved, not replaced by it.
		var higher = new CloudScoreSync(song, "Hard", name, 800000);
		higher.saveScoreRanking();
		Assert.Equal(800000, higher.score);
		Run("scene Ranking", "wait 0.2", "call CloudManager getScoreRanking " + song + " Hard");
		Assert.Equal(new[] { "1 " + name + " 800000" }, Rows());
	}
}
