/*
 * Runs one battle stage: it loads the mob, army and wave tables, spawns enemies from the current
 * wave, lets the player spend bread points on armies and skills, and decides when the stage is won
 * or lost. Awake reads the saved options and levels, fills the static data lists and sets the
 * bread cap. Start builds the gauges and buttons, counts every enemy the stage will produce,
 * places defenders and fills the inactive prefab pool that find_charobj reuses. Update moves
 * m_state from BReady to BRun after one second, and in BRun it drives all the timers. Button
 * presses arrive through OnClickButtonUp. die_actor, set_damage_home, taking_item, set_gameover
 * and didEndOffWithAni have no caller here, and Unity's SendMessage can reach them by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameRuns : GameBasic {

	/// <summary>
	/// Used in two places: as the reward step for gold on hard difficulty, and as the stage number
	/// at which onClickClearFailedNext goes to the final scene.
	/// </summary>
	private const int LAST_WAVE	= 50;
	
	#region [ enum - GameState ]
	public enum GameState
	{
		BReady  	=   0   ,   // 게임 준비중
		BRun		    ,   // 게임 활성화
		BPause		    ,   // 정지 상태
		BFailed		    ,   // 실패 상태
		BGameClear	        // 성공 상태
	}
	#endregion

	#region [ list Variables ]
	/// <summary>
	/// Start fills this list with every object tagged "touchException", and OnDestroy clears it
	/// together with m_offwith and m_prefabs.
	/// </summary>
	public static List<GameObject> 			m_touchexception;
	/// <summary>
	/// Set when a rush wave starts. Update keeps it centred on screen until didEndOffWithAni sets
	/// it back to null.
	/// </summary>
	public static GameObject				m_offwith;
	
	/// <summary>
	/// These flags are 1 while a clone of army04, army06, army07 or army09 exists in the scene.
	/// They are refreshed every BRun frame and keep the create button for that kind hidden while
	/// one of them is alive.
	/// </summary>
	public static int						m_no4Enable;
	public static int						m_no6Enable;
	public static int						m_no7Enable;
	public static int						m_no9Enable;

	/// <summary>
	/// Pool of instantiated characters and drop items. find_charobj hands out an inactive entry
	/// whose name matches, or adds a new instance.
	/// </summary>
	public static  List<GameObject>			m_prefabs;
	/// <summary>
	/// Bread cost of each army kind, indexed by selected army minus 1. For example, selected army 3
	/// means kind 2, which costs 15.
	/// </summary>
	private int[]							m_spendOfBread		= new int[]{	5,	10,	15,	10,	20,
		                                                                        30,	40,	55,	45,	65};
	/// <summary>
	/// Seconds an army slot takes to fill its cooldown, indexed by kind. Kind 0 takes 3 s.
	/// </summary>
	private float[] 						m_speedOfGageArmy	= new float[]{	3.0f, 4.0f, 4.5f, 5f, 6f, 
		                                                                        5.5f, 7f, 7.0f, 6f, 7f};
	/// <summary>
	/// Bread cap for bread levels 0 to 3. m_breaduppoint below gives the cost of upgrading from
	/// each level, and level 3 is never upgraded because Update checks m_breadLv &lt; 3.
	/// </summary>
	private int[]							m_breadmaxpoint		= new int[]{	50, 75, 100, 125};
	private int[]							m_breaduppoint		= new int[]{	30, 50, 70, 100};
	
	/// <summary>
	/// Seconds a skill gauge takes to fill, indexed by selected skill minus 1. For example, skill 3
	/// takes 18 s.
	/// </summary>
	private float[]							m_speedOfGageSkill	= new float[]{	8f,	10f, 18f, 23f, 30f, 45f};

	public AudioClip[]						m_snd;
	public AudioSource						m_bgm;
	public AudioClip[]						m_bgmclip;

	public UIImageButton[]					m_butCreateArmys;
	public UILabel							m_labelBreadLv;
	public UILabel							m_labelBreadPoint;
	public UISlider[]						m_sliderArmys;
	public UIPanel[]						m_panels;
	public UISprite[]						m_gageBack;
	public UISlider[]						m_gageSlider;
	public UIAnchor							m_upgradebread;
	public UISlider[]						m_sliderSkills;
	public UIImageButton[] 					m_butSkills;
	public UIImageButton					m_butUpgradeBread;
	public UISprite 						m_sound_on;
	public UISprite 						m_music_on;
	public UILabel							m_labelFailedCollected;
	public UILabel[]						m_labelSuccess;

	public GameObject[]						m_headquarter;
	public UISprite							m_heroarrive;
	public UILabel							m_txtEnemyPer;
	public UILabel							m_txtWave;
	public UISprite							m_wavespr;
	
	private int								m_housechp;
	private int								m_housemhp;
	/// <summary>
	/// World position of the house. OnGUI projects it to the screen to draw the house health bar.
	/// </summary>
	private Vector3							_housepos = new Vector3(50f, 1670f, 0);

	/// <summary>
	/// Starts at 0 and becomes 1 on the first rush in normal mode, so the hero timer is started
	/// only once per stage.
	/// </summary>
	private int								m_heroappear;
	
	/// <summary>
	/// The kill count over the total count gives the percentage shown in m_txtEnemyPer.
	/// </summary>
	private int								m_mobkillcount;
	private int								m_mobtotalcount;
	
	/// <summary>
	/// One bread point is added each time m_cPointBreadTimer passes m_maxPointBreadTime, which is
	/// 40 divided by the cap. An empty bar therefore fills in about 40 s at every level. At level 0
	/// the cap is 50 and a point comes every 0.8 s.
	/// </summary>
	private int								m_maxPointBread;
	private int								m_cPointBread;
	private float							m_cPointBreadTimer;
	private float							m_maxPointBreadTime;
	
	/// <summary>
	/// This timer only runs while the wave queue is empty and no Mob-tagged objects remain, and it
	/// is never reset, so the stage clears 3 s of such frames in total.
	/// </summary>
	private float 							m_clearwaittimer;
	
	/// <summary>
	/// m_takeGold counts gold from pickups only. m_cTotalGold also includes the clear reward and is
	/// added to the saved coins on leaving.
	/// </summary>
	private int								m_cTotalGold;
	private int								m_takeGold;
	
	/// <summary>
	/// Row 0 holds the elapsed cooldown and row 1 the full cooldown, for each of the five army
	/// slots.
	/// </summary>
	private float[,] 						m_timerCreateArmys 	= new float[2,5];
	private float							m_defaulttimer;
	
	/// <summary>
	/// Awake sets this to 10, so if the stage's regen time is under 10 s the first enemy appears on
	/// the first BRun frame.
	/// </summary>
	private float							m_mobtimer;
	/// <summary>
	/// Counts down in BGameClear. set_gameclear sets it to 4 when armies play their victory, and
	/// set_gameclear is sent to the player when it reaches 0.
	/// </summary>
	private float							m_cleartimer;

	/// <summary>
	/// Limits the rush check in Update to about once every 0.1 s.
	/// </summary>
	private float							m_check_addwartimer;
	
	/// <summary>
	/// For each skill slot, these hold the elapsed gauge time and the remaining time of the
	/// button's scale pulse.
	/// </summary>
	private float[]							m_timer_skillgage	    = new float[2];
	private float[]							m_timer_skillbutscale	= new float[2];
	
	/// <summary>
	/// The static lists outlive scene loads. The read_* methods return early when a list is already
	/// filled, so each table is parsed only once.
	/// </summary>
	public static List<_Mob>				m_mobs				= new List<_Mob>();
	public static List<_Mob>				m_arms				= new List<_Mob>();
	public static List<_Regen>				m_regens			= new List<_Regen>();
	/// <summary>
	/// Working copy of the current wave. Update removes its entries as enemies spawn and sets boss
	/// to 0 once the boss appears, and these changes never touch m_regens.
	/// </summary>
	private _Regen							m_regen;

	private float							m_timer_heroarrive;

	/// <summary>
	/// Queue of rush wave numbers, 1-based, that replace m_regen in order once the current wave
	/// runs out.
	/// </summary>
	private List<int>						m_rushno			= new List<int>();
	
	/// <summary>
	/// Static, so other classes can read the stage state without a reference to this object. Awake
	/// resets it because a static value survives a scene reload.
	/// </summary>
	public static GameState					m_state				= GameState.BReady;
	
	private int								m_breadLv;
	
	private GameObject						m_player;

	private float							_wavewaittime;

	/// <summary>
	/// Id counter for spawned characters. It starts at 11, is used and then incremented twice per
	/// spawn, and wraps back to 11 at 20000.
	/// </summary>
	private static int						m_enemycount		= 11;
	#endregion
	
	#region - override methws
	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			// Fullscreen at the configured size is re-applied whenever the app regains focus.
			Screen.SetResolution(define.screenwidth, define.screenheight, true);
			Screen.fullScreen = true;
		}
	}
	
	void Awake() 
	{
		// A new pool is created here because the static list was set to null by the previous
		// OnDestroy. prepare_resources and find_charobj depend on it.
		m_prefabs = new List<GameObject>();
		
		m_no4Enable = GameObject.Find("army04(Clone)") != null ? 1 : 0;
		m_no6Enable = GameObject.Find("army06(Clone)") != null ? 1 : 0;
		m_no7Enable = GameObject.Find("army07(Clone)") != null ? 1 : 0;
		m_no9Enable = GameObject.Find("army09(Clone)") != null ? 1 : 0;
		
		m_state		= GameState.BReady;
		
		m_mobtimer			= 10f;
		
		// These loads fill _selected_army, _headLv and _stageno, which are read below.
		define.Instance.read_option();
		define.Instance.read_information();
	
		m_player = GameObject.Find("Player");
		
		// Only slots that hold an army get a cooldown. Empty slots keep 0/0, but Start deactivates
		// their sliders, so Update never divides by that zero.
		for(int i=0; i<5; i++)
		{
			if(define._selected_army[i] > 0)
			{
				m_timerCreateArmys[0,i]		= 0;
				m_timerCreateArmys[1,i] 	= m_speedOfGageArmy[define._selected_army[i]-1];
			}
		}
		
		// The bread level comes from _headLv[3] minus 1 and is clamped at 0, so a value of 0 or 1
		// both give level 0 with a cap of 50.
		m_breadLv = define._headLv[3]-1;
		if(m_breadLv<0)	m_breadLv = 0;
		m_maxPointBread = m_breadmaxpoint[ m_breadLv ];
		m_maxPointBreadTime = 40f / m_maxPointBread;
		
		m_housechp = m_housemhp = GameRoom.get_pointHead(define._headLv[0]);
		
		// The stage index is shown 1-based, so stage 0 displays "1".
		m_txtWave.text 		= string.Empty + (define._stageno+1);
		
		read_monsterinfo(m_mobs);
		read_armysinfo(m_arms);
	}
	
	void OnDestroy()
	{
		m_touchexception	= null;
		m_offwith 			= null;
		m_prefabs 			= null;
	}
	
	/// <summary>
	/// prepare variables for playing
	/// </summary>
	void Start()
	{
		define.Instance.PlayBGM(m_bgm);
		m_touchexception = new List<GameObject>();
		GameObject[] obs = GameObject.FindGameObjectsWithTag("touchException");
		foreach(GameObject ob in obs)
		{
			m_touchexception.Add(ob);
		}
		
		for(int i=0; i<5; i++)
		{
			m_panels[i].transform.localScale 	= new Vector3(define.ratiox, define.ratioy, 1f);
		}

		m_gageSlider[m_breadLv].sliderValue	= 0;
		
		NGUITools.SetActive( m_upgradebread.gameObject, false );
		NGUITools.SetActive( m_butUpgradeBread.gameObject, false );
		
		set_labeltext();
		m_regen			= null;
		m_regen			= new _Regen();
	
		// The enemy total covers the stage's own wave and boss plus every nonzero rush wave and
		// its boss. For example, a 20-enemy wave with a boss and one 15-enemy rush without a boss
		// gives 36.
		read_regeninfos(m_regens);
		copy_regen(m_regens[ define._stageno ], m_regen);
		m_mobtotalcount	+= m_regen.arrays.Count;
		if(m_regen.boss > 0)	m_mobtotalcount++;
		for(int i=0; i<3; i++)
		{
			if(m_regen.rushno[i] > 0)
			{
				m_rushno.Add( m_regen.rushno[i] );
				_Regen reg	= new _Regen();
				// Rush numbers are 1-based, so rush 3 reads m_regens[2]. The temporary copy is
				// used only for counting.
				copy_regen( m_regens[ m_regen.rushno[i]-1 ], reg );
				m_mobtotalcount += reg.arrays.Count;
				if(reg.boss > 0)	m_mobtotalcount++;
				reg 		= null;
			}
		}
		
		// army gage setting
		for(int i=0; i<5; i++)
		{
			m_sliderArmys[i].sliderValue	= 0;
			NGUITools.SetActive( m_butCreateArmys[i].gameObject, false );
			if(define._selected_army[i] > 0)
			{
				// Sprite names come from the army number. Selected army 3 gives "army03_2" and
				// "army03_3" for the button, and "army03_1" for the slider back.
				string spr1 = string.Format("army{0:00}_2", define._selected_army[i]);
				string spr2 = string.Format("army{0:00}_3", define._selected_army[i]);
				define.Instance.set_image_NGUIImageButton(m_butCreateArmys[i], spr1, spr2);
	
				UISprite 			back			= m_sliderArmys[i].GetComponentInChildren<UISprite>();
				back.spriteName	= string.Format("army{0:00}_1", define._selected_army[i]);
				UIFilledSprite		fore			= m_sliderArmys[i].GetComponentInChildren<UIFilledSprite>();
				fore.spriteName	= spr1;
			}
			else
			{
				NGUITools.SetActive( m_sliderArmys[i].gameObject, false );
			}
		}
		
		for(int i=0; i<2; i++)
		{
			m_sliderSkills[i].sliderValue 	= 0;
			if(define._selected_skill[i] > 0)
			{
				// Sprite names use the skill number minus 1, so selected skill 1 gives "skill00"
				// and "skill00_1".
				int idx = define._selected_skill[i]-1;
				define.Instance.set_image_NGUISlider(m_sliderSkills[i], string.Format("skill{0:00}_1", idx), string.Format("skill{0:00}", idx));
				define.Instance.set_image_NGUIImageButton(m_butSkills[i], string.Format("skill{0:00}", idx), string.Format("skill{0:00}_1", idx));
			}
			else
			{
				NGUITools.SetActive( m_sliderSkills[i].gameObject, false );
			}
			// Every skill button starts hidden. Update shows a button when its gauge is full.
			NGUITools.SetActive( m_butSkills[i].gameObject, false );
		}
		
		NGUITools.SetActive( m_gageBack[ m_breadLv ].gameObject, true );
		NGUITools.SetActive( m_gageSlider[ m_breadLv ].gameObject, true );
		
		setup_defencer();
		prepare_resources();
		AutoFade.Instance.stop_loading();

		m_txtEnemyPer.text		= string.Format("{0}%", (int)((float)m_mobkillcount/(float)m_mobtotalcount*100));
	}
	
	/// <summary>
	/// Prepare the resources.
	/// </summary>
	void prepare_resources()
	{
		// Pre-instantiates one inactive copy of each selected army, mob00 to mob13, and the coin
		// and bread drops. The army prefab number is the selected army minus 1, which matches the
		// kind that create_army loads.
		for(int i=0; i<5; i++)
		{
			if(define._selected_army[i] > 0)
			{
				GameObject ob = Instantiate( Resources.Load(string.Format("prefabs/army{0:00}", define._selected_army[i]-1)) ) as GameObject;
				ob.active = false;
				m_prefabs.Add(ob);
			}
		}
		
		for(int i=0; i<14; i++)
		{
			GameObject ob = Instantiate( Resources.Load(string.Format("prefabs/mob{0:00}", i)) ) as GameObject;
			ob.active = false;
			m_prefabs.Add(ob);
		}
		GameObject ob2 = ((GameObject)Instantiate( Resources.Load("prefabs/dropitem_coin") ));
		ob2.active = false;
		m_prefabs.Add(ob2);
		GameObject ob3 = ((GameObject)Instantiate( Resources.Load("prefabs/dropitem_bread") ));
		ob3.active = false;
		m_prefabs.Add(ob3);
	}
	
	/// <summary>
	/// Appends the source entries to regen.arrays without clearing it first. Callers pass a fresh
	/// _Regen, and because the copy has its own list, removing entries from it leaves the source
	/// intact.
	/// </summary>
	public static void copy_regen(_Regen src, _Regen regen)
	{
		for(int i=0; i<src.arrays.Count; i++)
			regen.arrays.Add(src.arrays[i]);
		
		regen.idx					= src.idx;
		regen.boss					= src.boss;
		regen.chpup					= src.chpup;
		regen.atkup					= src.atkup;
		regen.rushno[0]				= src.rushno[0];
		regen.rushno[1]				= src.rushno[1];
		regen.rushno[2]				= src.rushno[2];
		regen.totalcount			= src.totalcount;
		regen.time					= src.time;
	}
	
	/// <summary>
	/// Wall defender slot i is filled when _headLv[1] &gt; 2i. For example, a value of 3 fills
	/// slots 0 and 1. A value of _headLv[2] above 0 adds one defender at (320, 1606), and above 2
	/// adds another.
	/// </summary>
	void setup_defencer()
	{
		Vector3[]	pos		= {
			new Vector3(578, 1068, 0), new Vector3(533, 1068, 0), new Vector3(268, 1075, 0), new Vector3(215, 1075, 0),
		};
		
		for(int i=0; i<4; i++)
		{
			if(define._headLv[1] > (i*2))
			{
				GameObject obs		= Instantiate( Resources.Load("prefabs/defencer"), pos[i], Quaternion.identity ) as GameObject;
				obs.SendMessage("initialize", 0, SendMessageOptions.DontRequireReceiver);
				obs.SendMessage("set_depth", 280, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(define._headLv[2] > 0)
		{
			GameObject obs		= Instantiate( Resources.Load("prefabs/defencer"), new Vector3(320, 1606, 0), Quaternion.identity ) as GameObject;
			obs.SendMessage("initialize", 1, SendMessageOptions.DontRequireReceiver);
		}
		if(define._headLv[2] > 2)
		{
			GameObject obs		= Instantiate( Resources.Load("prefabs/defencer"), new Vector3(408, 1070, 0), Quaternion.identity ) as GameObject;
			obs.SendMessage("initialize", 1, SendMessageOptions.DontRequireReceiver);
			obs.SendMessage("set_depth", 280, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	/// <summary>
	/// The grid is indexed [column, row] and row 0 is the header. With row indices 0 to 10 the
	/// upper bound is 10 and Len is 9, so rows 1 to 8 are read. Each mob's list position is the
	/// index that create_enemy uses as its kind.
	/// </summary>
	public static void read_monsterinfo(List<_Mob> mobs)
	{
		if(mobs.Count > 0)	return;
		TextAsset textAsset		= (TextAsset)Resources.Load("data/mob00");
		string[,] grid			= CSVReader.SplitCsvGrid(textAsset.text);

		int	Len					= grid.GetUpperBound(1)-1;
		for(int i=1; i < Len; i++)
		{
			_Mob	mob			= new _Mob();
			mob.idx				= int.Parse(grid[0,i]);
			mob.name			= grid[1,i];
			mob.movespeed		= int.Parse(grid[2,i]);
			mob.range			= int.Parse(grid[3,i]);
			mob.delaytime		= float.Parse(grid[4,i]);
			mob.atk				= int.Parse(grid[5,i]);
			mob.hp				= int.Parse(grid[6,i]);
			mob.takegold		= int.Parse(grid[7,i]);
			mob.takefood		= int.Parse(grid[8,i]);
			mob.blowed			= int.Parse(grid[9,i]);
			mob.blowatk			= int.Parse(grid[10,i]);
			mobs.Add( mob );
		}
		
		grid		= null;
		textAsset	= null;
	}
	
	/// <summary>
	/// The army table has the same layout without the gold and food columns, so blowed and blowatk
	/// are read from columns 7 and 8.
	/// </summary>
	public static void read_armysinfo(List<_Mob> arms)
	{
		if(arms.Count > 0)	return;
		TextAsset textAsset		= (TextAsset)Resources.Load("data/army00");
		string[,] grid			= CSVReader.SplitCsvGrid(textAsset.text);

		int	Len					= grid.GetUpperBound(1)-1;
		for(int i=1; i < Len; i++)
		{
			_Mob	mob			= new _Mob();
			mob.idx				= int.Parse(grid[0,i]);
			mob.name			= grid[1,i];
			mob.movespeed		= int.Parse(grid[2,i]);
			mob.range			= int.Parse(grid[3,i]);
			mob.delaytime		= float.Parse(grid[4,i]);
			mob.atk				= int.Parse(grid[5,i]);
			mob.hp				= int.Parse(grid[6,i]);
			mob.blowed			= int.Parse(grid[7,i]);
			mob.blowatk			= int.Parse(grid[8,i]);
			arms.Add( mob );
		}
		
		grid		= null;
		textAsset	= null;
	}
	
	/// <summary>
	/// Column 1 holds "code=count" pairs joined by "_", and each pair is expanded into count copies
	/// of code. For example, "3=2_5=1" becomes [3, 3, 5]. Rows whose column 1 has no pairs are not
	/// added, which shifts the list positions used by _stageno and rushno.
	/// </summary>
	public static void read_regeninfos(List<_Regen> regens)
	{
		if(regens.Count > 0)	return;
		string filename			= define._hard==0 ? "data/world" : "data/world_hard";
		TextAsset textAsset		= (TextAsset)Resources.Load(filename);
		string[,] grid			= CSVReader.SplitCsvGrid(textAsset.text);

		int	Len					= grid.GetUpperBound(1)-1;
		for(int i=1; i < Len; i++)
		{
			_Regen	reg			= new _Regen();
			
			char[] separator 	=	new char[]{'_'};
			string[] data   	=	grid[1,i].Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
			
			int length 			= 	data.GetLength(0);
			
			if( length > 0 )
			{
				char[] separatorM 	=	new char[]{'='};
				
				for( int di = 0; di < length; di++ )
				{			
					string[] dataM   	=	data[di].Split(separatorM, System.StringSplitOptions.RemoveEmptyEntries);
					
					int mobcode			=	int.Parse(dataM[0]);
					int mobcount		=	int.Parse(dataM[1]);
					for(int mi=0; mi<mobcount; mi++)
						reg.arrays.Add( mobcode );
				}
				
				reg.idx					= int.Parse(grid[0,i])-1;
				reg.boss				= int.Parse(grid[2,i]);
				reg.chpup				= float.Parse(grid[3,i]);
				reg.atkup				= float.Parse(grid[4,i]);
				reg.rushno[0]			= int.Parse(grid[5,i]);
				reg.rushno[1]			= int.Parse(grid[6,i]);
				reg.rushno[2]			= int.Parse(grid[7,i]);
				reg.time				= float.Parse(grid[8,i]);
				reg.totalcount			= reg.arrays.Count;
				regens.Add(reg);
				separator				= null;
			}
		}
		
		grid		= null;
		textAsset	= null;
	}
	
	void set_labeltext()
	{
		// The bread level is shown 1-based.
		m_labelBreadLv.text				= string.Format("{0}", m_breadLv+1);
		m_labelBreadPoint.text			= string.Format("{0}", m_cPointBread);
	}
	
	void OnGUI()
	{
		// GUI coordinates start at the top-left, so the projected y is flipped against
		// screenheight. cwidth is the health fraction: 300 of 600 gives 0.5, which draws a 27 px
		// fill inside the 56 px frame, both scaled by the screen ratios.
		Vector3		chpPos		= GPlayer.m_cameraLayer01.WorldToScreenPoint(_housepos);
		float 		cwidth		= (float)m_housechp/(float)m_housemhp;
		float 		chpy		= define.screenheight-chpPos.y - 84 * define.ratioy;
		define.Instance.DrawTextureWithTexCoords(GPlayer.m_texhp, chpPos.x - 28 * define.ratiox, chpy-1, 56*define.ratiox, 8*define.ratioy, 0, 0, 54, 6);
		define.Instance.DrawTextureWithTexCoords(GPlayer.m_texhp, chpPos.x - 27 * define.ratiox, chpy,   54*cwidth*define.ratiox, 6*define.ratioy, 0, 6, 54*cwidth, 6);
		
		// While a scene is loading, a black quad covers the screen.
		if (AutoFade.Instance.m_didCheckLoading) 
		{
			AutoFade.DrawQuad(Color.black, 1.0f);
		}
	}
	#endregion
	
	#region [ Custom methods for Initilze ]
	void die_actor(GEnemy bd)
	{
		m_mobkillcount++;
		// For example, 9 kills out of 36 truncates to "25%".
		m_txtEnemyPer.text		= string.Format("{0}%", (int)((float)m_mobkillcount/(float)m_mobtotalcount*100));
	}
	
	void show_clearwindow()
	{
		// The stage number is advanced first, so the reward uses the new index. Clearing stage 4
		// gives step 5, and 12 kills earn 12 × 6 = 72. On hard difficulty the step is always 50,
		// so each kill earns 51.
		define._stageno ++;
		if(define._stageno == 9 || define._stageno == 23) 
			GameRoom.m_isreview 	= true;
		
		define.Instance.set_collider(m_panels[0].gameObject, false);
		define.Instance.set_active_collider(m_panels[3].gameObject, true);
		
		int step					= define._stageno;
		if(define._hard > 0)	step = LAST_WAVE;
		int getcoin					= m_mobkillcount*(step+1);
		
		m_cTotalGold			   += getcoin;
		m_labelSuccess[0].text		= string.Empty+getcoin;
		m_labelSuccess[1].text		= string.Format("{0}", m_takeGold);
		m_labelSuccess[2].text		= string.Format("{0}", m_cTotalGold);
	}
	
	void set_damage_home(int atk)
	{
		// Damage is ignored outside BRun and after the house is destroyed. The hit sound still
		// plays even when the player's health is already 0.
		if(m_state != GameState.BRun)			return;
		if(m_housechp <= 0)						return;
		
		play_wave(52);
		
		GPlayer player	= m_player.GetComponent<GPlayer>();
		if(player.m_chp <= 0)	return;
			
		// Headquarters visuals: [0] intact, [1] at or below half health, [2] destroyed. With a
		// maximum of 600, health of 300 shows the damaged model, and health at or below 0 is
		// clamped to 0 and sends set_gameover to the player.
		m_housechp		       -= atk;
		if(m_housechp <= 0)
		{
			m_headquarter[0].SetActiveRecursively(false);
			m_headquarter[1].SetActiveRecursively(false);
			m_headquarter[2].SetActiveRecursively(true);
			m_housechp			= 0;
			m_player.SendMessage("set_gameover", SendMessageOptions.DontRequireReceiver);
		}
		else if(m_housechp <= m_housemhp/2)
		{
			m_headquarter[0].SetActiveRecursively(false);
			m_headquarter[1].SetActiveRecursively(true);
			m_headquarter[2].SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Dids the end off with ani.
	/// </summary>
	void didEndOffWithAni()
	{
		// Clearing m_offwith stops Update from moving it. The music then switches to the second
		// clip.
		m_offwith	= null;
		m_bgm.Stop();
		m_bgm.clip	= m_bgmclip[1];
		define.Instance.PlayBGM(m_bgm);
	}
	#endregion
	
	#region [ Custom methods for update function ]
	void Update()
	{
		if(m_state == GameState.BReady)
		{
			// Enemies, gauges and bread stay still for the first second of the stage before BRun
			// begins.
			m_defaulttimer += Time.smoothDeltaTime;
			if(m_defaulttimer > 1f)
			{
				m_defaulttimer	= 0;
				m_state			= GameState.BRun;
			}
		}
		else if(m_state == GameState.BGameClear)
		{
			// The countdown runs only after set_gameclear has set it to 4. Otherwise the player
			// was already told directly.
			if(m_cleartimer > 0f)
			{
				m_cleartimer   -= Time.smoothDeltaTime;
				if(m_cleartimer <= 0f)
				{
					m_cleartimer = 0;
					m_player.SendMessage("set_gameclear", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else if(m_state == GameState.BRun)
		{
			for(int i=0; i<5; i++)
			{
				if(m_sliderArmys[i].gameObject.active)
				{
					// The elapsed time is clamped to the cooldown, so the slider never goes above
					// 1 and the full check below stays true until a press resets it.
					m_timerCreateArmys[0,i]					+= Time.smoothDeltaTime;
					if(m_timerCreateArmys[0,i] >= m_timerCreateArmys[1,i])
					{
						m_timerCreateArmys[0,i]				= m_timerCreateArmys[1,i];
					}
					m_sliderArmys[i].sliderValue			= m_timerCreateArmys[0,i] / m_timerCreateArmys[1,i];
				}
			}
			
			m_cPointBreadTimer			     += Time.smoothDeltaTime;
			// The label changes only when a point is added. The cap clamp keeps the gauge at 1 or
			// less.
			if(m_cPointBreadTimer > m_maxPointBreadTime)
			{
				if(((++m_cPointBread) > m_maxPointBread))
					m_cPointBread			= m_maxPointBread;
				
				m_cPointBreadTimer			= 0;
				m_labelBreadPoint.text		= string.Format("{0}", m_cPointBread);
			}
			
			m_gageSlider[ m_breadLv ].sliderValue	= (float)m_cPointBread/(float)m_maxPointBread;
			
			m_no4Enable	= GameObject.Find("army04(Clone)") != null ? 1 : 0;
			m_no6Enable	= GameObject.Find("army06(Clone)") != null ? 1 : 0;
			m_no7Enable	= GameObject.Find("army07(Clone)") != null ? 1 : 0;
			m_no9Enable	= GameObject.Find("army09(Clone)") != null ? 1 : 0;
			
			// A create button appears only when the slot's cooldown is full, the bread covers the
			// cost, the button is not already shown, and no single-instance kind (4, 6, 7 or 9) of
			// that type is alive. Buttons are hidden again by create_army and onClickUpgradeBread.
			for(int i=0; i<5; i++)
			{
				int t		= define._selected_army[i]-1;
				if(t < 0)				continue;
				if(m_timerCreateArmys[0,i] >= m_timerCreateArmys[1,i])
				{
					if(m_cPointBread >= m_spendOfBread[t] && !m_butCreateArmys[i].gameObject.active)
					{
						if(t==4 && m_no4Enable>0) 		continue;
						if(t==6 && m_no6Enable>0) 		continue;
						if(t==7 && m_no7Enable>0) 		continue;
						if(t==9 && m_no9Enable>0) 		continue;
						NGUITools.SetActive(m_butCreateArmys[i].gameObject, true);
					}
				}
			}
			
			m_mobtimer					+= Time.smoothDeltaTime;
			
			// Every regen.time seconds a random remaining entry is removed and spawned. The boss
			// comes with the spawn that drops the remainder below 70%: with a total of 20 the
			// limit is 14, so the boss appears with the 7th enemy, once only.
			if(m_mobtimer > m_regen.time)
			{
				m_mobtimer					= 0;
				if(m_regen.arrays.Count > 0)
				{
					int idx					= UnityEngine.Random.Range(0, m_regen.arrays.Count);
					int kind 				= m_regen.arrays[ idx ];
					m_regen.arrays.RemoveAt( idx );
					create_enemy( kind );
					if(m_regen.arrays.Count < (int)(m_regen.totalcount*0.7f) && m_regen.boss > 0)
					{
						create_enemy( m_regen.boss );
						m_regen.boss			= 0;
					}
				}
			}
			
			m_check_addwartimer		   += Time.smoothDeltaTime;
			if(m_check_addwartimer > 0.1f)
			{
				m_check_addwartimer			= 0;
				// When the current wave is used up and rushes remain, the next rush replaces
				// m_regen once live Mob-tagged objects fall below 30% of the old wave's total.
				// With 20, that means 5 or fewer alive.
				if(m_regen.arrays.Count < 1 && m_rushno.Count > 0)
				{
					GameObject[]	mobs	= GameObject.FindGameObjectsWithTag("Mob");
					if(mobs.Length < (int)(m_regen.totalcount*0.3f))
					{
						// add new regen
						m_regen				= null;
						m_regen				= new _Regen();
						int rushidx			= m_rushno[0]-1;
						m_rushno.RemoveAt(0);
						copy_regen(m_regens[ rushidx ], m_regen);
						
						// The rush marker is placed 15 units below the world point at the centre
						// of the screen.
						Vector3		pos 	= GPlayer.m_cameraLayer01.ScreenToWorldPoint( new Vector3(Screen.width/2, Screen.height/2, 0) );
						m_offwith			= (GameObject)Instantiate( Resources.Load("prefabs/offwith"), new Vector3(pos.x, pos.y-15, 0), Quaternion.identity );
						define.Instance.PlayWave( base.audio, m_snd[2] );
						
						// The 15 s hero timer starts only with the first rush, and only on normal
						// difficulty.
						if(m_heroappear == 0 && define._hard == 0)
						{
							m_timer_heroarrive = 15;
							m_heroappear	= 1;
						}
					}
				}
			}

			if(!m_upgradebread.gameObject.active)
			{
				// The upgrade prompt appears once bread reaches the current level's cost and hides
				// again if bread falls below it, for example after spending on an army.
				if(m_breadLv < 3 && m_cPointBread >= m_breaduppoint[ m_breadLv ])
				{
					NGUITools.SetActive(m_upgradebread.gameObject, true);
					NGUITools.SetActive(m_butUpgradeBread.gameObject, true);
				}
			}
			else
			{
				if(m_cPointBread < m_breaduppoint[ m_breadLv ])
				{
					NGUITools.SetActive(m_upgradebread.gameObject, false);
					NGUITools.SetActive(m_butUpgradeBread.gameObject, false);
				}
			}

			// The stage clears only after all waves and rushes are used up, no mobs remain, and a
			// further 3s have passed, while the hero and the headquarters still stand.
			if(m_regen.arrays.Count == 0 && m_rushno.Count == 0)
			{
				GameObject[] mobs	= GameObject.FindGameObjectsWithTag("Mob");
				if(mobs.Length == 0)
				{
					// The 3 s wait counts only frames with no enemies left. The clear also needs
					// the game not to be over and the player to be alive.
					m_clearwaittimer	+= Time.smoothDeltaTime;
					if(m_clearwaittimer > 3f && GPlayer.m_gameover == 0 && m_player.GetComponent<GPlayer>().m_chp > 0)
					{
						m_bgm.Pause();
						set_gameclear();
					}
				}
			}

			for(int i=0; i<2; i++)
			{
				// For example, skill 3 fills in 18 s. While GPlayer.m_timer_cake runs, a slot
				// holding skill 4 is reset every frame, so it cannot fill.
				if(define._selected_skill[i] > 0 && m_timer_skillgage[i] < m_speedOfGageSkill[define._selected_skill[i]-1])
				{
					m_timer_skillgage[i]  += Time.smoothDeltaTime;
					if(GPlayer.m_timer_cake > 0f && define._selected_skill[i] == 4)
					{
						m_timer_skillgage[i]		= 0;
					}
					
					if(m_timer_skillgage[i] >= m_speedOfGageSkill[define._selected_skill[i]-1])
					{
						m_timer_skillgage[i]		= m_speedOfGageSkill[define._selected_skill[i]-1];
						NGUITools.SetActive(m_butSkills[i].gameObject, true);
						m_timer_skillbutscale[i]	= 1f;
					}
					m_sliderSkills[i].sliderValue	= m_timer_skillgage[i]/m_speedOfGageSkill[define._selected_skill[i]-1];
				}
				
				if(m_timer_skillbutscale[i] > 0f)
				{
					Vector3		scale			= m_butSkills[i].gameObject.transform.localScale;
					// The pulse starts at t = 1, giving scale 1.3, and falls 4 per second, so the
					// button shrinks back to 1 over about 0.25 s.
					scale.y						= scale.x = Mathf.LerpAngle(1f, 1.3f, m_timer_skillbutscale[i]);
					m_butSkills[i].gameObject.transform.localScale			= scale;
					
					m_timer_skillbutscale[i]	-= Time.smoothDeltaTime*4f;
					if(m_timer_skillbutscale[i] <= 0f)
					{
						m_timer_skillbutscale[i] 		= 0;
					}
				}
			}
			
			if(m_offwith != null)
			{
				// Keeps the rush marker at the centre of the screen while the camera moves.
				m_offwith.transform.position	= GPlayer.m_cameraLayer01.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
			}
		}
		
		// The quit prompt works in every state, and only when no alert is already open.
		if(AlertWindow.m_alertobject == null && Input.GetKey(KeyCode.Escape))
		{
			AlertWindow.create_alertviewWithType("Are you sure quit?", AlertWindow.AlertType.Alert_GameEnd);
		}
	}
	
	void LateUpdate()
	{
		if(m_txtWave.gameObject.active)
		{
			// The wave label stays fully visible for 3 s and then fades at 3.3 per second, about
			// 0.3 s in total, with the sprite copying its alpha.
			_wavewaittime			   += Time.smoothDeltaTime;
			if(_wavewaittime > 3f)
			{
				m_txtWave.alpha		   -= Time.smoothDeltaTime*3.3f;
				m_wavespr.alpha			= m_txtWave.alpha;
				if(m_txtWave.alpha <= 0f)
				{
					m_txtWave.alpha		= m_wavespr.alpha		= 0;
					NGUITools.SetActive(m_txtWave.gameObject, false);
					NGUITools.SetActive(m_wavespr.gameObject, false);
				}
			}
		}
		if(m_timer_heroarrive > 0f)
		{
			// The previous value is kept so the hero event fires on the single frame the timer
			// crosses 3 s, 12 s after the rush. Stages 14, 18 and 30 then spawn free army 6, 7 or
			// 9 and show the banner, which hides at 0.
			float pn				   = m_timer_heroarrive;
			m_timer_heroarrive		  -= Time.smoothDeltaTime;
			if(pn > 3f && m_timer_heroarrive <= 3f)
			{
				bool	isarmy		   = false;
				if(define._stageno == 14)
				{
					create_army(6, true);
					isarmy 			= true;
				}
				else if(define._stageno == 18)
				{
					create_army(7, true);
					isarmy 			= true;
				}
				else if(define._stageno == 30)
				{
					create_army(9, true);
					isarmy 			= true;
				}
				
				if(isarmy)
				{
					NGUITools.SetActive(m_heroarrive.gameObject, true);
				}
			}
			if(m_timer_heroarrive <= 0f)
			{
				m_timer_heroarrive	= 0;
				NGUITools.SetActive(m_heroarrive.gameObject, false);
			}
		}
	}
	#endregion
	
	public void play_wave(int idx)
	{
		// Index 52 or 54 does nothing if m_snd is shorter than that.
		if(idx < m_snd.Length)
			define.Instance.PlayWave(base.audio, m_snd[ idx ]);
	}
	
	#region [ create character function]
	public static GameObject find_charobj(string prefabsName)
	{
		// Drops the first eight characters, so "prefabs/mob03" becomes "mob03", which is contained
		// in a pooled name such as "mob03(Clone)". A match is activated and returned. Otherwise a
		// new instance is added to the pool.
		string	str		= prefabsName.Substring(8);
		foreach(GameObject prefab in m_prefabs)
		{
			if(!prefab.active && prefab.name.Contains(str))
			{
				prefab.active	= true;
				return 	prefab;
			}
		}
		
		GameObject ob		= (GameObject)Instantiate( Resources.Load(prefabsName) );
		m_prefabs.Add( ob );
		return 	ob;
	}
	
	/// <summary>
	/// Create the enemy with variables
	/// </summary>
	/// <param name="kind">Kind.</param>
	void create_enemy(int kind)
	{
		// Enemies enter 30 units inside the landscape's right edge on one of three random lanes.
		// Their stats come from m_mobs[kind], scaled by the wave: hp 100 with chpup 1.5 gives 150,
		// truncated to an int.
		string		path				= string.Format("prefabs/mob{0:00}", kind);
		int[]		yposs				= {	967, 977,	987	};
		GameObject 	ob 					= find_charobj(path);
		if(ob != null)
		{
			float		xpos		= GPlayer.m_landscapewidth * GPlayer.m_landscape_ratio - 30;
			GEnemy 		enemy 		= ob.GetComponent<GEnemy>();
			enemy.create_enemy(kind, m_enemycount++, new Vector2(xpos, yposs[UnityEngine.Random.Range(0, 3)]));
			enemy.m_atk				= (int)(m_mobs[kind].atk * m_regen.atkup);
			enemy.m_chp				= enemy.m_mhp = (int)(m_mobs[kind].hp * m_regen.chpup);
			enemy.m_speed			= m_mobs[kind].movespeed;
			enemy.m_blowed			= m_mobs[kind].blowed;
			enemy.m_blowatk			= m_mobs[kind].blowatk;
			enemy.m_range			= m_mobs[kind].range;
			if((++m_enemycount) >= 20000)
			{
				m_enemycount		= 11;
			}
		}
	}
	
	void create_army(int kind, bool isEvent)
	{
		// Armies enter at x = 60. Level is at least 1, and attack and health come from
		// GameRoom.get_pointtype2 with the kind's multiplier from mulptype.
		string		path				= string.Format("prefabs/army{0:00}", kind);
		int[]		yposs				= {	967,	977,	987		};
		
		float[]		mulptype			= {	1.4f, 1.4f, 1.4f, 1.35f, 1.0f,
		                                    1.3f, 1.3f, 1.27f, 1.2f, 1.1f
		};
		GameObject 	ob 					= find_charobj(path);
		if(ob != null)
		{
			int 		level		= define._armyLv[kind];
			if(level < 1)			level = 1;
			GEnemy 		enemy 		= ob.GetComponent<GEnemy>();
			enemy.create_army(kind, m_enemycount++, new Vector2(60, yposs[UnityEngine.Random.Range(0, 3)]));
			enemy.m_atk				= GameRoom.get_pointtype2(m_arms[kind].atk, mulptype[kind], level, 1.1f, 10);
			enemy.m_chp				= enemy.m_mhp = GameRoom.get_pointtype2(m_arms[kind].hp, mulptype[kind], level, 1.1f, 10);
			enemy.m_speed			= m_arms[kind].movespeed;
			enemy.m_range			= m_arms[kind].range;
			enemy.m_blowed			= m_arms[kind].blowed;
			enemy.m_blowatk			= m_arms[kind].blowatk;
			if((++m_enemycount) >= 20000)
			{
				m_enemycount		= 11;
			}
			
			// Event armies, such as the hero arrival, cost nothing. Paid armies spend bread and
			// hide every shown button whose cost is no longer covered.
			if(!isEvent)
			{
				m_cPointBread		-= m_spendOfBread[kind];
				for(int i=0; i<5; i++)
				{
					if(m_butCreateArmys[i].gameObject.active)
					{
						if(m_cPointBread < m_spendOfBread[define._selected_army[i]-1])
						{
							NGUITools.SetActive(m_butCreateArmys[i].gameObject, false);
						}
					}
				}
			}
		}
	}
	
	#endregion
	#region [ NGUI callback methods]
	void onClickCreateArmy(string type)
	{
		define.Instance.PlayWave( base.audio, m_snd[0] );
		
		string	removestr		=	"butArmyCreate";
		// TrimStart removes any leading characters in the set of "butArmyCreate". Digits are not
		// in that set, so "butArmyCreate2" becomes "2".
		string 	ret				=	type.TrimStart(removestr.ToCharArray());
		int		index			=	int.Parse(ret);
		int		kind			= 	define._selected_army[index]-1;
		
		create_army(kind, false);
		
		// Resetting elapsed time restarts this slot's cooldown, and Update shows the button again
		// when the cooldown is full.
		m_timerCreateArmys[0,index]		= 0;
		
		NGUITools.SetActive(m_butCreateArmys[index].gameObject, false);
		set_labeltext();
	}
	
	/// <summary>
	/// Sets the gameclear.
	/// </summary>
	void set_gameclear()
	{
		// With more than one Army-tagged object, each one plays its victory and the player's clear
		// is delayed 4 s through m_cleartimer. Otherwise the player is told at once.
		GameObject[] armys		= GameObject.FindGameObjectsWithTag("Army");
		if(armys.Length > 1)
		{
			m_cleartimer		= 4f;
			foreach(GameObject ob in armys)
			{
				ob.SendMessage("set_victory", SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			m_player.SendMessage("set_gameclear", SendMessageOptions.DontRequireReceiver);
		}
		m_player.SendMessage("set_idle", SendMessageOptions.DontRequireReceiver);
		
		m_state					= GameState.BGameClear;
		
		play_wave(41);
	}
	
	/// <summary>
	/// Sets the Gameover.
	/// </summary>
	void set_gameover()
	{
		define.Instance.set_collider(m_panels[0].gameObject, false);
		define.Instance.set_active_collider(m_panels[2].gameObject, true);
	
		// Only gold picked up during the stage is shown on failure.
		m_labelFailedCollected.text 	= string.Format("{0}", m_takeGold);
		
		m_state							= GameState.BFailed;
		
		play_wave(42);
	}
	
	void taking_item(int type)
	{
		// A coin (type 0) gives 10 plus the stage index, or 60 on hard difficulty. Bread (type 1)
		// gives 2 points, capped at the current maximum.
		if(type == 0)
		{
			int		step				= define._stageno;
			if(define._hard > 0)
				step = LAST_WAVE;
			m_takeGold				    += 10 + step;
			m_cTotalGold				+= 10 + step;
		}
		else if(type == 1)
		{
			m_cPointBread			   += 2;
			if(m_cPointBread >= m_maxPointBread)
				m_cPointBread		= m_maxPointBread;
		}
		set_labeltext();
	}
	
	void onClickPause()
	{
		define.Instance.PlayWave( base.audio, m_snd[0] );
		define.Instance.set_collider(m_panels[0].gameObject, false);
		define.Instance.set_active_collider(m_panels[1].gameObject, true);
		
		m_sound_on.gameObject.active	= define._enablesound;
		m_music_on.gameObject.active	= define._enablemusic;
		
		// The timers here advance with scaled frame time, so a time scale of 0 freezes them until
		// resume or quit sets it back to 1.
		Time.timeScale					= 0;
	}
	
	void onClickActionSkill(string type)
	{
		// Skills are refused while the player's current or next state is State_Down or later.
		if(GPlayer.m_state >= GPlayer.PlayerState.State_Down || GPlayer.m_changestate >= GPlayer.PlayerState.State_Down)	
		{
			return;
		}		
		
		define.Instance.PlayWave( base.audio, m_snd[0] );

		int 	idx						= define.Instance.GetIndexFromString(type, "butSkill");
		// Using a skill empties its gauge and hides its button, which Update refills over the
		// skill's time.
		m_timer_skillgage[ idx ]		= 0;
		m_sliderSkills[ idx ].sliderValue	= 0;
		NGUITools.SetActive(m_butSkills[ idx ].gameObject, false);
		
		int		skindex					= define._selected_skill[idx]-1;
		
		GPlayer player				    = m_player.GetComponent<GPlayer>();
		player.action_skill( skindex );
	}
	
	void onClickStatePause(string type)
	{
		define.Instance.PlayWave( base.audio, m_snd[0] );
		
		// Index 0 toggles sound, 1 toggles music and pauses or plays the BGM, 2 resumes the game,
		// and 3 restores the time scale and loads scene 1.
		int 	index					= define.Instance.GetIndexFromString(type, "butPause");
		
		if(index == 0)
		{
			define._enablesound			= !define._enablesound;
			m_sound_on.gameObject.active= define._enablesound;
			
			define.Instance.save_option();
		}
		else if(index == 1)
		{
			define._enablemusic			= !define._enablemusic;
			m_music_on.gameObject.active= define._enablemusic;
			
			define.Instance.save_option();
			if(define._enablemusic)		m_bgm.Play();
			else						m_bgm.Pause();
		}
		else if(index == 2)
		{
			define.Instance.set_active_collider(m_panels[1].gameObject, false);
			define.Instance.set_collider(m_panels[0].gameObject, true);
			Time.timeScale				= 1f;
		}
		else if(index == 3)
		{
			Time.timeScale				= 1f;
			AutoFade.LoadLevel(1, 1.5f, 1.5f, Color.black);
		}
	}
	
	void onClickClearFailedNext()
	{
		define.Instance.PlayWave( base.audio, m_snd[0] );
		// At stage 50 or beyond, the stage is held at 49 and scene 5 loads. Otherwise scene 2
		// loads. The stage's gold is added to the saved coins and saved in both cases.
		if(define._stageno >= LAST_WAVE)
		{
			define._stageno			= 49;
			
			define._coin			   += m_cTotalGold;
			define.Instance.save_information();
			
			AutoFade.LoadLevel(5, 1.5f, 1.5f, Color.black);
		}
		else
		{
			define._coin			   += m_cTotalGold;
			define.Instance.save_information();
			AutoFade.LoadLevel(2, 1.5f, 1.5f, Color.black);
		}
	}
	
	void onClickUpgradeBread()
	{
		play_wave(54);
		// Going from level 0 costs 30 points, raises the cap to 75 and sets the tick to 40/75 ≈
		// 0.53 s. The old level's gauge is swapped for the new level's gauge.
		m_cPointBread		       -= m_breaduppoint[ m_breadLv ];
		NGUITools.SetActive(m_gageBack[ m_breadLv ].gameObject, false);
		NGUITools.SetActive(m_gageSlider[ m_breadLv ].gameObject, false);
		m_breadLv++;
		m_maxPointBread				= m_breadmaxpoint[ m_breadLv ];
		m_maxPointBreadTime			= 40f / m_maxPointBread;
		
		set_labeltext();
		
		NGUITools.SetActive(m_gageBack[ m_breadLv ].gameObject, true);
		NGUITools.SetActive(m_gageSlider[ m_breadLv ].gameObject, true);
		
		NGUITools.SetActive(m_upgradebread.gameObject, false);
		NGUITools.SetActive(m_butUpgradeBread.gameObject, false);
		
		// Buttons whose cost is no longer covered after paying for the upgrade are hidden.
		for(int i=0; i<5; i++)
		{
			int		ii		= define._selected_army[i]-1;
			if(ii < 0)		continue;
			
			if(m_cPointBread < m_spendOfBread[ii])
			{
				NGUITools.SetActive(m_butCreateArmys[i].gameObject, false);
			}
		}
	}
	
	public override void GUIGameEndMode_Destory()
	{
	}

	public override void did_fade_end()
	{
	}
	
	
	
	#endregion
	#region [ NGUI Custom methods]
	void OnClickButtonDown(string type)
	{
	}
	
	void OnClickButtonUp(string type)
	{
		// Order matters: the exact "butPause" check comes before the broader Contains("butPause")
		// check, so the pause button opens the pause panel, while other names containing
		// "butPause" go to the pause menu handler.
		if(type.Contains("butArmyCreate"))
		{
			onClickCreateArmy(type);
		}
		else if(type.CompareTo("butPause") == 0)
		{
			onClickPause();
		}
		else if(type.Contains("butSkill"))
		{
			onClickActionSkill(type);
		}
		else if(type.Contains("butPause"))
		{
			onClickStatePause(type);
		}
		else if(type.CompareTo("butClearNext") == 0)
		{
			onClickClearFailedNext();
		}
		else if(type.CompareTo("butUpgradeBread") == 0)
		{
			onClickUpgradeBread();
		}
	}
	
	/// <summary>
	/// 체크 박스의 활성화 상태가 바뀌면 인벤트가 발생합니다.
	/// </summary>
	void OnActivate(UICheckbox check)
	{
	}
	#endregion

}
