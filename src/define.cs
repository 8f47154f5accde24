/*
 * Holds the game's settings and progress in static fields, with a lazily created singleton whose
 * constructor swaps the 480x320 defaults for the real screen size and gives the first skill, army,
 * head and selection entries level 1. Instance methods save and load those fields through
 * PlayerPrefs. They also provide helpers for NGUI sprites, colliders, clamping, angles, texture
 * drawing and audio gated by the sound and music flags.
 */
using UnityEngine;
using System;

public class define  {
	private static define m_instance;
	
	public static bool debug = false;
	
	public static int app_idnr = 0;
	public static int screenwidth = 480;
	public static int screenheight = 320;
	
	/// <summary>
	/// Until Instance is first read, these derive from the 480x320 defaults: half sizes 240 and
	/// 160, ratios 1.
	/// </summary>
	public static int screenhalfx = screenwidth/2;
	public static int screenhalfy = screenheight/2;
	public static float ratiox = screenwidth/480.0f;
	public static float ratioy = screenheight/320.0f;
	
	public static int _ispurchase = 0;
	
	public static int _viarate = 1;
	public static int _isreview = 0;
	public static int _prologue = 0;
	public static int _hard = 0;
	public static int _mhp = 100;
	public static int _satk = 9;
	public static int _gatk = 5;
	public static float _recoveryhp = 2.5f;
	public static int _coin = 0;
	public static int _stageno = 0;
	/// <summary>
	/// The array lengths must match the loop bounds in save_information and read_information: 7,
	/// 10, 4 and 5, plus two fixed entries each for weapons and skills.
	/// </summary>
	public static int[] _alice_skillLv = new int[7];
	public static int[] _alice_weapon_buy = new int[2];
	public static int[] _armyLv = new int[10];
	public static int[] _headLv = new int[4];
	public static int[] _selected_army = new int[5];
	public static int[] _selected_skill = new int[2];
	
	public static string _debugtext1;
	public static string _debugtext2;
	
	public static bool _enablesound = true;
	public static bool _enablemusic = true;
	
	private Rect	m_rect0 = new Rect();
	private Rect	m_coods = new Rect();
	/// <summary>
	/// Screen values are sampled once, here. For example, on a 960x640 screen ratiox and ratioy
	/// both become 2.0 and the half sizes become 480 and 320.
	/// </summary>
	private define()
	{
		screenwidth = Screen.width;
		screenheight = Screen.height;
		screenhalfx = screenwidth/2;
		screenhalfy = screenheight/2;
		ratiox = screenwidth/480.0f;
		ratioy = screenheight/320.0f;
		
		_alice_skillLv[0] = _alice_skillLv[1] = _alice_skillLv[2] = 1;
		_armyLv[0] = 1;
		_headLv[0] = 1;
		
		_selected_army[0] = 1;
		_selected_skill[0] = 1;
	}
	
	public static define Instance
	{
	    get 
	    {
	        // Built on first access, so static fields keep their initializer values until
	        // something reads Instance.
	        if (define.m_instance == null) 
	        {
	            define.m_instance = new define();
	        }
	        
	        return define.m_instance;
	    }
	}
	
	/// <summary>
	/// Uses the first UISprite and the first UIFilledSprite found under the slider as the
	/// background and foreground.
	/// </summary>
	public void set_image_NGUISlider( UISlider slider, string background, string foreground )
	{
		UISprite back = slider.GetComponentInChildren<UISprite> ();
		back.spriteName = background;
		back.MakePixelPerfect();
		
		UIFilledSprite fore = slider.GetComponentInChildren<UIFilledSprite> ();
		fore.spriteName = foreground;
		fore.MakePixelPerfect();
	}
	
	public void set_image_NGUIImageButton( UIImageButton button, string normal, string pressed )
	{
		button.normalSprite = normal;
		// Hover reuses the normal sprite, so hovering shows no change.
		button.hoverSprite = normal;
		button.pressedSprite = pressed;
		
		button.target.spriteName = normal;
		button.target.MakePixelPerfect();
	}
	
