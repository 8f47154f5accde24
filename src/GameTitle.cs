/*
 * Runs the title screen. It fades in two title sprites, blinks a touch prompt, scrolls two mist
 * sprites, and sends button names from OnClickButtonUp to handlers that switch which of m_panel 0,
 * 1, 2 and 4 takes input. Settings and progress live in static fields on define. Awake loads them,
 * and the sound, music and reset handlers save them back. m_state moves from 0 to 1 to 2, and only
 * state 1 accepts the touch that enables panel 0.
 */
using UnityEngine;
using System;

public class GameTitle : GameBasic {

	public UISprite m_hardmode;

	public UISprite	m_txtAlice;
	public UISprite	m_txtDefence;
	public UISprite	m_pressanykey;

	public UIPanel[] m_panel;

	public UISprite	m_sound_on;
	public UISprite	m_music_on;

	public UISprite[] m_mist;

	private int	m_state;
	private float m_timer_pressanykey;

	public AudioSource m_bgm;
	public AudioClip[] m_snd;

	/// <summary>
	/// Each time focus returns, the full-screen resolution from define is applied again.
	/// </summary>
	void OnApplicationFocus(bool focus) {
		if(focus) {
			Screen.SetResolution(define.screenwidth, define.screenheight, true);
			Screen.fullScreen = true;
		}
	}

	/// <summary>
	/// Awake runs before Start, so the option flags and saved progress are loaded before the BGM
	/// starts and before the play button reads _stageno.
	/// </summary>
	void Awake() {
		define.Instance.read_option();
		define.Instance.read_information();
	}

	// Use this for initialization
	void Start () {

		define.Instance.PlayBGM(m_bgm);

		// All three sprites start invisible; states 0 and 1 reveal them.
		m_txtAlice.alpha = m_txtDefence.alpha = m_pressanykey.alpha = 0.0f;

		// Every panel is scaled by define's screen ratios.
		for(int i=0;i<m_panel.Length;i++) {
			m_panel[i].transform.localScale = new Vector3(define.ratiox,define.ratioy,1);
		}

		// Panels 0 to 2 are switched off here; panel 0 only comes back through onClickTouchScreen.
		define.Instance.set_active_collider(m_panel[0].gameObject, false);
		define.Instance.set_active_collider(m_panel[1].gameObject, false);
		define.Instance.set_active_collider(m_panel[2].gameObject, false);
	}
	
	// Update is called once per frame
	void Update () {

		switch(m_state) {
		case 0:
			// Alice's alpha drives both title sprites, and reaching full alpha moves the state to
			// 1.
			m_txtAlice.alpha = define.Instance.increase_clamp(m_txtAlice.color.a,0,1,Time.smoothDeltaTime*0.2f);
			m_txtDefence.alpha = m_txtAlice.alpha;

			if(m_txtAlice.color.a >= 1.0f) 
				m_state = 1;
			break;
		case 1:
			// The timer wraps every second, so the prompt shows for 0.6 s and hides for 0.4 s; at
			// 0.7 s it is hidden.
			m_timer_pressanykey += Time.smoothDeltaTime;
			if(m_timer_pressanykey >= 1.0f) m_timer_pressanykey = 0.0f;

			m_pressanykey.alpha = (m_timer_pressanykey < 0.6f)? 1.0f : 0.0f;
			break;
		}

		// The mist moves left in world units, but the wrap test reads local x: once that passes
		// -530, world x jumps back to 3.48.
		for(int i=0;i<2;i++) {
			Vector3 pos = m_mist[i].transform.position;
			pos.x -= Time.smoothDeltaTime * 0.05f;
			if(m_mist[i].transform.localPosition.x < -530) 
				pos.x = 3.48f;
			m_mist[i].transform.position = pos;
		}

		//	Alert open
		if(AlertWindow.m_alertobject == null && Input.GetKey(KeyCode.Escape))
			AlertWindow.create_alertviewWithType("Are you sure quit?",AlertWindow.AlertType.Alert_GameEnd);
	}

	void onClickGamePlay() {

		define.Instance.PlayWave(audio,m_snd[0]);

		// Only a save with no stage cleared, the prologue not yet seen and hard mode off counts as
		// a new game: progress is wiped and scene 6 plays the intro before play; any other save
		// goes straight to scene 2.
		if(define._stageno == 0 && define._prologue == 0 && define._hard == 0) {
			reset_gameinfo();
			AutoFade.LoadLevel(6,1.5f,1.5f,Color.black);
		}
		else {
			AutoFade.LoadLevel(2,1.5f,1.5f,Color.black);
		}
	}

