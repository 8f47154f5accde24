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
	static Play Battle(int level, params string[] saved)
	{
		var play = new Play(saved);
		Host.LoadLevel(level);
		return play;
	}

	/// <summary>Runs frames until the condition holds (at most the given seconds); says whether it
	/// did.</summary>
	static bool Until(Func<bool> done, float seconds = 60)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++) Host.Frame();
		return done();
	}

	/// <summary>Runs the fade after a scene change up to the load, and no frame of the new scene.</summary>
	static int NextScene()
	{
		int from = Host.loadedLevel;
		Until(() => Host.loadedLevel != from, 5);
		return Host.loadedLevel;
	}

	static T Field<T>(object o, string name)
	{
		return (T)typeof(GameRuns).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static GPlayer Hero() { return GameObject.Find("Player").GetComponent<GPlayer>(); }

	static GEnemy[] Mobs() { return GameObject.FindGameObjectsWithTag("Mob").Select(g => g.GetComponent<GEnemy>()).ToArray(); }

	static string Played(Play play) { return string.Join(" ", play.State<AudioSource>().played); }

	[Fact]
	public void SetupShowsTheWaveTheGaugesAndTheKills()
	{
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
			Assert.True(Until(() => !play.Show().Contains("txtEnemyPer: 0%")));
		}
	}

	[Fact]
	public void HeroMovesAttacksIsHurtHealsAndFalls()
	{
		using (var play = Battle(4, "stageno=9"))
		{
			Transform hero = GameObject.Find("Player").transform;
			play.Run("touch 470 160 1");
			float x = hero.position.x;
			Assert.True(x > 400);
			play.Run("wait 0.5", "touch 10 160 1");
			Assert.True(hero.position.x < x - 100);
			play.Run("wait 0.5");
			Assert.True(hero.localScale.x < 0);

			GPlayer p = Hero();
			Assert.True(Until(() => p.m_chp < p.m_mhp));
			Assert.Equal(0.2f, hero.GetComponent<EasyMotion2D.SpriteRenderer>().color.g);
			Assert.Contains("slider sliderHP: 0.9", play.Show());
			int hurt = p.m_chp;
			Assert.True(Until(() => p.m_chp > hurt, 1.2f));

			Assert.True(Until(() => p.m_chp == 1));
			Assert.True(Until(() => p.m_chp == 0));
			Assert.Equal("Herodie", hero.GetComponent<SpriteAnimation>().playing);
			Assert.Contains("snd03", Played(play));
			Assert.Contains("snd05", Played(play));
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
			string shown = play.Run("touch 470 160 11", "wait 40", "show");
			Assert.Contains("model headquarter1", shown);
			shown = play.Run("wait 25", "show");
			Assert.Contains("model headquarter2", shown);
			Assert.Contains("label labelFailedCollected: 0", shown);
			play.Run("click butClearNext");
			Assert.Equal(2, NextScene());
			Assert.Contains("coin=100", File.ReadAllText(play.prefs));
			Assert.Contains("stageno=0", File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void ClearingAStageShowsTheRewardAndGoesToTheRoom()
	{
		using (var play = Battle(4, "coin=100"))
		{
			Assert.True(Until(() => play.Show().Contains("sprite successtext: result3 (alpha")));
			Assert.DoesNotContain("labelTotal", play.Show());
			string shown = play.Run("wait 2.5", "show");
			Assert.Contains("label labelKillReward: 10", shown);
			Assert.Contains("label labelCollected: 0", shown);
			Assert.Contains("label labelTotal: 10", shown);
			play.Run("click butClearNext");
			Assert.Equal(2, NextScene());
			Assert.Contains("coin=110", File.ReadAllText(play.prefs));
			Assert.Contains("stageno=1", File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void ClearingTheLastStageLeadsToTheEnding()
	{
		using (var play = Battle(4, "stageno=49", "alice_skillLv00=40"))
		{
			Assert.True(Until(() => play.Show().Contains("button butClearNext"), 90));
			play.Run("wait 0.1", "click butClearNext");
			Assert.Equal(5, NextScene());
			Assert.Contains("stageno=49", File.ReadAllText(play.prefs));
		}
	}

	[Fact]
	public void PauseFreezesSwitchesSoundAndMusicResumesAndQuits()
	{
		using (var play = Battle(4))
		{
			play.Run("wait 5", "click butPause");
			float x = Mobs()[0].transform.position.x;
			string shown = play.Run("wait 2", "show");
			Assert.Equal(x, Mobs()[0].transform.position.x);
			Assert.Contains("sprite soundOn", shown);
			Assert.DoesNotContain("button butArmyCreate0", shown);

			shown = play.Run("click butPause0", "click butPause1", "show");
			Assert.DoesNotContain("sprite soundOn", shown);
			Assert.DoesNotContain("sprite musicOn", shown);
			Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
			Assert.Contains("enablesound=0", File.ReadAllText(play.prefs));
			Assert.Contains("enablemusic=0", File.ReadAllText(play.prefs));

			shown = play.Run("click butPause2", "wait 1", "show");
			Assert.DoesNotContain("button butPause0", shown);
			Assert.True(Mobs()[0].transform.position.x < x);

			play.Run("click butPause", "click butPause3");
			Assert.Equal(1, NextScene());
		}
	}
}
