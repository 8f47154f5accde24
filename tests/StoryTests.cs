/*
 * Checks the prologue and ending scenes on timed waits. At writes saved progress, starts the
 * program, reads the saved values into define and loads the level directly. Each test then runs
 * seconds of frames and checks printed sprites, scene loads and the lines saved to the prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Scene 6, the prologue, and scene 5, the ending.</summary>
public class StoryTests
{
	/// <summary>The scene, with the saved progress read as the title or the battle reads it before.</summary>
	static Play At(int level, params string[] saved)
	{
		var play = new Play(saved);
		// Reads before loading, so the scene sees the saved stageno and hard flag from its first
		// frame.
		define.Instance.read_information();
		Host.LoadLevel(level);
		return play;
	}

	[Fact]
	public void ProloguePagesFadeThroughBlackThenTheTutorialLoads()
	{
		using (var play = At(6))
		{
			Assert.Contains("sprite page0", play.Run("wait 0.1", "show"));
			// Page 0 shows at 0.1 seconds and blackfade at 5.5. Page 1 then shows alone with its
			// text at 7.5, and the tutorial loads by 59.5.
			Assert.Contains("sprite blackfade: black (alpha", play.Run("wait 5.4", "show"));
			string page = play.Run("wait 2", "show");
			Assert.Contains("sprite page1", page);
			Assert.DoesNotContain("page0", page);
			Assert.Contains("label txtStory: This is the place", page);
			Assert.Contains("scene 7 loaded", play.Run("wait 52"));
			Assert.Contains("prologue=1", File.ReadAllLines(play.prefs));
		}
	}

	[Fact]
	public void SkipLoadsTheTutorialAtOnceAndASecondSkipDoesNothing()
	{
		using (var play = At(6))
		{
			play.Run("wait 0.1");
			AudioSource audio = play.State<GamePrologue>().audio;
			// Two skip clicks give one scene 7 load and one button00 sound.
			play.Run("click butSkip", "click butSkip", "wait 1.6");
			Assert.Single(play.output, s => s == "scene 7 loaded");
			Assert.Equal(new[] { "button00" }, audio.played);
			Assert.Contains("prologue=1", File.ReadAllLines(play.prefs));
		}
	}

	[Fact]
	public void NormalFinishCrossFadesShowsTheHardNoticeAndStartsHardMode()
	{
		using (var play = At(5, "stageno=49"))
		{
			// A _Regen is added so that the test can see the ending empty GameRuns.m_regens.
			GameRuns.m_regens.Add(new _Regen());
			// Both ending sprites are fading at 6 seconds and endtext at 37. The hard notice shows
			// at 43 and the title loads by 51.
			string fade = play.Run("wait 6", "show");
			Assert.Contains("sprite ending0: ending00 (alpha", fade);
			Assert.Contains("sprite ending1: ending01 (alpha", fade);
			Assert.Contains("sprite endtext: endtext (alpha", play.Run("wait 31", "show"));
			Assert.Contains("label txtHardmode", play.Run("wait 6", "show"));
			Assert.Contains("scene 1 loaded", play.Run("wait 8"));
			Assert.Empty(GameRuns.m_regens);
			string[] saved = File.ReadAllLines(play.prefs);
			Assert.Contains("hard=1", saved);
			Assert.Contains("stageno=0", saved);
		}
	}

	[Fact]
	public void HardFinishStaysAtStage49WithoutTheNotice()
	{
		using (var play = At(5, "stageno=49", "hard=1"))
		{
			// In hard mode no notice shows by 43 seconds, the title loads by 47 and stageno stays
			// 49.
			Assert.DoesNotContain("txtHardmode", play.Run("wait 43", "show"));
			Assert.Contains("scene 1 loaded", play.Run("wait 4"));
			string[] saved = File.ReadAllLines(play.prefs);
			Assert.Contains("hard=1", saved);
			Assert.Contains("stageno=49", saved);
		}
	}
}
