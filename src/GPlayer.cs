/*
 * Controls the player character in a side-scrolling 2D scene. It reads touch input to walk left or
 * right, attacks the nearest living "Mob" ahead on its own, runs skills, takes damage, heals over
 * time and scrolls three parallax cameras. set_anim only records a requested state and clip in
 * m_changestate and m_aniname; OnGUI later copies that into m_state and plays the clip, so m_state
 * lags the request. Animation events (StartAttack, StartSkill, EndAttack, EndSkill, EndDown) apply
 * hits and return to idle. Many fields are static, so Awake resets the game-over flag and both
 * states.
 */
using System.Collections.Generic;
using EasyMotion2D;
using System;
using UnityEngine;

public class GPlayer : GObject
{
    /// <summary>
    /// Declaration order matters because the code compares states with &lt; and &gt;: below
    /// State_NearAttack means None, Idle or Move, and above State_Down means one of the skill
    /// states.
    /// </summary>
    public enum PlayerState 
	{
		State_None=0,
		State_Idle=1,
		State_Move,
		State_NearAttack,
		State_FarAttack,
		State_Damage,
		State_Down,
		State_SwordSkill,
		State_GunSkill,
		State_MachineGun,
		State_Hammer,
        State_Giant,
        State_Train
    }
	
	/// <summary>
	/// World units per second at full m_moveaccel.
	/// </summary>
	private const float MOVESPEED=150.0f;
	private const float YPOSITION=-405.0f;
    /// <summary>
    /// One-second period used both as the attack cooldown cap and as the auto-heal interval.
    /// </summary>
    private const float TIMECHECK = 1.0f;

    public Camera m_camera01;
    public Camera m_camera02;
    public Camera m_camera03;
    public UISprite m_bloodscreen;
    public UISprite m_failtext;
    public UISprite m_resultandscape;
    public UISprite m_successtext;
    public UISlider m_sliderHP;

    private GameObject m_shadow;
    private EasyMotion2D.SpriteRenderer m_shadowrender;

	private string m_aniname;
	private bool m_isMoveKey;
    /// <summary>
    /// While true, Update runs only the grow-scale steps and skips movement, healing and attacks.
    /// </summary>
    private bool m_isGrowing=false;
    /// <summary>
    /// 1 while a touch is held; after release it falls by 5 per second (about 0.2 s to zero) and
    /// scales the walk speed.
    /// </summary>
    private float m_moveaccel;
	private float m_timer_idle;
	private float m_timer_shake;
	private float m_originscale;
    private float m_timer_shrink=0f;
    private float m_bloodtimer=0f;
    private float m_timer_autoheal;
    /// <summary>
    /// Set to 5 on the first lethal hit; while above 4 all damage is ignored, and while above 0
    /// auto-heal pauses and a further lethal hit kills.
    /// </summary>
    private float m_unrivaltimer=0f;
    private int _scindex=0;
    private float _sctimer;

    /// <summary>
    /// Default clip names; set_change_weapon may replace them with suffixed variants before any
    /// clip is played by name.
    /// </summary>
    private string m_strIdle = "Heroidle";
    private string m_strMove = "Heromove";
    private string m_strAtk0 = "Heroattack00";
    private string m_strAtk1 = "Heroattack01";
    private string m_strDie = "Herodie";
    private string m_strSklSword = "Heroskill00";
    private string m_strSklGun = "Heroskill01";
    private string m_strTrain = "Heroskill_0";

    /// <summary>
    /// x is -1 or 1, and the sprite's localScale.x is set to -x, so a negative scale means facing
    /// +x, toward the mobs that the attack checks look for.
    /// </summary>
    public Vector2 m_direction = new Vector2(1.0f,0.0f);
	/// <summary>
	/// Near-attack reach; the far attack and several skills use multiples of it, e.g. 3 × 70 = 210.
	/// </summary>
	float m_range=70.0f;
	/// <summary>
	/// Cooldowns: index 0 is the far attack and index 1 the near attack. Each is capped at
	/// TIMECHECK and must be full before check_attack is tried.
	/// </summary>
	float[] m_timer_attack=new float[2];
    /// <summary>
    /// Resting y of the three cameras, used as the base for the skill shake.
    /// </summary>
    float[] m_camy = new float[3];
    float[] m_origincolor = new float[3];
    /// <summary>
    /// Level width in world units is m_landscapewidth * m_landscape_ratio, e.g. 1890 × 1 = 1890.
    /// The player is clamped to [60, width − 50] and the camera to [240, width − 240].
    /// </summary>
    public static float m_landscapewidth = 1890;
    public static float m_landscape_ratio = 1.0f;
    public static bool m_touchenabled = true;

    public static Camera m_cameraLayer01;
    public static Camera m_cameraLayer02;
    public static Texture2D m_texhp;
    public static GameObject m_obj_shadow;
    /// <summary>
    /// Seconds left of the grown power-up (15 after growth ends). It boosts attacks and reduces
    /// damage taken; on expiry it starts the one-second shrink.
    /// </summary>
    public static float m_timer_cake;
    public static int m_gameover = 0;

    /// <summary>
    /// Scale for each 0.1 s growth step, with small dips for a pulsing look. Growth shows indices
    /// 0–7; index 8 (1.28) is only the start value of the shrink.
    /// </summary>
    float[] _scale = new float[] {1.1f, 1f, 1.15f, 1.1f, 1.2f, 1.15f, 1.25f, 1.2f, 1.28f};