	public void set_collider( GameObject obj, bool enable )
	{
		Collider[] ret = obj.GetComponentsInChildren<Collider>();
		foreach(Collider col in ret)
		{
			col.enabled = enable;
		}
	}
	
	public void set_active_collider( GameObject obj, bool enable )
	{
		// Activates or deactivates the whole hierarchy, then sets every child collider to match.
		obj.SetActiveRecursively( enable );
		
		set_collider( obj, enable );
	}
	
	public float increase_clamp( float fvalue, float min, float max, float increasevalue )
	{
		// The increase may be negative. Example: fvalue 0.9, min 0, max 1, increase 0.25 gives
		// 1.15, clamped to 1.
		fvalue += increasevalue;
		if(fvalue < min)fvalue = min;
		if(fvalue > max)fvalue = max;
		
		return fvalue;
	}
	
	public void save_option()
	{
		PlayerPrefs.SetInt( "viarate", _viarate );
		// Booleans are stored as 1 or 0; read_option treats only 1 as on.
		PlayerPrefs.SetInt( "enablesound", _enablesound ? 1 : 0 );
		PlayerPrefs.SetInt( "enablemusic", _enablemusic ? 1 : 0 );
	}
	
	public void save_information()
	{
		PlayerPrefs.SetInt( "review", _isreview );
		PlayerPrefs.SetInt( "prologue", _prologue );
		PlayerPrefs.SetInt( "hard", _hard );		
		PlayerPrefs.SetInt( "mhp", _mhp );
		PlayerPrefs.SetInt( "satk", _satk );
		PlayerPrefs.SetInt( "gatk", _gatk );
		PlayerPrefs.SetFloat( "recoveryhp", _recoveryhp );
		PlayerPrefs.SetInt ( "coin", _coin );
		PlayerPrefs.SetInt( "stageno", _stageno );
		PlayerPrefs.SetInt( "ispurchase", _ispurchase );
		PlayerPrefs.SetInt( "alice_weapon_buy0", _alice_weapon_buy[0] );
		PlayerPrefs.SetInt( "alice_weapon_buy1", _alice_weapon_buy[1] );
		PlayerPrefs.SetInt( "selected_skill0", _selected_skill[0] );
		PlayerPrefs.SetInt( "selected_skill1", _selected_skill[1] );
		
		for (int i = 0; i < 7; i++) {
			// The {0:00} format pads the index to two digits, giving keys alice_skillLv00 to
			// alice_skillLv06.
			PlayerPrefs.SetInt( string.Format("alice_skillLv{0:00}", i), _alice_skillLv[i] );
		}
		
		for (int i = 0; i < 10; i++) {
			PlayerPrefs.SetInt( string.Format("armyLv{0:00}", i), _armyLv[i] );
		}
		
		for (int i = 0; i < 4; i++) {
			PlayerPrefs.SetInt( string.Format("headLv{0:00}", i), _headLv[i] );
		}
		
		for (int i = 0; i < 5; i++) {
			PlayerPrefs.SetInt( string.Format("selected_army{0:00}", i), _selected_army[i] );
		}
	}
	
	public void read_option()
	{
		// Missing keys default to 1, so vibration, sound and music start on for a fresh install.
		_viarate = PlayerPrefs.GetInt( "viarate", 1 );
		int is_sound = PlayerPrefs.GetInt( "enablesound", 1 );
		_enablesound = is_sound == 1 ? true : false;
		int is_music = PlayerPrefs.GetInt( "enablemusic", 1 );
		_enablemusic = is_music == 1 ? true : false;
	}
	
