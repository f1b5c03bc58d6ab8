/*
 * Checks the screens outside note judging: the timing screen and how its value delays the timing
 * note, the share buttons and fade panel, the sound test, the long-note effect's animation events,
 * and the small HUD widgets. Each test starts from GameTest's fresh game and drives it with text
 * commands. Sound plays are read from the captured log. Shares are read from a redirected console.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The timing screen, the other share buttons and the fade panel, the sound test,
// the long-note effect's animation events and the small HUD widgets.
public class OtherScreensTests : GameTest
{
	// From the first scene into the play of the first song with auto play on.
	static readonly string[] ToPlay = { "wait 1", "click SquareButton", "wait 2", "click migiue", "wait 1",
		"click AutoToggle", "click ReturnFromConfigButton", "wait 1", "click JacketButton" };

	/// <summary>
	/// Escaped so dots, slashes and brackets match literally; matches do not overlap.
	/// </summary>
	static int Count(string text, string what) { return Regex.Matches(text, Regex.Escape(what)).Count; }

	[Fact]
	public void TimingScreenShowsTheValueAndPlaysTheMusicAndOneTimingNote()
	{
		// Two pluses and one minus leave the value at 1, and by 1.2 s the fade panel is gone.
		string screen = Run("scene Timing", "wait 1.2", "click PlusButton", "click PlusButton", "click MinusButton", "wait 0.1", "show");
		Assert.Contains("TimingValue: 1", screen);
		Assert.DoesNotContain("[FadePanel]", screen);
		Assert.Contains("play CueSheet_1/DelayTimingBGM", Log.ToString());
		Run("wait 2");
		Assert.Single(EngineHost.Objects, g => g.name == "TimingNote(Clone)");
		Run("wait 3");
		// Exactly one clap, for the one timing note, once it is judged.
		Assert.Equal(1, Count(Log.ToString(), "play CueSheet_0/Clap1_short"));
		Assert.Contains(EngineHost.Objects, g => g.name == "TouchEffect(Clone)");
	}

	// The game time at which the timing note sounds, with the slider at value.
	float ClapTime(int value)
	{
		// A restart puts timingValue back to its first value; the cleared log makes only this
		// run's clap count.
		Restart();
		Log.GetStringBuilder().Clear();
		Run("scene Timing", "wait 0.02", "set ValueSlider value " + value);
		while (!Log.ToString().Contains("Clap1_short") && GameTimeGet.gameTime < 10f) EngineHost.Frame();
		return GameTimeGet.gameTime;
	}

	[Fact]
	public void TheTimingNoteSoundsLaterWhenTheValueIsRaised()
	{
		float at0 = ClapTime(0), at500 = ClapTime(500);
		Assert.InRange(at0, 5.8f, 5.9f);	// appears just after 3 s, judged 2.8 s later
		// A value of 500 delays the clap by about 0.5 s, one unit per millisecond.
		Assert.InRange(at500 - at0, 0.48f, 0.52f);
	}

	[Fact]
	public void PlusMinusAndSliderKeepTheValueInStep()
	{
		Run("scene Timing", "wait 0.1");
		Slider slider = Find<Slider>("ValueSlider");
		Run("click PlusButton", "click PlusButton", "click PlusButton");
		Assert.Equal((3f, 3f), (TimingManager.timingValue, slider.value));
		Run("click MinusButton");
		Assert.Equal((2f, 2f), (TimingManager.timingValue, slider.value));
		// Setting the slider moves the value too, so the plus starts from 40.
		Run("set ValueSlider value 40", "click PlusButton");
		Assert.Equal((41f, 41f), (TimingManager.timingValue, slider.value));
		// No end in the code: below zero it goes on.
		Run("set ValueSlider value 0", "click MinusButton", "wait 0.1");
		Assert.Equal((-1f, -1f), (TimingManager.timingValue, slider.value));
		Assert.Contains("TimingValue: -1", Run("show"));
	}

	[Fact]
	public void OtherShareButtonsShareAndTheFadePanelFadesAndShowsTheScore()
	{
		TextWriter stdout = Console.Out;
		var shared = new StringWriter();
		// Shares are written to the console, and it is restored in finally even when an assertion
		// fails.
		Console.SetOut(shared);
		try
		{
			// The session file runs the game from the start to the result screen.
			Run(File.ReadAllLines("../../../../example/session.txt"));
			Assert.Equal("Result", EngineHost.SceneName);
			Run("click SNSShareButton", "wait 0.1");
			Assert.False(Find<Image>("TwitterShare").enabled);	// hidden from the screenshot
			Run("wait 1");
			Assert.True(Find<Image>("TwitterShare").enabled);
			Run("click FadeShareButton", "wait 1.1");
			string image = Path.Combine(Data, "image.png");
			// Both shares point at the screenshot saved in the save folder, one with a hashtag in
			// its text, one with empty text.
			Assert.Contains("Share: text=#otogeBeta url= image=" + image + " (exists)", shared.ToString());
			Assert.Contains("Share: text= url= image=" + image + " (exists)", shared.ToString());
		}
		finally { Console.SetOut(stdout); }

		Assert.DoesNotContain("[FadeManagerPanel]", Run("show"));
		Assert.Contains("[FadeManagerPanel]", Run("click FadeInButton", "wait 1.1", "show"));
		// After fading in, the panel is fully opaque.
		Assert.Equal(1f, Find<Image>("FadeManagerPanel").color.a);
		// The value 12345.7 is shown with its fraction cut.
		Assert.Contains("Score: 12345", Run("call FadeManagerPanel addValue 12345.7", "show"));
		Assert.DoesNotContain("[FadeManagerPanel]", Run("click FadeOutButton", "wait 1.1", "show"));
	}

	[Fact]
	public void SoundTestButtonPlaysAnEffectAtTheSavedVolumeAlsoAfterComingBack()
	{
		// Before song select has been opened: the default volume 9.
		Run("wait 1", "click SoundTestButton", "wait 0.1");
		// The trailing newline keeps a longer volume such as 0.95 from matching.
		Assert.Equal(1, Count(Log.ToString(), "play CueSheet_0/Clap1 volume 0.9\n"));
		// Into song select and back to the folder list, the volume having been loaded on the way.
		Run("click SquareButton", "wait 2", "click hidariue", "wait 2");
		Assert.Equal("SelectFolder", EngineHost.SceneName);
		Run("click SoundTestButton", "wait 0.1");
		// Carriage returns are dropped so Windows line ends match; a count of 2 means the second
		// play also used 0.9.
		Assert.Equal(2, Count(Log.ToString().Replace("\r", ""), "play CueSheet_0/Clap1 volume 0.9\n"));
	}

	[Fact]
	public void LongEffectAnimationEventsMoveReturnAndRemoveTheParticles()
	{
		Run(ToPlay);
		GameObject effect = null;
		// Up to 900 frames for the first long-note effect to appear.
		for (int i = 0; i < 900 && effect == null; i++)
		{
			EngineHost.Frame();
			effect = EngineHost.Objects.FirstOrDefault(g => g.name == "LongEffect(Clone)");
		}
		Assert.NotNull(effect);
		Vector3 at = effect.transform.position;
		Transform p1 = effect.transform.Find("LongParticle1"), p2 = effect.transform.Find("LongParticle2");
		// The call prints nothing.
		Assert.Equal("", Run("call LongEffect(Clone) moveParticle"));
		Run("wait 0.1");
		// Within 0.1 s the first particle is 2 up and the second 2 down, each within 2 of the
		// effect sideways.
		Assert.Equal(at.y + 2f, p1.position.y, 3);
		Assert.Equal(at.y - 2f, p2.position.y, 3);
		Assert.InRange(p1.position.x - at.x, -2f, 2f);
		Assert.InRange(p2.position.x - at.x, -2f, 2f);
		Run("call LongEffect(Clone) backZero");
		// backZero puts both particles back on the effect's position at once, without a frame.
		Assert.Equal((at.x, at.y), (p1.position.x, p1.position.y));
		Assert.Equal((at.x, at.y), (p2.position.x, p2.position.y));
		Run("call LongEffect(Clone) deleteAnime", "wait 0.02");
		Assert.DoesNotContain(effect, EngineHost.Objects);
	}

	[Fact]
	public void HudWidgetsShowTheJudgeLabelScoreTextAndGaugeWidth()
	{
		Run(ToPlay);
		string screen = Run("wait 3", "show");
		Assert.Equal("Untitled", EngineHost.SceneName);
		// Three seconds in, before any hit, no judge label or gauge sprite shows and the score
		// label reads 0.
		Assert.DoesNotContain("JudgeLabel:", screen);
		Assert.Contains("ScoreLabel: 0", screen);
		Assert.DoesNotContain("GageWidth <", screen);
		string[] labels = { "Miss", "Safe", "Right", "Amazing" };
		// Judges 0 to 3 show Miss, Safe, Right and Amazing; 4 shows no label.
		for (int j = 0; j < 4; j++)
			Assert.Contains("JudgeLabel: " + labels[j], Run("set JudgeLabel judge " + j, "wait 0.02", "show"));
		Assert.DoesNotContain("JudgeLabel:", Run("set JudgeLabel judge 4", "wait 0.02", "show"));
		Assert.Contains("ScoreLabel: 1234", Run("set ScoreLabel score 1234", "wait 0.02", "show"));

		RectTransform gauge = Find<RectTransform>("GageWidth");
		Run("set GageWidth width 500", "wait 0.02");
		Assert.Equal(new Vector2(500, 16), gauge.sizeDelta);
		Run("set GageWidth width 989", "wait 0.05");
		Assert.Equal(new Vector2(990, 16), gauge.sizeDelta);	// the cap
		ResultManager.score = 3000;
		// A score of 3000 picks ScoreGage2, and further auto-play hits switch it to ScoreGage3.
		Assert.Contains("GageWidth <ScoreGage2>", Run("wait 0.02", "show"));
		Assert.Contains("GageWidth <ScoreGage3>", Run("wait 3.5", "show"));	// auto play's hits
	}
}