    /// <summary>
    /// m_state is the applied state and m_changestate the requested one; OnGUI copies the request
    /// across.
    /// </summary>
    public static PlayerState m_state = PlayerState.State_Idle;
    public static PlayerState m_changestate = PlayerState.State_Idle;
    /// <summary>
    /// Picks a weapon variant from the two purchase flags (value 100): both gives 3, the first only
    /// gives 1, the second only gives 2. It then swaps each base clip for its suffixed version,
    /// e.g. "Heroidle" for "Heroidle_3". It needs m_anim, which Awake sets, so it runs from Start.
    /// </summary>
    void set_change_weapon()
    {
        int changeitem = 0;
        if (define._alice_weapon_buy[0] == 100 && define._alice_weapon_buy[1] == 100)
            changeitem = 3;
        else if (define._alice_weapon_buy[0] == 100)
            changeitem = 1;
        else if (define._alice_weapon_buy[1] == 100)
            changeitem = 2;

        if (changeitem > 0)
        {
            m_strIdle = string.Format("Heroidle_{0}", changeitem);
            m_strMove = string.Format("Heromove_{0}", changeitem);
            m_strAtk0 = string.Format("Heroattack00_{0}", changeitem);
            m_strAtk1 = string.Format("Heroattack01_{0}", changeitem);
            m_strDie = string.Format("Herodie_{0}", changeitem);
            m_strSklSword = string.Format("Heroskill00_{0}", changeitem);
            m_strSklGun = string.Format("Heroskill01_{0}", changeitem);
            m_strTrain = string.Format("Heroskill_{0}", changeitem);

            string[] clipnames = new string[] {"Heroidle","Heromove","Heroattack00","Heroattack01","Herodie","Heroskill00","Heroskill01","Heroskill_0" };
            string[] clipnames2 = new string[] {m_strIdle, m_strMove, m_strAtk0, m_strAtk1, m_strDie, m_strSklSword, m_strSklGun, m_strTrain};
            // clipnames and clipnames2 are index-aligned: the base clip at i is removed and the
            // loaded variant at i is added.
            for (int i = 0; i < 8; i++)
            {
                SpriteAnimationClip animclip = Resources.Load("char/army/animation/" + clipnames2[i]) as SpriteAnimationClip;
                m_anim.RemoveClip(clipnames[i]);
                m_anim.AddClip(animclip);
            }
            m_anim.Play(m_strIdle);
        }
    }

    /// <summary>
    /// Caches the renderer's original color so LateUpdate can undo the red damage tint. It also
    /// resets the static game-over flag and states, which would otherwise carry over from a
    /// previous run.
    /// </summary>
    void Awake()
	{
        m_anim = gameObject.GetComponent<EasyMotion2D.SpriteAnimation>();
        m_spriterender = gameObject.GetComponent<EasyMotion2D.SpriteRenderer>();
        m_origincolor[0] = m_spriterender.color.r;
        m_origincolor[1] = m_spriterender.color.g;
        m_origincolor[2] = m_spriterender.color.b;

		m_gameover=0;
        m_state = PlayerState.State_Idle;
        m_changestate = PlayerState.State_Idle;
                
        GameObject layer1 = GameObject.Find("Camera2DLayer01");
        m_cameraLayer01 = layer1.GetComponent<Camera>();
        GameObject layer2 = GameObject.Find("Camera2DLayer02");
        m_cameraLayer02 = layer2.GetComponent<Camera>();
        m_texhp = Resources.Load("data/hp") as Texture2D;
        m_obj_shadow = Resources.Load("prefabs/shadow") as GameObject;
        m_timer_cake = 0.0f;
    }
	
	/// <summary>
	/// Runs after every Awake, so the shadow prefab loaded there is available to instantiate.
	/// </summary>
	void Start () 
	{
        m_runs = GameObject.FindWithTag("GameState");
        m_shadow = (GameObject)Instantiate(m_obj_shadow, transform.position, Quaternion.identity);
        m_shadow.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        m_shadowrender = m_shadow.GetComponent<EasyMotion2D.SpriteRenderer>();
		
		m_sliderHP.sliderValue = 1.0f;
        set_change_weapon();
        m_camy[0] = m_camera01.transform.position.y;
        m_camy[1] = m_camera02.transform.position.y;
        m_camy[2] = m_camera03.transform.position.y;
        m_originscale = transform.localScale.y;
        // Current and max HP start equal, scaled by skill level 0.
        m_chp = m_mhp = GameRoom.get_pointtype2(100, 1.45f, define._alice_skillLv[0], 1.1f, 10);
    }
	