	public void read_information()
	{
		_isreview = PlayerPrefs.GetInt( "review", 0 );
		_prologue = PlayerPrefs.GetInt( "prologue", 0 );
		_hard = PlayerPrefs.GetInt( "hard", 0 );
		_mhp = PlayerPrefs.GetInt( "mhp", 100 );
		_satk = PlayerPrefs.GetInt( "satk", 9 );
		_gatk = PlayerPrefs.GetInt( "gatk", 5 );
		_recoveryhp = PlayerPrefs.GetFloat( "recoveryhp", 2.5f );
		_coin = PlayerPrefs.GetInt ( "coin", 0 );
		_stageno = PlayerPrefs.GetInt( "stageno", 0 );
		_ispurchase = PlayerPrefs.GetInt( "ispurchase", 0 );
		_alice_weapon_buy[0] = PlayerPrefs.GetInt( "alice_weapon_buy0", 0 );
		_alice_weapon_buy[1] = PlayerPrefs.GetInt( "alice_weapon_buy1", 0 );
		_selected_skill[0] = PlayerPrefs.GetInt( "selected_skill0", 1 );
		_selected_skill[1] = PlayerPrefs.GetInt( "selected_skill1", 0 );
		
		for (int i = 0; i < 7; i++) {
			_alice_skillLv[i] = PlayerPrefs.GetInt( string.Format("alice_skillLv{0:00}", i), 0 );
		}
		
		for (int i = 0; i < 10; i++) {
			_armyLv[i] = PlayerPrefs.GetInt( string.Format("armyLv{0:00}", i), 0 );
		}
		
		for (int i = 0; i < 4; i++) {
			_headLv[i] = PlayerPrefs.GetInt( string.Format("headLv{0:00}", i), 0 );
		}
		
		// A zero first entry means the key was missing or saved as 0, so the starting levels from
		// the constructor are restored.
		if(_alice_skillLv[0] == 0) {
			_alice_skillLv[0] = _alice_skillLv[1] = _alice_skillLv[2] = 1;
		}
		
		if(_armyLv[0] == 0) {
			_armyLv[0] = 1;
		}
		
		if(_headLv[0] == 0) {
			_headLv[0] = 1;
		}
		
		for (int i = 0; i < 5; i++) {
			_selected_army[i] = PlayerPrefs.GetInt( string.Format("selected_army{0:00}", i), 0 );
		}
		
		if(_selected_army[0] == 0) {
			_selected_army[0] = 1;
		}
		
		if(_selected_skill[0] == 0) {
			_selected_skill[0] = 1;
		}
	}
	
	public float get_angle(float ax, float ay, float bx, float by)
	{
		// Returns atan2(cross, dot), a signed angle in radians between -pi and pi. Example:
		// a=(1,0), b=(0,1) gives cross -1 and dot 0, so -pi/2.
		return Mathf.Atan2(bx*ay-by*ax, bx*ax + by*ay);
	}
	
	public void DrawTextureWithTexCoords(Texture tex, float x, float y, float w, float h, float u, float v, float uw, float vw) 
	{
		float width = tex.width;
		float height = tex.height;
		
		m_rect0.Set( x, y, w, h );
		
		// v is measured from the texture's top, but GUI texture coordinates start at the bottom,
		// so the rectangle is flipped. Example: on a 256-high texture, v=0 and vw=64 give a y of
		// 192/256 = 0.75, the top quarter.
		m_coods.Set( u/width, (tex.height-(v+vw))/height, uw/width, vw/height );
		GUI.DrawTextureWithTexCoords( m_rect0, tex, m_coods, true );
	}
	
	public void PlayWave( AudioSource source, AudioClip clip )
	{
		// Volume is reset to full even when sound is off and nothing plays.
		source.volume = 1.0f;
		if(_enablesound)
		{
			source.PlayOneShot( clip );			
		}
	}
	
	public void PlayBGM( AudioSource source )
	{
		if(_enablemusic)
		{
			source.Play();			
		}
		else
		{
			source.Pause();
		}
	}
	
	public int GetIndexFromString( string str, string token )
	{
		// TrimStart strips any leading characters found in token as a set, not as a prefix.
		// Example: ("army12", "army") leaves "12" and returns 12. A remainder that is not an
		// integer makes int.Parse throw.
		return int.Parse( str.TrimStart( token.ToCharArray() ) );
	}
}