	void onClickOption() {
		define.Instance.PlayWave(audio,m_snd[0]);
		define.Instance.set_active_collider(m_panel[0].gameObject, false);
		define.Instance.set_active_collider(m_panel[1].gameObject, true);

		// The toggle sprites mirror the loaded flags each time options open.
		m_sound_on.gameObject.active = define._enablesound;
		m_music_on.gameObject.active = define._enablemusic;
	}
	void onClickMoreGame() {
		define.Instance.PlayWave(audio,m_snd[0]);
		// Panel 0 is changed with set_collider rather than set_active_collider, and
		// onClickExitMoreGame reverses it the same way.
		define.Instance.set_collider(m_panel[0].gameObject, false);
		define.Instance.set_active_collider(m_panel[4].gameObject, true);
	}
	void onClickReset() {
		define.Instance.PlayWave(audio,m_snd[0]);
		define.Instance.set_collider(m_panel[1].gameObject, false);
		define.Instance.set_active_collider(m_panel[2].gameObject, true);
	}
	void onClickSound() {
		define._enablesound = !define._enablesound;
		m_sound_on.gameObject.active = define._enablesound;

		// The choice is saved at once, so it persists without leaving the screen.
		define.Instance.save_option();
	}
	void onClickMusic() {
		define.Instance.PlayWave(audio,m_snd[0]);

		define._enablemusic = !define._enablemusic;
		m_music_on.gameObject.active = define._enablemusic;
		define.Instance.save_option();

		// Pausing rather than stopping lets the music resume where it left off.
		if(define._enablemusic) m_bgm.Play();
		else m_bgm.Pause();
	}
	void onClickBackToMain() {
		define.Instance.PlayWave(audio,m_snd[0]);
		define.Instance.set_active_collider(m_panel[0].gameObject, true);
		define.Instance.set_active_collider(m_panel[1].gameObject, false);

		// The hard-mode sprite stays hidden while _hard is 0.
		if(define._hard == 0) {
			NGUITools.SetActive(m_hardmode.gameObject,false);
		}
	}

	/// <summary>
	/// Restores new-game values and saves them; since _stageno, _prologue and _hard become 0, the
	/// next play goes through scene 6.
	/// </summary>
	public static void reset_gameinfo() {
		GameRuns.m_regens.Clear();

		define._mhp = 100;
		define._satk = 9;
		define._gatk = 5;
		define._recoveryhp = 2.5f;
		define._coin = 0;
		define._stageno = 0;
		define._alice_weapon_buy[0] = 0;
		define._alice_weapon_buy[1] = 0;
		define._prologue = 0;
		define._hard = 0;

		for(int i=0;i<define._alice_skillLv.Length;i++) define._alice_skillLv[i] = 0;
		for(int i=0;i<define._armyLv.Length;i++) define._armyLv[i] = 0;
		for(int i=0;i<define._headLv.Length;i++) define._headLv[i] = 0;
		// After the clear, skills 0 and 1, army 0 and head 0 start at level 1.
		define._alice_skillLv[0] = define._alice_skillLv[1] = 1;
		define._armyLv[0] = 1;
		define._headLv[0] = 1;

		// Exactly five slots are cleared, then army 1 fills the first.
		for(int i=0;i<5;i++) define._selected_army[i] = 0;
		define._selected_army[0] = 1;
		define._selected_skill[0] = define._selected_skill[1] = 0;
		define.Instance.save_information();
	}
	/// <summary>
	/// Both answers close panel 2 and restore panel 1; only type 0 wipes progress.
	/// </summary>
	void onClickResetYESNO(int type) {
		define.Instance.PlayWave(audio,m_snd[0]);
		define.Instance.set_collider(m_panel[1].gameObject, true);
		define.Instance.set_active_collider(m_panel[2].gameObject, false);

		if(type == 0) reset_gameinfo();
	}

	void onClickTouchScreen() {

		// Taps during the fade-in or after the menu has opened are ignored.
		if(m_state == 1) {
			define.Instance.PlayWave(audio,m_snd[0]);
			// The touch button's collider is turned off so it cannot fire again.
			GameObject button = GameObject.Find("butTouchScreen");
			if(button != null) define.Instance.set_collider(button,false);
			m_pressanykey.gameObject.active = false;
			m_state = 2;

			define.Instance.set_active_collider(m_panel[0].gameObject, true);

			if(define._hard == 0) {
				NGUITools.SetActive(m_hardmode.gameObject,false);
			}
		}
	}

	/// <summary>
	/// type indexes a two-element array, so any value other than 0 or 1 throws.
	/// </summary>
	void onClickGameLink(int type) {
		int[]	id = {471780345,529024877};
		Application.OpenURL("http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id="+id[type]+"&mt=8");
	}

	void onClickExitMoreGame() {
		define.Instance.set_active_collider(m_panel[4].gameObject, false);
		define.Instance.set_collider(m_panel[0].gameObject, true);
	}

	public override void GUIGameEndMode_Destory() {
	}

	public override void did_fade_end() {

	}

	/// <summary>
	/// Names must match exactly; an unknown name does nothing.
	/// </summary>
	void OnClickButtonUp(string type) {

		if(type.CompareTo("butPlay") == 0) 
			onClickGamePlay();
		else if(type.CompareTo("butOption") == 0) 
			onClickOption();
		else if(type.CompareTo("butMoreGame") == 0) 
			onClickMoreGame();
		else if(type.CompareTo("butReset") == 0) 
			onClickReset();
		else if(type.CompareTo("butSound") == 0) 
			onClickSound();
		else if(type.CompareTo("butMusic") == 0) 
			onClickMusic();
		else if(type.CompareTo("butBackToMain") == 0) 
			onClickBackToMain();
		else if(type.CompareTo("butResetYES") == 0) 
			onClickResetYESNO(0);
		else if(type.CompareTo("butResetNO") == 0) 
			onClickResetYESNO(1);
		else if(type.CompareTo("butTouchScreen") == 0) 
			onClickTouchScreen();
		else if(type.CompareTo("butLinkMonkey") == 0) 
			onClickGameLink(0);
		else if(type.CompareTo("butLinkLastHero") == 0) 
			onClickGameLink(1);
		else if(type.CompareTo("butMoreExit") == 0) 
			onClickExitMoreGame();
	}
	void OnClickButtonDown(string type) {
	}
	void OnActivate(UICheckbox check) {
	}
}
