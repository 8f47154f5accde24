/*
 * Drives the battle and tutorial scenes through the shared Play harness. Each test writes saved
 * progress and loads the scene directly with Battle. It then advances frames with Until, typed
 * commands or sent damage messages, and checks the printed screen, component state, played sounds
 * and the PlayerPrefs file. Until is the one frame loop under NextScene, WaitFor and Nearest, so
 * every wait here is bounded by a frame count. Hero, Mobs and Played look their objects up again
 * on each call, so each result reflects only the frame it was taken in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyMotion2D;
using UnityEngine;
using Xunit;

/// <summary>The battle (scene 4) and the tutorial battle (scene 7), reached from saved progress.</summary>
public class BattleTests
{
	/// <summary>
	/// Builds the harness first, which writes the saved lines and starts the program, then jumps
	/// straight to the level without any fade and runs one frame of it before returning.
	/// </summary>
	static Play Battle(int level, params string[] saved)
	{
		var play = new Play(saved);
		Host.LoadLevel(level);
		Host.Frame();
		return play;
	}

	/// <summary>Runs frames until the condition holds (at most the given seconds); says whether it
	/// did.</summary>
	static bool Until(Func<bool> done, float seconds = 60)
	{
		// Runs at most seconds * 30 frames and stops early once done holds: the default 60 gives
		// 1800 frames, 1.2 gives 36. done is called once more after the loop, so the result
		// reflects the last frame run.
		for (int i = 0; i < seconds * 30 && !done(); i++) Host.Frame();
		return done();
	}

	/// <summary>Runs the fade after a scene change up to the load, and no frame of the new scene.</summary>
	static int NextScene()
	{
		int from = Host.loadedLevel;
		// Bounded at 5 seconds: if the level never changes, the old level is returned and the
		// caller's Assert.Equal fails.
		Until(() => Host.loadedLevel != from, 5);
		return Host.loadedLevel;
	}

	/// <summary>Runs until the screen shows the text.</summary>
	static void WaitFor(Play play, string text)
	{
		Assert.True(Until(() => play.Show().Contains(text)));
	}

	static T Field<T>(object o, string name)
	{
		// Looks the field up on GameRuns whatever o is, private instance fields only. o must
		// therefore be a GameRuns, and a misspelt name makes GetField return null, so the call
		// throws.
		return (T)typeof(GameRuns).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static GPlayer Hero() { return GameObject.Find("Player").GetComponent<GPlayer>(); }

	static GEnemy[] Mobs() { return GameObject.FindGameObjectsWithTag("Mob").Select(g => g.GetComponent<GEnemy>()).ToArray(); }

	/// <summary>
	/// Joined with spaces, so a Contains check passes for any clip name found anywhere in the list.
	/// </summary>
	static string Played(Play play) { return string.Join(" ", play.State<AudioSource>().played); }

	[Fact]
	public void SetupShowsTheWaveTheGaugesAndTheKills()
	{
		// The wave label shows stageno + 1: stageno=2 gives "txtWave: 3", as stageno=7 gives wave
		// 8 in the room and no saved stage gives wave 1 in the tutorial.
		using (var play = Battle(4, "stageno=2", "headLv00=2", "headLv03=2", "selected_army01=3", "armyLv02=1", "selected_skill1=2"))
		{
			string shown = play.Run("wait 2", "show");
			Assert.Contains("label txtWave: 3", shown);
			Assert.Equal(1000, Field<int>(play.State<GameRuns>(), "m_housemhp"));
			Assert.Contains("slider sliderArmy1:", shown);
			Assert.DoesNotContain("slider sliderArmy2:", shown);
			Assert.Contains("slider sliderSkill1:", shown);
			Assert.Contains("slider gageBread1:", shown);
			Assert.DoesNotContain("slider gageBread0:", shown);
			Assert.Contains("label labelBreadLv: 2", shown);
			Assert.Contains("unit mob00(Clone)", shown);
			Assert.Contains("label txtEnemyPer: 0%", shown);
			// The kill percentage starts at 0% and must move off it within Until's default 60
			// seconds.
			Assert.True(Until(() => !play.Show().Contains("txtEnemyPer: 0%")));
		}
	}

	[Fact]
	public void HeroMovesAttacksIsHurtHealsAndFalls()
	{
		using (var play = Battle(4, "stageno=9"))
		{
			Transform hero = GameObject.Find("Player").transform;
			// The first touch must carry the hero past x 400, and the touch at the left must then
			// bring him back more than 100 to the left of that point.
			play.Run("touch 470 160 1");
			float x = hero.position.x;
			Assert.True(x > 400);
			play.Run("wait 0.5", "touch 10 160 1");
			Assert.True(hero.position.x < x - 100);
			// The mouse held on a button, with no touch, stops the hero as a touch there does.
			x = hero.position.x;
			Input.mousePosition = new Vector3(50, 50, 0);
			Input.mouseHeld = true;
			Host.Frame();
			Input.mouseHeld = false;
			Assert.Equal(x, hero.position.x);
			play.Run("wait 0.5");
			// A negative x scale means the sprite is mirrored after the walk to the left.
			Assert.True(hero.localScale.x < 0);

			GPlayer p = Hero();
			// Waits for the first hit. Right after it, the renderer's green channel must read 0.2
			// and the HP slider 0.9.
			Assert.True(Until(() => p.m_chp < p.m_mhp));
			Assert.Equal(0.2f, hero.GetComponent<EasyMotion2D.SpriteRenderer>().color.g);
			Assert.Contains("slider sliderHP: 0.9", play.Show());
			int hurt = p.m_chp;
			// 1.2 seconds is 36 frames: HP must rise within them, so healing starts soon after a
			// hit.
			Assert.True(Until(() => p.m_chp > hurt, 1.2f));

			// Waiting for 1 and then for 0 requires a frame where HP is exactly 1 before the fall.
			Assert.True(Until(() => p.m_chp == 1));
			Assert.True(Until(() => p.m_chp == 0));
			Assert.Equal("Herodie", hero.GetComponent<SpriteAnimation>().playing);
			Assert.Contains("snd03", Played(play));
			Assert.Contains("snd05", Played(play));
			// The result button is absent at the moment of the fall and must appear within the
			// next five seconds, with nothing collected.
			Assert.DoesNotContain("butClearNext", play.Show());
			string shown = play.Run("wait 5", "show");
			Assert.Contains("label labelFailedCollected: 0", shown);
			Assert.Contains("button butClearNext", shown);
		}
	}

	[Fact]
	public void HeadquartersFallWhenEnemiesGetPastTheHero()
	{
		using (var play = Battle(4, "coin=100"))
		{
			// The headquarters model must become headquarter1 within 40 seconds and headquarter2
			// after 25 more, and the lost stage shows 0 collected.
			string shown = play.Run("touch 470 160 11", "wait 40", "show");
			Assert.Contains("model headquarter1", shown);
			shown = play.Run("wait 25", "show");
			Assert.Contains("model headquarter2", shown);
			Assert.Contains("label labelFailedCollected: 0", shown);
			play.Run("click butClearNext");
			Assert.Equal(2, NextScene());
			// A lost stage keeps the 100 saved coins and writes stageno=0.
			Assert.Contains("coin=100", File.ReadAllText(play.prefs));
			Assert.Contains("stageno=0", File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void ClearingAStageShowsTheRewardAndGoesToTheRoom()
	{
		using (var play = Battle(4, "coin=100"))
		{
			// successtext first shows while fading, with its alpha printed, and before the total
			// label exists. 2.5 seconds later the labels read 10 reward + 0 collected = 10.
			Assert.True(Until(() => play.Show().Contains("sprite successtext: result3 (alpha")));
			Assert.DoesNotContain("labelTotal", play.Show());
			string shown = play.Run("wait 2.5", "show");
			Assert.Contains("label labelKillReward: 10", shown);
			Assert.Contains("label labelCollected: 0", shown);
			Assert.Contains("label labelTotal: 10", shown);
			play.Run("click butClearNext");
			Assert.Equal(2, NextScene());
			// The 100 saved coins plus the total of 10 give coin=110, and the stage advances from
			// the unsaved 0 to stageno=1.
			Assert.Contains("coin=110", File.ReadAllText(play.prefs));
			Assert.Contains("stageno=1", File.ReadAllText(play.prefs));
		}
		// A hero who falls before the last enemy does: the stage is lost, not cleared.
		using (var play = Battle(4))
		{
			// Waits for the GameRuns regen's arrays list to empty. It then hits the hero twice,
			// 1.1 seconds apart, and only after that the mobs.
			Assert.True(Until(() => Field<_Regen>(play.State<GameRuns>(), "m_regen").arrays.Count == 0));
			Hero().gameObject.SendMessage("set_damage", 1000);
			play.Run("wait 1.1");
			Hero().gameObject.SendMessage("set_damage", 1000);
			foreach (GEnemy e in Mobs()) e.gameObject.SendMessage("set_damage", 1000);
			string shown = play.Run("wait 6", "show");
			Assert.Contains("label labelFailedCollected: 0", shown);
			// No successtext is shown, and the saved stage stays at 0.
			Assert.DoesNotContain("successtext", shown);
			play.Run("click butClearNext");
			Assert.Equal(2, NextScene());
			Assert.Contains("stageno=0", File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void ClearingTheLastStageLeadsToTheEnding()
	{
		// Clearing stage 49 leads to scene 5 rather than the room, and stageno stays 49 instead of
		// advancing.
		using (var play = Battle(4, "stageno=49", "alice_skillLv00=40"))
		{
			WaitFor(play, "button butClearNext");
			play.Run("click butClearNext");
			Assert.Equal(5, NextScene());
			Assert.Contains("stageno=49", File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void PauseFreezesSwitchesSoundAndMusicResumesAndQuits()
	{
		using (var play = Battle(4))
		{
			// After the pause click, the first mob's x must not change over two seconds, and the
			// unit-create button is hidden.
			play.Run("wait 5", "click butPause");
			float x = Mobs()[0].transform.position.x;
			string shown = play.Run("wait 2", "show");
			Assert.Equal(x, Mobs()[0].transform.position.x);
			Assert.Contains("sprite soundOn", shown);
			Assert.DoesNotContain("button butArmyCreate0", shown);

			// butPause0 and butPause1 turn sound and music off. Both sprites go, the BGM stops,
			// and both choices are written to the file as 0 at once.
			shown = play.Run("click butPause0", "click butPause1", "show");
			Assert.DoesNotContain("sprite soundOn", shown);
			Assert.DoesNotContain("sprite musicOn", shown);
			Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
			Assert.Contains("enablesound=0", File.ReadAllText(play.prefs));
			Assert.Contains("enablemusic=0", File.ReadAllText(play.prefs));

			// butPause2 closes the menu. The same mob must then have moved left within one second.
			shown = play.Run("click butPause2", "wait 1", "show");
			Assert.DoesNotContain("button butPause0", shown);
			Assert.True(Mobs()[0].transform.position.x < x);

			// Pausing again and choosing butPause3 leaves the battle for scene 1.
			play.Run("click butPause", "click butPause3");
			Assert.Equal(1, NextScene());
		}
	}

	[Fact]
	public void BreadFillsAndSummonsUnitsOneAtATimeForTheHeroKinds()
	{
		using (var play = Battle(4, "selected_army01=5", "armyLv04=1"))
		{
			// Six seconds fill bread to 6. The first summon drops it to 1, which is a cost of 5,
			// and places army00 at x=60. Its button stays hidden until bread suffices again.
			string shown = play.Run("wait 6", "show");
			Assert.Contains("label labelBreadPoint: 6", shown);
			Assert.Contains("button butArmyCreate0", shown);
			Assert.DoesNotContain("button butArmyCreate1", shown);
			shown = play.Run("click butArmyCreate0", "show");
			Assert.Contains("unit army00(Clone) x=60", shown);
			Assert.Contains("label labelBreadPoint: 1", shown);
			Assert.DoesNotContain("button butArmyCreate0", shown);

			// After 16 more seconds button 0 is back, and some mob beyond x 520 has taken damage.
			shown = play.Run("wait 16", "show");
			Assert.Contains("button butArmyCreate0", shown);
			Assert.Contains(Mobs(), m => m.m_chp < m.m_mhp && m.transform.position.x > 520);
			// While the second kind is summoned, button 0 is hidden too. 16 seconds later bread
			// reads 2 and button 1 is still hidden.
			shown = play.Run("click butArmyCreate1", "show");
			Assert.Contains("unit army04(Clone)", shown);
			Assert.DoesNotContain("button butArmyCreate0", shown);
			shown = play.Run("wait 16", "show");
			Assert.Contains("label labelBreadPoint: 2", shown);
			Assert.DoesNotContain("button butArmyCreate1", shown);
		}
		using (var play = Battle(4))
		{
			// With no saved levels, the upgrade button appears once bread allows. Upgrading spends
			// all bread (points 0), sets level 2 and shows gageBread1, the same gauge that saved
			// setups at level 2 show.
			WaitFor(play, "button butUpgradeBread");
			string shown = play.Run("click butUpgradeBread", "show");
			Assert.Contains("label labelBreadLv: 2", shown);
			Assert.Contains("label labelBreadPoint: 0", shown);
			Assert.Contains("slider gageBread1:", shown);
			Assert.DoesNotContain("button butUpgradeBread", shown);
		}
	}

	static GEnemy Nearest(float within)
	{
		float x = Hero().transform.position.x;
		// The difference is signed, so mobs behind the hero count too. For example, with the hero
		// at 400 and within 100, it waits up to 60 seconds for any mob with x below 500.
		Until(() => Mobs().Any(m => m.transform.position.x - x < within));
		// Returns the leftmost mob, which need not be the one that met the bound. With no mob at
		// all, First throws.
		return Mobs().OrderBy(m => m.transform.position.x).First();
	}

	[Fact]
	public void TheSixSkillsWorkThroughTheirClipEvents()
	{
		using (var play = Battle(4, "stageno=9", "alice_skillLv00=5", "alice_skillLv01=1", "alice_skillLv02=1", "selected_skill1=2"))
		{
			GEnemy e = Nearest(100);
			int hp = e.m_chp;
			// Skill button 1 must stay shown after both clicks. Within a second the nearest mob
			// loses at least 20 HP or is deactivated, and a second use of skill 1 plays snd43 and
			// snd44.
			play.Run("click butSkill0", "click butSkill1");
			Assert.Contains("button butSkill1", play.Show());
			play.Run("wait 1");
			Assert.True(e.m_chp <= hp - 20 || !e.gameObject.active);
			play.Run("click butSkill1", "wait 1");
			Assert.Contains("snd43", Played(play));
			Assert.Contains("snd44", Played(play));
		}
		using (var play = Battle(4, "stageno=9", "alice_skillLv00=5", "selected_skill0=3", "selected_skill1=4", "alice_skillLv03=1", "alice_skillLv04=1"))
		{
			WaitFor(play, "button butSkill0");
			play.Run("click butSkill0", "wait 1.5");
			// The third skill must play snd45 exactly four times within 1.5 seconds of the click.
			Assert.Equal(4, play.State<AudioSource>().played.Count(s => s == "snd45"));
			WaitFor(play, "button butSkill1");
			play.Run("click butSkill1", "wait 1");
			// The fourth skill scales the hero to 1.2 in y and sets the static cake timer above
			// 14. After 16 seconds the scale is back to 1.
			Assert.Equal(1.2f, Hero().transform.localScale.y);
			Assert.True(GPlayer.m_timer_cake > 14);
			play.Run("wait 16");
			Assert.Equal(1, Hero().transform.localScale.y);
		}
		using (var play = Battle(4, "stageno=9", "alice_skillLv00=5", "selected_skill0=5", "selected_skill1=6", "alice_skillLv05=1", "alice_skillLv06=1"))
		{
			WaitFor(play, "button butSkill0");
			GEnemy e = Nearest(150);
			int hp = e.m_chp;
			play.Run("click butSkill0", "wait 1");
			Assert.Contains("snd47", Played(play));
			// The fifth skill plays snd47 and takes at least 200 HP from the mob, or deactivates
			// it.
			Assert.True(e.m_chp <= hp - 200 || !e.gameObject.active);
			WaitFor(play, "button butSkill1");
			string shown = play.Run("click butSkill1", "wait 1", "show");
			Assert.Contains("snd48", Played(play));
			// The sixth skill plays snd48 and spawns a train. Some mob must take damage within 5
			// seconds, and the train must be gone within 15.
			Assert.Contains("unit train(Clone) x=", shown);
			e = Nearest(1000);
			hp = e.m_chp;
			Assert.True(Until(() => e.m_chp < hp, 5));
			Assert.True(Until(() => !play.Show().Contains("train(Clone)"), 15));
		}
	}

	[Fact]
	public void NoSkillWhileTheHeroIsDown()
	{
		using (var play = Battle(4, "stageno=9"))
		{
			// Polls the static state until the hero is down. A skill click then leaves its button
			// shown and plays no snd43.
			Assert.True(Until(() => GPlayer.m_changestate == GPlayer.PlayerState.State_Down));
			play.Run("click butSkill0", "wait 1");
			Assert.Contains("button butSkill0", play.Show());
			Assert.DoesNotContain("snd43", Played(play));
		}
	}

	[Fact]
	public void DroppedItemsAreTakenAndCounted()
	{
		using (var play = Battle(4, "stageno=1", "alice_skillLv00=5", "coin=100"))
		{
			Assert.True(Until(() => GameObject.Find("dropitem_coin(Clone)") != null));
			// Clicking the coin removes its sprite from the screen at once.
			Assert.DoesNotContain("sprite dropitem_coin", play.Run("click dropitem_coin(Clone)", "show"));
			Assert.True(Until(() => GameObject.Find("dropitem_bread(Clone)") != null));
			int bread = int.Parse(GameObject.Find("labelBreadPoint").GetComponent<UILabel>().text);
			play.Run("click dropitem_bread(Clone)");
			// Taking the bread must raise the points by at least 2 over the value read just
			// before.
			Assert.True(int.Parse(GameObject.Find("labelBreadPoint").GetComponent<UILabel>().text) >= bread + 2);
			Assert.True(Until(() => play.Show().Contains("label labelCollected: 11")));
			play.Run("click butClearNext");
			NextScene();
			// Expects 100 + 11 + 4 * 3 = 123: the saved coins, the 11 collected and a further 12.
			Assert.Contains("coin=" + (100 + 11 + 4 * 3), File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void RushWaveWarnsSwitchesTheMusicAndAHeroArrives()
	{
		using (var play = Battle(4, "stageno=14", "alice_skillLv00=8"))
		{
			// The offwith warning shows and is gone 2.1 seconds later. By then the BGM has played
			// bgm01 and is still playing.
			Assert.True(Until(() => play.Show().Contains("sprite offwith(Clone)")));
			play.Run("wait 2.1");
			Assert.Null(GameObject.Find("offwith(Clone)"));
			Assert.Contains("bgm01", GameObject.Find("BGM").GetComponent<AudioSource>().played);
			Assert.True(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
			// heroarrive must show within 13 seconds, together with an army06 unit.
			Assert.True(Until(() => play.Show().Contains("sprite heroarrive"), 13));
			Assert.Contains("unit army06(Clone)", play.Show());
		}
		// With hard=1 and music off, the clip still switches to bgm01 but does not play, and no
		// army06 is present after 15 seconds.
		using (var play = Battle(4, "stageno=14", "alice_skillLv00=8", "hard=1", "enablemusic=0"))
		{
			Assert.True(Until(() => GameObject.Find("offwith(Clone)") != null));
			play.Run("wait 15");
			AudioSource music = GameObject.Find("BGM").GetComponent<AudioSource>();
			Assert.Equal("bgm01", music.clip.name);
			Assert.False(music.isPlaying);
			Assert.DoesNotContain("army06", play.Show());
		}
	}

	[Fact]
	public void WallDefendersShootEnemiesInReach()
	{
		using (var play = Battle(4, "headLv01=1", "headLv02=1"))
		{
			string shown = play.Run("wait 1", "show");
			// Two defencers stand at x 578 and 320. The first damage must be 4, on a mob beyond x
			// 720.
			Assert.Contains("unit defencer(Clone) x=578", shown);
			Assert.Contains("unit defencer(Clone) x=320", shown);
			Assert.True(Until(() => Mobs().Any(m => m.m_chp < m.m_mhp)));
			Assert.Contains(Mobs(), m => m.m_mhp - m.m_chp == 4 && m.transform.position.x > 720);
			Assert.True(Until(() => !play.Show().Contains("txtEnemyPer: 0%")));
			// Once kills begin, no mob is left of x 520, and snd05 never plays.
			Assert.DoesNotContain(Mobs(), m => m.transform.position.x < 520);
			Assert.DoesNotContain("snd05", Played(play));
		}
	}

	[Fact]
	public void TheTutorialBattlePlaysStageOneAndLeadsToTheRoom()
	{
		using (var play = Battle(7))
		{
			// Scene 7 carries GameTutorial on the GameState object and plays stage one at wave 1.
			Assert.NotNull(play.State<GameTutorial>());
			Assert.Contains("label txtWave: 1", play.Show());
			WaitFor(play, "button butClearNext");
			Assert.Contains("label labelKillReward: 10", play.Show());
			Assert.Contains("snd05", Played(play));
			play.Run("click butClearNext");
			Assert.Equal(2, NextScene());
			// Clearing the tutorial pays 10, plays snd05, leads to the room and saves stageno=1.
			Assert.Contains("stageno=1", File.ReadAllText(play.prefs));
		}
	}
}