	/// <summary>
	/// atk_type 0 is the far attack (distance band 70–210 ahead); 1 is the near attack (0–70). It
	/// returns 1 and requests the attack when the nearest living mob ahead, while facing +x, lies
	/// in the band. Example: a mob at 50 passes the near check; a mob at 150 fails it (mindist
	/// stays 10000) but passes the far check.
	/// </summary>
	int check_attack(int atk_type) 
	{
        if (!m_touchenabled)
            return 0;
        // Blocks attacks while the requested state is Down or any skill.
        if (m_changestate > GPlayer.PlayerState.State_Damage)
            return 0;
		GameObject[] objs=GameObject.FindGameObjectsWithTag("Mob");
		
		float mindist=10000.0f;
		
		if(objs.Length>0) {
			float range=atk_type==0?(m_range*3.0f):m_range;
			float near_range=atk_type==0?70.0f:0.0f;
			
			foreach(GameObject o in objs)
			{
				GEnemy e=o.GetComponent<GEnemy>();
                float dist = o.transform.position.x - transform.position.x;
                // Mobs behind the player (negative x distance) never count.
                if (dist < 0)
                    continue;
				// For the far attack, any mob within 70 ahead, whatever its HP, cancels it and
				// leaves the case to the near attack.
				if(atk_type==0 && dist<=near_range)
					return 0;
                if (e.m_chp > 0)
                {
				  if(transform.localScale.x<0 && dist>=near_range && dist <=range && dist<mindist)
						mindist=dist;
                }
			}
			
			// With no living mob in the band, mindist stays 10000, which exceeds every range, so
			// nothing fires.
			if(mindist>=near_range && mindist <=range) {
	            if (atk_type == 0)
                {
                    set_anim(GPlayer.PlayerState.State_FarAttack, m_strAtk0);
                }
				else
                {
                    set_anim(GPlayer.PlayerState.State_NearAttack, m_strAtk1);
                }
	            return 1;
	        }
		}
		
		return 0;
	}
	
	/// <summary>
	/// Drops static references held by the class-wide fields.
	/// </summary>
	void OnDestroy()
	{
        m_cameraLayer01 = null;
        m_texhp = null;
        m_obj_shadow = null;
        m_origincolor = null;
	}

    void Update()
    {
        // Nothing updates after defeat, after the game state passes BGameClear, or once game over
        // is set.
        if (m_state == PlayerState.State_Down || GameRuns.m_state > GameRuns.GameState.BGameClear || m_gameover > 0)
			return;
		// Advances one _scale step every 0.1 s, keeping the facing sign. After the eighth step
		// (about 0.8 s) it ends growth, starts the 15 s power-up and forces Idle directly.
		if(m_isGrowing) {
			float facing=transform.localScale.x<0?-1.0f:1.0f;
			float s=_scale[_scindex];
			set_scale(s*facing, s);
			_sctimer+=Time.smoothDeltaTime;
			if(_sctimer>0.1f) {
				if(++_scindex>=8) {
					m_isGrowing=false;
					m_timer_cake=15.0f;
					m_changestate=m_state=PlayerState.State_Idle;
				}
				_sctimer=0.0f;
			}
			return;
		}
		
		move_player();
		move_camera();
		// While the invulnerability timer runs, the heal timer does not accumulate.
		if(m_unrivaltimer>0.0f) {
			m_unrivaltimer-=Time.smoothDeltaTime;
			if(m_unrivaltimer<=0.0f)
				m_unrivaltimer=0.0f;
		}
		else {
	        m_timer_autoheal += Time.smoothDeltaTime;
	        if (m_timer_autoheal > TIMECHECK)
	        {
	            m_timer_autoheal = 0;
				// Every second heals 2.5% of max HP, truncated to int: a max of 400 heals 10, and
				// a max under 40 heals 0.
				m_healpoint=(int)(m_mhp*0.025f);
	        }
		}
        // Applies the heal clamped to max, then refreshes the HP bar.
        if (m_healpoint > 0)
        {
            m_chp += m_healpoint;
            if (m_chp > m_mhp)
                m_chp = m_mhp;
            m_healpoint = 0;
			m_sliderHP.sliderValue=(float)m_chp/(float)m_mhp;
        }
        if (m_state == PlayerState.State_Idle)
        {
            m_timer_idle += Time.smoothDeltaTime;
            // smoothDeltaTime is never negative, so with a threshold of 0 the attack check runs on
            // every idle frame.
            if (m_timer_idle >= 0.0f)
            {
                m_timer_idle = 0.0f;
                // Tries the near attack (1) before the far one (0); a success resets only that
                // cooldown.
                for (int i = 1; i >= 0; i--)
                {
                    if (m_timer_attack[i] >= TIMECHECK)
                    {
                        if (check_attack(i) > 0)
                        {
                            m_timer_attack[i] = 0.0f;
                            break;
                        }
                    }
                }
            }
        }
        // The near cooldown refills in None, Idle and Move and also during a far attack; the far
        // cooldown (below) refills only in None, Idle and Move.
        if (m_state == PlayerState.State_FarAttack || m_state < PlayerState.State_NearAttack)
        {
            m_timer_attack[1] += Time.smoothDeltaTime;
            if (m_timer_attack[1] >= TIMECHECK)
                m_timer_attack[1] = TIMECHECK;
        }
        if (m_state < PlayerState.State_FarAttack)
        {
            m_timer_attack[0] += Time.smoothDeltaTime;
            if (m_timer_attack[0] >= TIMECHECK)
                m_timer_attack[0] = TIMECHECK;
        }
        // When the power-up runs out, a one-second shrink starts.
        if (m_timer_cake > 0)
        {
            m_timer_cake -= Time.smoothDeltaTime;
            if (m_timer_cake <= 0)
            {
                m_timer_shrink = 1.0f;
                m_timer_cake = 0.0f;
            }
        }
        if (m_timer_shrink > 0)
        {
            m_timer_shrink -= Time.smoothDeltaTime;
            if (m_timer_shrink <= 0)
                m_timer_shrink = 0;
            float facing = transform.localScale.x < 0 ? -1.0f : 1.0f;
            // t is the shrink time left, so the scale goes from 1.28 at t=1 to the original at
            // t=0. With an original of 1, t=0.5 gives 1.14.
            float s = Mathf.Lerp(m_originscale, _scale[8], m_timer_shrink);
            set_scale(s*facing, s);
        }
    }

