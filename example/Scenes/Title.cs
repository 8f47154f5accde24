using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 0, the logo.</summary>
	static void Logo()
	{
		GameLogo logo = State<GameLogo>("GameLogo");
		logo.m_snd = Sounds("logo", 1);
		logo.m_panel = Panel("Panel - Logo", Obj("UI Root", null, "MainUI"));
		Sprite("logo", logo.m_panel.gameObject, "logo");
	}

	/// <summary>Scene 1, the title: the prompt, the main menu (panel 0), options (1), the reset
	/// question (2) and more games (4); panel 3 is not used by the code.</summary>
	static void Title()
	{
		GameTitle title = State<GameTitle>("GameTitle");
		title.m_snd = Sounds("title", 1);
		title.m_bgm = Music("title_bgm");
		GameObject root = Obj("UI Root", null, "MainUI");
		title.m_txtAlice = Sprite("txtAlice", root, "title_alice");
		title.m_txtDefence = Sprite("txtDefence", root, "title_defence");
		title.m_pressanykey = Sprite("pressanykey", root, "pressanykey");
		title.m_mist = Array(2, i => Sprite("mist" + i, root, "mist"));
		// Screen.width and Screen.height are read once, when the scene is built, so the button
		// covers the screen size at that moment.
		Button("butTouchScreen", root, 0, 0, Screen.width, Screen.height);

		string[][] buttons = {
			new[] { "butPlay", "butOption", "butMoreGame" },
			new[] { "butSound", "butMusic", "butReset", "butBackToMain" },
			new[] { "butResetYES", "butResetNO" },
			new string[0],
			new[] { "butLinkMonkey", "butLinkLastHero", "butMoreExit" },
		};
		title.m_panel = Array(5, i => Panel("Panel - Title" + i, root));
		for (int i = 0; i < 5; i++)
			foreach (string name in buttons[i]) Button(name, title.m_panel[i].gameObject);
		title.m_hardmode = Sprite("hardmode", title.m_panel[0].gameObject, "hardmode");
		title.m_sound_on = Sprite("sound_on", title.m_panel[1].gameObject, "check_on");
		title.m_music_on = Sprite("music_on", title.m_panel[1].gameObject, "check_on");
		// Panels 3 and 4 start hidden. Panels 0 to 2 are left active as they were built.
		title.m_panel[3].gameObject.SetActiveRecursively(false);
		title.m_panel[4].gameObject.SetActiveRecursively(false);
	}

	/// <summary>The quit alert prefab (prefabs/alertwindow).</summary>
	static void TitleAssets()
	{
		GameObject alert = Obj("alertwindow");
		GameObject panel = Panel("Panel - AlertWindow", alert).gameObject;
		Label("strComment", panel);
		foreach (string name in new[] { "butAlertYES", "butAlertNO" })
		{
			// Each alert button is a sprite named after itself, given a Collider and its own
			// AlertWindow.
			GameObject button = Sprite(name, panel, name).gameObject;
			button.AddComponent<Collider>();
			button.AddComponent<AlertWindow>();
		}
		Resources.Add("prefabs/alertwindow", alert);
	}
}
