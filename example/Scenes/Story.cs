using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 6, the prologue: four pages (the first shown), the text, the black screen and the
	/// fade over them, and the skip button.</summary>
	static void Prologue()
	{
		GamePrologue state = State<GamePrologue>("GamePrologue");
		state.m_panel = StoryPanel();
		GameObject panel = state.m_panel.gameObject;
		state.m_sprite = Array(4, i => Sprite("page" + i, panel, "prologue0" + i));
		for (int i = 1; i < 4; i++) state.m_sprite[i].gameObject.active = false;
		state.m_blackscreen = Sprite("blackscreen", panel, "black");
		state.m_blackscreen.gameObject.active = false;
		state.m_text = Label("txtStory", panel);
		state.m_blackfade = Sprite("blackfade", panel, "black");
		state.m_bgm = Music("prologue");
		state.m_snd = Sounds("button", 1);
		Button("butSkip", panel, 400, 0, 80, 40);
	}

	/// <summary>Scene 5, the ending: six images (the first shown, 1-4 switched on at their step, 5 the
	/// hard-mode notice), the end text and the hard-mode label.</summary>
	static void Ending()
	{
		GameEnding state = State<GameEnding>("GameEnding");
		state.m_panel = StoryPanel();
		GameObject panel = state.m_panel.gameObject;
		state.m_ending = Array(6, i => Sprite("ending" + i, panel, "ending0" + i));
		for (int i = 1; i < 6; i++) state.m_ending[i].gameObject.active = false;
		state.m_endtext = Sprite("endtext", panel, "endtext");
		state.m_endtext.gameObject.active = false;
		state.m_txtHardmode = Label("txtHardmode", panel, "Hard mode is open.");
		state.m_txtHardmode.gameObject.active = false;
		state.m_bgm = Music("ending");
	}

	/// <summary>The UI root tagged MainUI with the scene's panel.</summary>
	static UIPanel StoryPanel()
	{
		return Panel("Panel", Obj("UI Root", null, "MainUI"));
	}
}