    /// <summary>
    /// Runs after Update: it ends the 0.1 s damage tint, fades the fail or success text and fades
    /// the low-HP blood overlay.
    /// </summary>
    void LateUpdate()
    {
        if (m_chp > 0 && m_damagetimer > 0)
        {
            m_damagetimer -= Time.smoothDeltaTime;
            if (m_damagetimer <= 0)
            {
                m_damagetimer = 0;
                m_spriterender.color.r = m_origincolor[0];
                m_spriterender.color.g = m_origincolor[1];
                m_spriterender.color.b = m_origincolor[2];
            }
        }

        if (m_state == PlayerState.State_Down || m_gameover>0)
        {
            if (m_failtext.gameObject.active && m_failtext.alpha < 1.0f)
            {
                // Fades in at 0.3 per second (about 3.3 s), then tells the game state object
                // "set_gameover".
                m_failtext.alpha += Time.smoothDeltaTime * 0.3f;
                if (m_failtext.alpha >= 1.0f) 
				{
                    m_failtext.alpha = 1.0f;
					m_runs.SendMessage("set_gameover", SendMessageOptions.DontRequireReceiver);
				}
                m_resultandscape.alpha = m_failtext.alpha;
            }
        }
        if (m_chp > 0 && m_bloodtimer > 0)
        {
            m_bloodtimer -= Time.smoothDeltaTime;
            if (m_bloodtimer <= 0)
            {
                m_bloodtimer = 0;
                m_bloodscreen.gameObject.active = false;
            }
            // Stays at the 0.8 cap until the timer drops below 1/3, then fades: t=0.2 gives 0.16 ×
            // 3 = 0.48.
            float alpha = Mathf.Lerp(0.0f, 0.8f, m_bloodtimer) * 3.0f;
            if (alpha > 0.8f)
                alpha = 0.8f;
            m_bloodscreen.alpha = alpha;
        }
        if (m_successtext.gameObject.active && m_successtext.alpha < 1.0f)
        {
            // Fades in over 2 s, then asks the game state object to show the clear window.
            m_successtext.alpha += Time.smoothDeltaTime * 0.5f;
            if (m_successtext.alpha >= 1.0f)
            {
                m_successtext.alpha = 1.0f;
                m_runs.SendMessage("show_clearwindow", SendMessageOptions.DontRequireReceiver);
            }
            m_resultandscape.alpha = m_successtext.alpha;
        }
    }

    /// <summary>
    /// Applies a pending state change. Comparing first means the clip starts only once per change,
    /// even though OnGUI can run several times a frame.
    /// </summary>
    void OnGUI()
	{
		if (m_state!=m_changestate) 
		{
			m_state = m_changestate;
            m_anim.Play(m_aniname);
		}
	}
	
    /// <summary>
    /// A repeat request for the requested state is ignored, so the clip is neither replaced nor
    /// restarted.
    /// </summary>
    void set_anim(PlayerState state, string animname)
	{
	  	if(m_changestate==state) 
			return;
	  	m_changestate=state;
	  	m_aniname=animname;
	}
	
	void set_scale(float x, float y)
	{
        Vector3 ls=this.transform.localScale;
        ls.Set(x,y, 1.0f);
        this.transform.localScale = ls;
	}


    /// <summary>
    /// First, a touch on any collider in GameRuns.m_touchexception stops walking, faces +x, goes
    /// idle and returns without moving the player or shadow. Otherwise a touch left of the
    /// reference point walks left and one right of it walks right. After release, speed eases out.
    /// </summary>
    void move_player()
	{
        if (m_touchenabled)
        {
            if (Input.GetMouseButton(0) || Input.touchCount > 0)
            {
                foreach (GameObject obj in GameRuns.m_touchexception)
                {
                    // The ray uses the first touch, or the mouse on a frame with no touches.
                    Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
                    RaycastHit hit;
                    if (obj.collider.Raycast(ray, out hit, 1000.0f))
                    {
                        if (m_isMoveKey || m_moveaccel > 0)
                        {
                            m_isMoveKey = false;
                            m_moveaccel = 0.0f;
                            m_direction.x = 1.0f;
                            set_scale(-m_direction.x * (Mathf.Abs(this.transform.localScale.x)), this.transform.localScale.y);
                            set_anim(PlayerState.State_Idle, m_strIdle);
                        }
                        return;
                    }
                }
            }
        }

        // Integer division, so a 1025-pixel-wide screen gives 512.
        float center = UnityEngine.Screen.width / 2;
        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            float cx = m_cameraLayer02.WorldToScreenPoint(transform.position).x;
            float term = cx - center;
            // When the player sits more than 40 px from screen center on camera layer 2, the
            // player's own screen x becomes the reference, so direction is judged relative to the
            // character.
            if (Mathf.Abs(term) > 40)
            {
                center = cx;
            }
        }

