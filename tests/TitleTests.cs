/*
 * Walks the logo and title scenes. ToMenu waits out the logo and the title fade-in, then taps.
 * Each test clicks menu buttons by name and checks the printed screen, define's statics,
 * Time.timeScale and the PlayerPrefs file. The quit alert is also checked in the room and the
 * battle, both loaded through AutoFade.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	/// <summary>From the start to the title's main menu.</summary>
	static string ToMenu(Play play) { return play.Run("wait 12", "click butTouchScreen"); }

	[Fact]
	public void LogoPlaysItsSoundAndFadesToTheTitle()
	{
		using (var play = new Play())
		{
			play.Run("wait 0.1");
			Assert.Contains("logo00", play.State<GameLogo>().audio.played);
			play.Run("wait 4");
			// At 4.1 seconds the level is still 0, and the title loads by 6.1.
			Assert.Equal(0, Host.loadedLevel);
			Assert.Contains("scene 1 loaded", play.Run("wait 2"));
		}
	}

	[Fact]
	public void MenuWaitsForTheTapAfterTheTitleFadesIn()
	{
		using (var play = new Play())
		{
			play.Run("wait 7");
			Assert.Contains("sprite txtAlice: title_alice (alpha", play.Show());
			// At 7 seconds the title is still fading in, and both clicks are refused.
			Assert.Contains("cannot click butPlay", play.Run("click butTouchScreen", "click butPlay"));
			play.Run("wait 5.2");
			// Appending a newline lets the check require the line to end right after the sprite
			// name, meaning pressanykey shows with no alpha printed.
			Assert.Contains("sprite pressanykey: pressanykey\n", play.Show() + "\n");
			play.Run("wait 0.5");
			// Half a second later the sprite is no longer shown.
			Assert.DoesNotContain("pressanykey", play.Show());
			play.Run("click butTouchScreen", "click butOption");
			Assert.Contains("button butSound", play.Show());
		}
	}

	[Fact]
	public void PlayStartsANewGameWithThePrologueOrGoesToTheRoom()
	{
		using (var play = new Play("coin=500", "armyLv03=2"))
		{
			ToMenu(play);
			// With neither stageno nor prologue saved, Play starts a new game: coin is reset to 0,
			// armyLv03=0 is saved and scene 6 loads.
			Assert.Contains("scene 6 loaded", play.Run("click butPlay", "wait 2"));
			Assert.Equal(0, define._coin);
			Assert.Contains("armyLv03=0", File.ReadAllText(play.prefs));
		}
		// Either line alone leads to the room, with coin kept at 500.
		foreach (string saved in new[] { "stageno=3", "prologue=1" })
			using (var play = new Play(saved, "coin=500"))
			{
				ToMenu(play);
				Assert.Contains("scene 2 loaded", play.Run("click butPlay", "wait 2"));
				Assert.Equal(500, define._coin);
			}
	}

	[Fact]
	public void SoundAndMusicChoicesSurviveARestart()
	{
		using (var play = new Play())
		{
			ToMenu(play);
			play.Run("click butOption", "click butSound", "click butMusic");
			Assert.DoesNotContain("sound_on", play.Show());
			Assert.False(play.State<GameTitle>().m_bgm.isPlaying);
			play.Run("click butBackToMain");
			Assert.Contains("button butPlay", play.Show());

			// Restart reads the same file, so both choices stay off. One music click then turns
			// music on without sound.
			play.Restart();
			ToMenu(play);
			Assert.False(define._enablesound || define._enablemusic);
			play.Run("click butOption", "click butMusic");
			Assert.Contains("sprite music_on", play.Show());
			Assert.DoesNotContain("sound_on", play.Show());
		}
	}

	[Fact]
	public void ResetWipesProgressOnlyOnYes()
	{
		using (var play = new Play("stageno=3", "coin=500"))
		{
			ToMenu(play);
			play.Run("click butOption", "click butReset", "click butResetNO");
			Assert.Contains("stageno=3", File.ReadAllText(play.prefs));
			Assert.Equal(500, define._coin);
			// Only YES resets, to stageno=0 and coin 0, and the options menu stays open.
			play.Run("click butReset", "click butResetYES");
			Assert.Contains("stageno=0", File.ReadAllText(play.prefs));
			Assert.Equal(0, define._coin);
			Assert.Contains("button butBackToMain", play.Show());
		}
	}

	[Fact]
	public void MoreGamesPrintsTheStoreAddresses()
	{
		using (var play = new Play())
		{
			ToMenu(play);
			// Each link button prints an open command with its store address, and exit closes the
			// list.
			string printed = play.Run("click butMoreGame", "click butLinkMonkey", "click butLinkLastHero");
			Assert.Contains("open http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=471780345&mt=8", printed);
			Assert.Contains("id=529024877", printed);
			play.Run("click butMoreExit");
			Assert.DoesNotContain("butLinkMonkey", play.Show());
			Assert.Contains("button butOption", play.Show());
		}
	}

	[Fact]
	public void QuitAlertFreezesTheMenuUntilAnswered()
	{
		using (var play = new Play("prologue=1", "stageno=3"))
		{
			ToMenu(play);
			play.Run("key Escape");
			Assert.Contains("label strComment: Are you sure quit?", play.Show());
			// The alert stops time at timeScale 0 and refuses menu clicks. NO restores 1 and
			// removes the alert.
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("cannot click butPlay", play.Run("click butPlay"));
			play.Run("click butAlertNO");
			Assert.Equal(1, Time.timeScale);
			Assert.DoesNotContain("strComment", play.Show());
			// Escape during the fade to the room: the alert waits for the fade, which runs on real time.
			play.Run("click butPlay", "wait 0.5", "key Escape", "click butAlertNO");
			Assert.Contains("label strComment: Are you sure quit?", play.Show());
			Assert.Contains("scene 2 loaded", play.Run("wait 3"));
			Assert.DoesNotContain("strComment", play.Show());
			play.Run("key Escape");
			// YES prints quit and sets Host.quit.
			Assert.Contains("quit", play.Run("click butAlertYES"));
			Assert.True(Host.quit);
		}
	}

	[Fact]
	public void TheSameAlertWorksInTheRoomAndTheBattle()
	{
		foreach (int level in new[] { 2, 4 })
			using (var play = new Play("stageno=3"))
			{
				// Each level is loaded through AutoFade and given 4 seconds before Escape is
				// pressed.
				AutoFade.LoadLevel(level, 1.5f, 1.5f, Color.black);
				play.Run("wait 4", "key Escape");
				Assert.Contains("label strComment: Are you sure quit?", play.Show());
				Assert.Equal(0, Time.timeScale);
				play.Run("click butAlertNO");
				Assert.Equal(1, Time.timeScale);
				Assert.DoesNotContain("strComment", play.Show());
			}
	}
}
