using System;
using EasyMotion2D;
using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 4, the battle, and scene 7, the tutorial battle: the same set-up, the controller
	/// named by the scene.</summary>
	static void Battle(string name)
	{
		// GameTutorial has to derive from GameRuns for this assignment to compile. Any name other
		// than "GameRuns" gets the tutorial controller.
		GameRuns runs = name == "GameRuns" ? State<GameRuns>(name) : State<GameTutorial>(name);
		runs.m_snd = Sounds("snd", 55);
		runs.m_bgmclip = Sounds("bgm", 2);
		runs.m_bgm = Add<AudioSource>("BGM");
		runs.m_bgm.clip = runs.m_bgmclip[0];

		// The cameras are named Camera2DLayer01 to 03 (i + 1). They are handed to the player in
		// that order below. They start at y 977, the same height as the hero and the headquarters.
		Camera[] cameras = Array(3, i => Add<Camera>("Camera2DLayer0" + (i + 1)));
		foreach (Camera c in cameras) c.transform.position = new Vector3(240, 977, 0);
		Add<Camera>("UICamera").gameObject.AddComponent<UICamera>();

		GameObject ui = Obj("UI - Battle", null, "MainUI");
		string[] panels = { "panelMain", "panelPause", "panelFailed", "panelClear", "panelResult" };
		runs.m_panels = Array(5, i => Panel(panels[i], ui));
		GameObject main = runs.m_panels[0].gameObject;

		// The HUD: pause at the top right, the unit buttons along the bottom, the skills on the
		// right, the bread gauges and their upgrade at the bottom left. Touches there don't move
		// the hero.
		Button("butPause", main, 440, 280, 40, 40);
		runs.m_sliderArmys = Array(5, i => Slider("sliderArmy" + i, main));
		runs.m_butCreateArmys = Array(5, i => ImageButton("butArmyCreate" + i, main, 100 + i * 50, 0, 48, 48));
		runs.m_sliderSkills = Array(2, i => Slider("sliderSkill" + i, main));
		runs.m_butSkills = Array(2, i => ImageButton("butSkill" + i, main, 432, i * 50, 48, 48));
		runs.m_labelBreadLv = Label("labelBreadLv", main);
		runs.m_labelBreadPoint = Label("labelBreadPoint", main);
		runs.m_gageBack = Array(4, i => Sprite("gageBack" + i, main, "gageBack" + i));
		runs.m_gageSlider = Array(4, i => Slider("gageBread" + i, main));
		// All four bread gauges start hidden and are shown later by the controller. In the tests,
		// bread level 2 shows gageBread1 and not gageBread0.
		for (int i = 0; i < 4; i++)
		{
			runs.m_gageBack[i].gameObject.SetActiveRecursively(false);
			runs.m_gageSlider[i].gameObject.SetActiveRecursively(false);
		}
		runs.m_upgradebread = Add<UIAnchor>("upgradeBread", main);
		runs.m_butUpgradeBread = ImageButton("butUpgradeBread", runs.m_upgradebread.gameObject, 0, 50, 60, 40);
		runs.m_heroarrive = Sprite("heroarrive", main, "heroarrive");
		runs.m_heroarrive.gameObject.active = false;
		runs.m_txtEnemyPer = Label("txtEnemyPer", main);
		runs.m_txtWave = Label("txtWave", main);
		runs.m_wavespr = Sprite("wavespr", main, "wave");
		// Each rect is x, y, width, height and covers one HUD group above. For example, the five
		// unit buttons at x 100 + i * 50, each 48 wide, end at 348, which is inside 100 to 350.
		// The skill column spans y 0 to 98, inside the rect of height 100.
		float[][] rects = { new float[] { 430, 270, 50, 50 }, new float[] { 100, 0, 250, 50 }, new float[] { 430, 0, 50, 100 }, new float[] { 0, 0, 100, 100 } };
		foreach (float[] r in rects)
			Obj("touchException", ui, "touchException").AddComponent<Collider>().rect = new Rect(r[0], r[1], r[2], r[3]);

		GameObject pause = runs.m_panels[1].gameObject;
		for (int i = 0; i < 4; i++) Button("butPause" + i, pause);
		runs.m_sound_on = Sprite("soundOn", pause, "sound_on");
		runs.m_music_on = Sprite("musicOn", pause, "music_on");

		GameObject failed = runs.m_panels[2].gameObject;
		runs.m_labelFailedCollected = Label("labelFailedCollected", failed);
		// This has the same name as the clear panel's button. The tests click butClearNext by name
		// after a loss just as after a win.
		Button("butClearNext", failed);

		GameObject clear = runs.m_panels[3].gameObject;
		runs.m_labelSuccess = new[] { Label("labelKillReward", clear), Label("labelCollected", clear), Label("labelTotal", clear) };
		Button("butClearNext", clear);
		// Only panels 1 to 3 are hidden here. The result panel (4) stays active, and its four
		// sprites are hidden one by one below.
		for (int i = 1; i < 4; i++) runs.m_panels[i].gameObject.SetActiveRecursively(false);

		runs.m_headquarter = Array(3, i => Obj("headquarter" + i, null, "Model"));
		foreach (GameObject h in runs.m_headquarter)
		{
			h.AddComponent<SpriteRenderer>();
			h.transform.position = new Vector3(50, 977, 0);
			// Only headquarter0 starts active. The tests see headquarter1 and then headquarter2
			// appear as enemies get through.
			h.active = h == runs.m_headquarter[0];
		}

		GameObject hero = Obj("Player");
		hero.transform.position = new Vector3(300, 977, 0);
		hero.transform.localScale = new Vector3(-1, 1, 1);
		SpriteAnimation anim = hero.AddComponent<SpriteAnimation>();
		anim.clips.AddRange(HeroClips(0));
		anim.clip = anim.clips[0];
		hero.AddComponent<SpriteRenderer>();
		GPlayer player = hero.AddComponent<GPlayer>();
		player.m_camera01 = cameras[0];
		player.m_camera02 = cameras[1];
		player.m_camera03 = cameras[2];
		player.m_sliderHP = Slider("sliderHP", main);
		GameObject result = runs.m_panels[4].gameObject;
		// The object names and sprite names are paired by index: bloodscreen shows result0, and so
		// on up to successtext with result3.
		UISprite[] shown = Array(4, i => Sprite(new[] { "bloodscreen", "failtext", "resultandscape", "successtext" }[i], result, "result" + i));
		foreach (UISprite s in shown) s.gameObject.active = false;
		player.m_bloodscreen = shown[0];
		player.m_failtext = shown[1];
		player.m_resultandscape = shown[2];
		player.m_successtext = shown[3];
	}

	/// <summary>The battle's assets: prefabs, the hero's clips with their events, blank art.</summary>
	static void BattleAssets()
	{
		Prefab("shadow").AddComponent<SpriteRenderer>();
		for (int i = 0; i < 2; i++)
		{
			GameObject blood = Prefab("blood0" + i);
			blood.AddComponent<OnceAnimation>();
			// The EndAnimation event is placed at the clip's own length (0.3), so it fires as the
			// one-shot play ends. The same holds for offwith and the train's second clip.
			Animate(blood, Clip("blood0" + i, 0.3f, false, "EndAnimation", 0.3f, 0));
		}
		GameObject offwith = Prefab("offwith");
		offwith.AddComponent<OnceAnimation>();
		offwith.AddComponent<UISprite>().spriteName = "offwith";
		Animate(offwith, Clip("offwith", 2, false, "EndAnimation", 2, 0));

		GameObject train = Prefab("train");
		train.AddComponent<SpriteRenderer>();
		Animate(train, Clip("Heroskill04", 1, true), Clip("Heroskill04_1", 0.5f, false, "EndAnimation", 0.5f, 0));
		train.AddComponent<GTrain>();

		GameObject defencer = Prefab("defencer");
		defencer.AddComponent<SpriteRenderer>();
		defencer.AddComponent<GDefencer>();
		// Names are two digits: i 6 gives army06, and mob names run from mob00 to mob13.
		for (int i = 0; i < 10; i++) Prefab(string.Format("army{0:00}", i), "Army").AddComponent<GEnemy>();
		for (int i = 0; i < 14; i++) Prefab(string.Format("mob{0:00}", i), "Mob").AddComponent<GEnemy>();
		string[] items = { "dropitem_coin", "dropitem_bread" };
		for (int i = 0; i < 2; i++)
		{
			GameObject g = Prefab(items[i]);
			g.AddComponent<Collider>();
			g.AddComponent<UISprite>().spriteName = items[i];
			// m_type is the index into items: 0 for the coin, 1 for the bread.
			g.AddComponent<DropItem>().m_type = i;
		}

		// The weapon sets: the hero's clips under the names set_change_weapon builds.
		for (int n = 1; n <= 3; n++)
			for (int i = 0; i < 8; i++)
			{
				// Only the first eight clips are registered, ending with Heroskill_n. Heroskill02
				// and Heroskill03 have no suffix and are shared by every set. For n 2, the
				// resources are named like char/army/animation/Heroidle_2.
				SpriteAnimationClip clip = HeroClips(n)[i];
				Resources.Add("char/army/animation/" + clip.name, clip);
			}
		Resources.Add("data/hp", new Texture2D(64, 16));
	}

	/// <summary>The hero's clips; the weapon sets (n 1 to 3) carry the suffix, the train clip is
	/// Heroskill_n.</summary>
	static SpriteAnimationClip[] HeroClips(int n)
	{
		// n 0 gives the plain names (Heroidle). n 2 gives Heroidle_2, with the train clip named
		// Heroskill_2.
		string s = n > 0 ? "_" + n : string.Empty;
		// Heroskill02 fires StartSkill four times (0.2, 0.4, 0.6, 0.8 s). The tests count four
		// snd45 plays for that skill.
		return new[] {
			Clip("Heroidle" + s, 1, true),
			Clip("Heromove" + s, 1, true),
			Clip("Heroattack00" + s, 0.5f, false, "StartAttack", 0.25f, 0, "EndAttack", 0.5f, 0),
			Clip("Heroattack01" + s, 0.5f, false, "StartAttack", 0.25f, 1, "EndAttack", 0.5f, 0),
			Clip("Herodie" + s, 1, false, "EndDown", 1, 0),
			Clip("Heroskill00" + s, 0.8f, false, "StartSkill", 0.4f, 0, "EndSkill", 0.8f, 0),
			Clip("Heroskill01" + s, 0.8f, false, "StartSkill", 0.4f, 1, "EndSkill", 0.8f, 0),
			Clip("Heroskill_" + n, 1, false, "StartSkill", 0.5f, 5, "EndSkill", 1, 0),
			Clip("Heroskill02", 1.2f, false, "StartSkill", 0.2f, 2, "StartSkill", 0.4f, 2, "StartSkill", 0.6f, 2, "StartSkill", 0.8f, 2, "EndSkill", 1.2f, 0),
			Clip("Heroskill03", 1, false, "StartSkill", 0.5f, 3, "EndSkill", 1, 0),
		};
	}

	/// <summary>A clip; the events come as function name, time and int parameter.</summary>
	static SpriteAnimationClip Clip(string name, float length, bool loop, params object[] events)
	{
		var clip = new SpriteAnimationClip { name = name, length = length, loop = loop };
		// events must hold whole triples, or events[i + 1] runs past the end. The time goes
		// through Convert, so 1 and 0.5f both work. The third value is unboxed as int, so passing
		// a float there throws.
		for (int i = 0; i < events.Length; i += 3)
			clip.events.Add(new SpriteAnimationEvent { functionName = (string)events[i], time = Convert.ToSingle(events[i + 1]), intParameter = (int)events[i + 2] });
		return clip;
	}

	/// <summary>A sprite animation playing the first clip by itself.</summary>
	static void Animate(GameObject g, params SpriteAnimationClip[] clips)
	{
		SpriteAnimation anim = g.AddComponent<SpriteAnimation>();
		anim.clips.AddRange(clips);
		// An empty clips array throws here. The first clip given is the one that plays.
		anim.clip = clips[0];
	}

	static GameObject Prefab(string name, string tag = null)
	{
		GameObject g = Obj(name, null, tag);
		Resources.Add("prefabs/" + name, g);
		return g;
	}
}