        // Walking is allowed only when both states are None, Idle or Move, HP is above 0 and there
        // is at least one touch.
        if (m_touchenabled && m_changestate < PlayerState.State_Damage && m_state < PlayerState.State_Damage && m_chp > 0 && Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            m_isMoveKey = true;
            m_moveaccel = 1.0f;

            m_direction.x = touch.position.x < center ? -1.0f : 1.0f;
            
			set_scale (-m_direction.x * (Mathf.Abs (this.transform.localScale.x)), this.transform.localScale.y);
			// m_aniname holds the last requested clip. If it is already the move clip, the clip is
			// resumed and both states are set at once, so the walk cycle does not restart every
			// frame.
			if (m_aniname != null && m_aniname.Contains ("move")) 
			{
                m_anim.Resume(m_strMove);
                m_state = PlayerState.State_Move;
                m_changestate = PlayerState.State_Move;
			} 
			else 
			{
                set_anim(PlayerState.State_Move, m_strMove);
            }
        }
		else {
			m_isMoveKey=false;
		}
        Vector3 pos = this.transform.position;

        if (m_chp > 0) {
        	// After release, acceleration decays; at zero the player goes idle and faces +x again.
        	if(!m_isMoveKey && m_moveaccel>0) {
				m_moveaccel-=Time.smoothDeltaTime*5.0f;
				if(m_moveaccel<=0.0f) {
					m_moveaccel=0.0f;
					set_anim(PlayerState.State_Idle,m_strIdle);
					m_direction.x=1.0f;
					set_scale(-m_direction.x * (Mathf.Abs(transform.localScale.x)), transform.localScale.y);
				}
			}
			if(m_moveaccel>0.0f) {
	        	pos.x += MOVESPEED * m_direction.x * Time.smoothDeltaTime * m_moveaccel;
	        	// Clamped to [60, width − 50], e.g. [60, 1840] for width 1890.
	        	if (pos.x < 60.0f)
	                pos.x = 60.0f;
	            if (pos.x > m_landscapewidth * m_landscape_ratio - 50.0f)
	                pos.x = m_landscapewidth * m_landscape_ratio - 50.0f;
			}
        }
        // The shadow follows the final position and is given a depth one higher than the player's
        // each frame.
        m_shadow.transform.position = pos;
        m_shadowrender.depth = m_spriterender.depth + 1;
        this.transform.position = pos;
    }

    void set_vector3(Vector3 pos, float x, float y, float z)
    {
        Vector3 v = pos;
        v.x = x;
        v.y = y;
        v.z = z;
        pos = v;
    }

    /// <summary>
    /// Camera 1 eases 10% per frame toward the player x, clamped to [240, width − 240]. Cameras 2
    /// and 3 take that eased x scaled by 1892/width and 1440/width for parallax. Example: width
    /// 1890 and eased x 1000 give about 1001 and 762.
    /// </summary>
    void move_camera()
    {
        float mindisp = 240.0f;
        Vector3 pos = transform.position;
        if (pos.x < mindisp)
            pos.x = mindisp;
        if (pos.x > m_landscapewidth * m_landscape_ratio - mindisp)
            pos.x = m_landscapewidth * m_landscape_ratio - mindisp;
        pos.x = Mathf.Lerp(m_camera01.transform.position.x, pos.x, 0.1f);

        if (m_timer_shake > 0)
            pos.y = Mathf.LerpAngle(m_camy[0], m_camy[0] + 30, m_timer_shake);

        Vector3 v = m_camera01.transform.position;
        v.Set(pos.x, m_camera01.transform.position.y, m_camera01.transform.position.z);
        m_camera01.transform.position = v;

        float width = 1892;
        // Layer widths 1892 and 1440 set how fast each background layer scrolls relative to the
        // world.
        float scale = width / m_landscapewidth;
        float cpos = pos.x * scale;
        if (cpos < mindisp)
            cpos = mindisp;
        if (cpos > width * m_landscape_ratio - mindisp)
            cpos = width * m_landscape_ratio - mindisp;
        Vector3 v2 = m_camera02.transform.position;
        // While the shake timer runs, y sits between the base and base + 30 by the timer value:
        // 0.3 gives +9.
        if (m_timer_shake > 0)
            v2.y = Mathf.LerpAngle(m_camy[1], m_camy[1] + 30, m_timer_shake);
        v2.Set(cpos, v2.y, v2.z);
        m_camera02.transform.position = v2;

        width = 1440;
        scale = width / m_landscapewidth;
        float cpos2 = pos.x * scale;
        if (cpos2 < mindisp)
            cpos2 = mindisp;
        if (cpos2 > width * m_landscape_ratio - mindisp)
            cpos2 = width * m_landscape_ratio - mindisp;
        Vector3 v3 = m_camera03.transform.position;
        if (m_timer_shake > 0)
            v3.y = Mathf.LerpAngle(m_camy[2], m_camy[2] + 30, m_timer_shake);
        v3.Set(cpos2, v3.y, v3.z);
        m_camera03.transform.position = v3;

        if (m_timer_shake > 0)
        {
            m_timer_shake -= Time.smoothDeltaTime;
            if (m_timer_shake <= 0)
                m_timer_shake = 0;
        }
    }

    /// <summary>
    /// Sets the static game-over flag, which stops Update and blocks damage. It shows the full
    /// blood overlay and the fail text and result backdrop at alpha 0 for LateUpdate to fade in.
    /// </summary>
    void set_gameover()
    {
        m_gameover = 1;
        m_bloodtimer = 1.0f;
        m_bloodscreen.gameObject.active = true;
        m_bloodscreen.alpha = 1.0f;
        m_failtext.gameObject.active = true;
        m_resultandscape.gameObject.active = true;
        m_failtext.alpha = 0.0f;
        m_resultandscape.alpha = 0.0f;

        set_anim(PlayerState.State_Idle, m_strIdle);
    }
	
	void set_damage(int p)
	{
        // Ignores all hits in the first second of the five-second reprieve.
        if (m_unrivaltimer > 4.0f)
            return;
		
        if (m_chp <= 0 || m_gameover > 0)
            return;
		
        // During the power-up damage is divided by (150 + (level-1)*10)/100: 1.5 at level 1.
        if (m_timer_cake > 0.0f && define._alice_skillLv[4]>0)
            p = (int)(p / ((150.0f + (define._alice_skillLv[4] - 1) * 10.0f) / 100.0f));
        m_chp -= p;
		// The first lethal hit with no reprieve running leaves 1 HP and starts the reprieve; a
		// lethal hit while it still runs sets HP to 0 and plays the death clip.
		if(m_chp<=0) {
			if(m_unrivaltimer==0.0f) {
				m_chp=1;
				m_unrivaltimer=5.0f;
			}
			else {
				m_chp=0;
				set_anim(PlayerState.State_Down, m_strDie);
				play_wave(40);
			}
		}
		else {
            // Non-lethal hits tint the sprite red for 0.1 s; LateUpdate restores the cached color.
            m_spriterender.color.r = 1.0f;
            m_spriterender.color.g = 0.2f;
            m_spriterender.color.b = 0.2f;
            m_damagetimer = 0.1f;
		}
        // Below one third of max HP, the blood overlay shows and a warning sound plays with 50%
        // chance while alive.
        if (m_chp < m_mhp / 3)
        {
            m_bloodtimer = 1.0f;
            m_bloodscreen.gameObject.active = true;
            m_bloodscreen.alpha = 0.8f;
            if (m_chp > 0 && UnityEngine.Random.Range(0, 100) < 50)
            {
                play_wave(39);
            }
        }

		m_sliderHP.sliderValue=(float)m_chp/(float)m_mhp;
        // Forwards the final, reduced damage to the game state object.
        m_runs.SendMessage("set_damage", p, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Cancels walking, forces facing +x and requests the skill's state and clip. Index 3 starts
	/// growth instead of an attack clip; indices outside 0–5 change only movement and facing.
	/// </summary>
	public void action_skill(int skillidx)
	{	
		if(m_chp<=0)
			return;
		
		m_isMoveKey=false;
		m_moveaccel=0.0f;
		
		if(transform.localScale.x>0) {
			set_scale(-transform.localScale.x, transform.localScale.y);
		}
		
		if(skillidx==0)
			set_anim(PlayerState.State_SwordSkill, m_strSklSword);
		else if(skillidx==1)
			set_anim(PlayerState.State_GunSkill, m_strSklGun);
		else if(skillidx==2)
			set_anim(PlayerState.State_MachineGun,"Heroskill02");
		else if(skillidx==3) {
			_scindex=0;
			_sctimer=0.0f;
			m_isGrowing=true;
			set_anim(PlayerState.State_Giant, m_strIdle);
			play_wave(46);
		}
		else if(skillidx==4)
			set_anim(PlayerState.State_Hammer, "Heroskill03");
		else if(skillidx==5)
			set_anim(PlayerState.State_Train, m_strTrain);
	}
	
	/// <summary>
	/// Shows the success text and result backdrop at alpha 0 for LateUpdate to fade in, and returns
	/// to idle.
	/// </summary>
	void set_gameclear()
	{
        m_successtext.gameObject.active = true;
        m_resultandscape.gameObject.active = true;
        m_successtext.alpha = 0.0f;
        m_resultandscape.alpha = 0.0f;
		m_timer_idle=0.0f;
        set_anim(PlayerState.State_Idle, m_strIdle);
	}
	
	/// <summary>
	/// Scales an attack by (pointbase + (level − 1) × 10)/100: pointbase 150 at level 2 turns 100
	/// into 160.
	/// </summary>
	int get_increase_cake(int pointbase, int baseatk)
	{
		return (int)(baseatk*((pointbase+(define._alice_skillLv[4]-1)*10.0f)/100.0f));
	}
	
	/// <summary>
	/// Animation event. The int parameter picks the base formula (0 or 1). The weapon bonus of ×1.3
	/// and the reach (70 or 210) depend on whether the applied state is NearAttack.
	/// </summary>
	void StartAttack(SpriteAnimationEvent evt) {
		int atktype=evt.intParameter;
		int atk=0;
		if(atktype==0)
			atk=GameRoom.get_pointtype2(5, 1.4f, define._alice_skillLv[0], 1.1f, 10);
		else if(atktype==1)
			atk=GameRoom.get_pointtype2(9, 1.45f, define._alice_skillLv[0], 1.1f, 10);
		if(m_timer_cake>0) {
			atk=get_increase_cake(150, atk);
		}
		if(m_state==PlayerState.State_NearAttack) {
			if(define._alice_weapon_buy[0]==100) {
				atk=(int)(atk*1.3f);
			}
		}
		else {
			if(define._alice_weapon_buy[1]==100)
				atk=(int)(atk*1.3f);
		}
		
		float range=m_state==PlayerState.State_NearAttack?m_range:(m_range*3);
		
		GameObject[] objs=GameObject.FindGameObjectsWithTag("Mob");
		
		if(objs.Length>0) 
		{
			float mindist=100000;
			GameObject target=null;
			
			// find close mob.
			foreach(GameObject o in objs)
			{
				GEnemy e=o.GetComponent<GEnemy>();
				float dist=o.transform.position.x-transform.position.x;
				// The target is the nearest living mob strictly ahead and inside the reach.
				if(dist>0 && dist<range && dist<mindist && e.m_chp>0) {
					mindist=dist;
					target=o;
				}
			}
			
			if(target!=null) {
				// Every mob within 30 on x of the target, on either side and whatever its HP, gets
				// the hit, a blood effect and a hit sound.
				foreach(GameObject o in objs)
				{
					float dist=o.transform.position.x-target.transform.position.x;
					if(Mathf.Abs(dist)<30) {
                        Vector3 pos = o.transform.position;
						GameObject bodyobj;
						if(m_state==PlayerState.State_NearAttack) {
							bodyobj=GameRuns.find_charobj("prefabs/blood00");
							bodyobj.transform.position=new Vector3(pos.x,pos.y+40,pos.z);
							bodyobj.SendMessage("initialize",false,SendMessageOptions.DontRequireReceiver);
							play_wave(define._alice_weapon_buy[0]==100?4:3);
						}
						else {
							bodyobj=GameRuns.find_charobj("prefabs/blood01");
							bodyobj.transform.position=new Vector3(pos.x,pos.y+40,pos.z);
							bodyobj.SendMessage("initialize",false,SendMessageOptions.DontRequireReceiver);
							play_wave(define._alice_weapon_buy[1]==100?6:5);
						}
						o.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
						bodyobj.transform.localScale=new Vector3(-1.0f,1.0f,1.0f);
					}
				}
				
				if(m_state==PlayerState.State_NearAttack && target!=null)
				{
					target.GetComponent<GEnemy>().m_flag|=GObject.EF_BLOW;
				}
			}
		}
	}
	
	void play_wave(int idx) 
	{
		// Sound goes to GameRuns when the game state object's name contains "GameRuns", otherwise
		// to GameTutorial.
		if(m_runs.name.Contains("GameRuns")) {
			GameRuns gr=m_runs.GetComponent<GameRuns>();
			if(gr!=null) {
				gr.play_wave(idx);
			}
		}
		else {
			GameTutorial tt=m_runs.GetComponent<GameTutorial>();
			if(tt!=null) {
				tt.play_wave(idx);
			}
		}
	}
	
	void set_idle() 
	{
		m_timer_idle=0.0f;
        set_anim(PlayerState.State_Idle, m_strIdle);
	}
	
	/// <summary>
	/// Requested states after State_Down (the skill states) keep their clip; any other state
	/// returns to idle.
	/// </summary>
	void EndAttack(SpriteAnimationEvent evt) {
        if (m_changestate > PlayerState.State_Down)
			return;
		set_idle();
	}
	
	/// <summary>
	/// Shows the fail text at alpha 0; because the state is Down, LateUpdate then fades it in.
	/// </summary>
	void EndDown(SpriteAnimationEvent evt) {
        m_failtext.gameObject.active = true;
        m_resultandscape.gameObject.active = true;
        m_failtext.alpha = 0.0f;
        m_resultandscape.alpha = 0.0f;
	}
	
	/// <summary>
	/// Animation event; the int parameter picks the effect. During the power-up, skill damage is
	/// ×1.5 rather than the get_increase_cake formula used for normal attacks.
	/// </summary>
	void StartSkill(SpriteAnimationEvent evt) {
		int skillidx=evt.intParameter;
		if(skillidx==0)
		{
			play_wave(43);
			GameObject[] objs=GameObject.FindGameObjectsWithTag("Mob");
			
			if(objs.Length>0) 
			{
				// Index 0: the nearest living mob ahead within 210 is the target; living mobs
				// within 100 of it take the hit, and the target gets EF_BLOW.
				int atk=GameRoom.get_pointtype2(20, 1.4f, define._alice_skillLv[1], 1.1f, 10);
				if(m_timer_cake>0)
					atk=(int)(atk*1.5f);
				float range=m_range*3;
				
				float mindist=100000;
				GameObject target=null;
		
				// find close mob.
				foreach(GameObject o in objs)
				{
					GEnemy e=o.GetComponent<GEnemy>();
					float dist=o.transform.position.x-transform.position.x;
					if(dist>0 && dist<range && dist<mindist && e.m_chp>0) {
						mindist=dist;
						target=o;
					}
				}
				if(target!=null) {
					foreach(GameObject o in objs)
					{
                        GEnemy e = o.GetComponent<GEnemy>();
						float dist=o.transform.position.x-target.transform.position.x;
                        if (Mathf.Abs(dist) < 100 && e.m_chp > 0)
						{
	                        o.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
	                        Vector3 pos = o.transform.position;
							GameObject bodyobj=GameRuns.find_charobj("prefabs/blood01");
							bodyobj.transform.position=new Vector3(pos.x,pos.y+40,pos.z);
							bodyobj.SendMessage("initialize",false,SendMessageOptions.DontRequireReceiver);
							bodyobj.transform.localScale=new Vector3(-1.0f,1.0f,1.0f);
						}
					}
					target.GetComponent<GEnemy>().addFlag(GObject.EF_BLOW);
	            }		
			}			
		}
		else if(skillidx==1)
		{
			play_wave(44);
			GameObject[] objs=GameObject.FindGameObjectsWithTag("Mob");
			if(objs.Length>0) 
			{
				// Index 1: every living mob ahead within 105 is hit, each with a 50% chance of
				// EF_BLOW.
				int atk=GameRoom.get_pointtype2(36, 1.4f, define._alice_skillLv[2], 1.1f, 10);
				if(m_timer_cake>0)
					atk=(int)(atk*1.5f);
				float range=m_range*1.5f;
				
				foreach(GameObject o in objs)
				{
					GEnemy e=o.GetComponent<GEnemy>();
					float dist=o.transform.position.x-transform.position.x;
					if(dist>0 && dist<range && e.m_chp>0) {
						o.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
                        if (UnityEngine.Random.Range(0,100) < 50)
        					e.addFlag(GObject.EF_BLOW);
                        Vector3 pos=o.transform.position;
						GameObject bodyobj=GameRuns.find_charobj("prefabs/blood00");
						bodyobj.transform.position=new Vector3(pos.x,pos.y+40,pos.z);
						bodyobj.SendMessage("initialize",false,SendMessageOptions.DontRequireReceiver);
                        bodyobj.transform.localScale=new Vector3(-1.0f,1.0f,1.0f);
					}
				}
			}
		}
		else if(skillidx==2)
		{
			play_wave(45);
			GameObject[] objs=GameObject.FindGameObjectsWithTag("Mob");
			
			if(objs.Length>0) 
			{
				// Index 2: each event hits one random living mob ahead within 210, with a 30%
				// chance of EF_BLOW.
				int atk=GameRoom.get_pointtype2(18, 1.3f, define._alice_skillLv[3], 1.1f, 10);
				float range=m_range*3;
				
				List<GameObject> list=new List<GameObject>();
				foreach(GameObject o in objs)
				{
					GEnemy e=o.GetComponent<GEnemy>();
					float dist=o.transform.position.x-transform.position.x;
					if(dist>0 && dist<range && e.m_chp>0) {
						list.Add(o);
					}
				}
				if(list.Count>0) {
					if(m_timer_cake>0)
						atk=(int)(atk*1.5f);
					int ri=UnityEngine.Random.Range(0,list.Count);
                    list[ri].SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
					GEnemy e=list[ri].GetComponent<GEnemy>();
					if(UnityEngine.Random.Range(0,100) < 30)
	                    e.addFlag(GObject.EF_BLOW);
                    Vector3 pos=list[ri].transform.position;
					GameObject bodyobj=GameRuns.find_charobj("prefabs/blood01");
					bodyobj.transform.position=new Vector3(pos.x,pos.y+40,pos.z);
					bodyobj.SendMessage("initialize",false,SendMessageOptions.DontRequireReceiver);
					bodyobj.transform.localScale=new Vector3(-1.0f,1.0f,1.0f);
				}
				list=null;
			}
		}
		else if(skillidx==3) 
		{
			play_wave(47);
			GameObject[] objs=GameObject.FindGameObjectsWithTag("Mob");
			
			if(objs.Length>0) 
			{
				// Index 3: every living mob ahead within 175 is hit and gets EF_KNOCKDOWN with 30%
				// chance, else EF_BLOW.
				int atk=GameRoom.get_pointtype2(200, 1.3f, define._alice_skillLv[5], 1.1f, 10);
				if(m_timer_cake>0)
					atk=(int)(atk*1.5f);
				float range=m_range*2.5f;
				
				foreach(GameObject o in objs)
				{
					GEnemy e=o.GetComponent<GEnemy>();
					float dist=o.transform.position.x-transform.position.x;
					if(dist>0 && dist<range && e.m_chp>0) {
						o.SendMessage("set_damage", atk, SendMessageOptions.DontRequireReceiver);
                        e.addFlag(UnityEngine.Random.Range(0,100) < 30 ? GObject.EF_KNOCKDOWN : GObject.EF_BLOW);
                        Vector3 pos=o.transform.position;
						GameObject bodyobj=GameRuns.find_charobj("prefabs/blood00");
						bodyobj.transform.position=new Vector3(pos.x,pos.y+40,pos.z);
						bodyobj.SendMessage("initialize",false,SendMessageOptions.DontRequireReceiver);
							bodyobj.transform.localScale=new Vector3(-1.0f,1.0f,1.0f);
					}
				}
			}
			// Starts a 0.3 s camera shake even when no mob was hit.
			m_timer_shake=0.3f;
		}
		else if(skillidx==4)
		{
		}
		else if(skillidx==5)
		{
			// Index 5 plays its sound through the game state object and spawns the train prefab at
			// (0, 1620, 0).
			m_runs.SendMessage("play_wave",48,SendMessageOptions.DontRequireReceiver);
            Instantiate(Resources.Load("prefabs/train"), new Vector3(0, 1620.0f, 0), Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Skill clips return to idle through set_idle, which also resets the idle timer.
	/// </summary>
	void EndSkill(SpriteAnimationEvent evt) {
		set_idle();
	}
	
	void OnClickButtonUp(string type)
   	{
   	}
	
	void OnClickButtonDown(string type) 
	{
	}
}
