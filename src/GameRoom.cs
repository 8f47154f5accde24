/*
 * Runs the between-waves room screen. On start it scales the NGUI panels to the screen ratio,
 * shows the next wave number and the coin total, and grants units, skills and headquarters items
 * whose unlock wave has been reached. Button names reach OnClickButtonUp, which sends them to
 * handlers that open the Alice, army and headquarters upgrade panels, fill a shared upgrade
 * confirmation panel, choose the army and skills taken into battle, and buy coins. Progress is
 * held in static fields of define (levels, selections, coins), and handlers change those fields
 * and then call define.Instance.save_information. Dialogs turn off the colliders of the panels
 * beneath them, and exit handlers such as onClickExitUpgrade and onClickExitCash turn them back
 * on.
 */
using UnityEngine;

public class GameRoom : GameBasic 
{
	/// <summary>
	/// Static, so it outlives scene loads; in this class it is only read and reset to false in
	/// Start.
	/// </summary>
	public static bool		m_isreview = false;
	
	public AudioClip[]		m_snd;	
    public AudioSource		m_bgm;
    public UIPanel[]		m_panel;
	public UIPanel			m_panelTotalgold;
	public UILabel			m_labelWave;
	public UILabel			m_labelTotalGold;	
	public GameObject		m_notify;
	public UISprite			m_notify_pic;
	public UILabel			m_notify_title;
	public UILabel			m_notify_contents;
	public UILabel			m_notify_unlocked;
	public UILabel[]		m_label;	
	public UISprite[]		m_spr;
	public UILabel[]		m_labelarmy;	
	public UISprite[]		m_sprarmy;
	public UILabel[]		m_labelhead;	
	public UISprite[]		m_sprhead;
	public UIImageButton[]	m_willselect_army;
	public UIImageButton[]	m_didselect_army;
	public UISprite[]		m_willselect_army_disable;
	public UIImageButton[]	m_willselect_skill;
	public UIImageButton[]	m_didselect_skill;
	public UISprite[]		m_willselect_skill_disable;
	public UILabel			m_upgradeconfirm_title;
	public UILabel			m_upgradeconfirm_contents;	
	public UILabel			m_upgradeconfirm_LvBefore;
	public UILabel			m_upgradeconfirm_LvAfter;
	public UILabel			m_upgradeconfirm_price;	
	public UISprite			m_upgradeconfirm_portrait;
	public UISprite[]		m_upgradeconfirm_icons;
	public UILabel[]		m_upgradeconfirm_Before;	
	public UILabel[]		m_upgradeconfirm_After;
	public UILabel[]		m_upgradeconfirm_mark;
	public UIImageButton	m_upgradeconfirm_button;
	public GameObject[]		m_scrollAnchors;
	public UIPanel[]		m_scrollPanels;
	public GameObject[]		m_scrollGrids;
	
	/// <summary>
	/// Index of the item whose upgrade button was last pressed, set by onClickAliceUpgrade,
	/// onClickArmyUpgrade and onClickHeadUpgrade. onClickUpgradeOK reads it together with whichever
	/// of m_panel[1..3] is active to decide which level to raise.
	/// </summary>
	private int	m_sbsel;
	private GameObject	m_loading;
	/// <summary>
	/// Coin pack index from 0 to 4, used to pick both the coin amount and the store product
	/// identifier.
	/// </summary>
	private int		m_tstoreindex;
	/// <summary>
	/// Confirmation UI created by onCreateTStoreCashConfirmPanel; onClickTStoreCashButton destroys
	/// it and clears the field.
	/// </summary>
	private GameObject	m_tstoreui;
	
	/// <summary>
	/// Rows are indexed by panel: row 0 is Alice (column 0 the character, 1 to 6 the skills in
	/// _alice_skillLv order, 7 and 8 the two weapons), row 1 holds the ten army units in _armyLv
	/// order, and row 2 the four headquarters items in _headLv order. m_sbsel indexes the column
	/// directly, so the column order must match those level arrays.
	/// </summary>
	private string[,]	m_romtitle =	{
		{
			"Alice",
			"Critical Shot",
			"Blood Slash",
			"Heavy Machine Gun",
			"Growing Cupcake",
			"100t Hammer",
			"Cheshire Train",
			"Tyrfingr",
			"Shot Gun",
			string.Empty
		},
		{
			"Scamp Mouse",
			"Rabbit Warrior",
			"Dodo Spearmen",
			"Rabbit Archer",
			"Tweedledum",
			"Rabbit Knight",
			"Mushroom Larva",
			"March Hare",
			"Ostrich Spearmen",
			"Hatter"
		},
		{
			"Headquarters",
			"Ambush Archer",
			"Iron Cannon",
			"Baking",
			null,
			null,
			null,
			null,
			null,
			null
		}
	};

    /// <summary>
    /// Description text with the same row and column layout as m_romtitle; the \n breaks are manual
    /// line wraps for the confirmation panel label.
    /// </summary>
    private string[,] m_romcontents = {
		{
			"Real name, Alice Liddell. A mystery\ngirl with nextraordinary imagination.",
			"It shoots stronger shot with special bullet.",
			"It makes everything covered with blood.",
			"Machine gun is spread toward the enemy.",
			"This is a mysterious cup cake which makes\nbody bigger.",
			"A huge hammer created by the anger\nof Alice.",
			"Only one train in the wonderland.\nThe engineer of the train is a Cheshire cat.",
			"If pulled out, it never returns to the\nscabbard until it is covered with blood.\n130% sword power amplification",
			"Since the bullet is spread out,\nit can attach a number of enemies.\n130% gun power amplification",
			string.Empty
		},
		{
			"A small guy but he has guts.",
			"The defensive power was raised by using\nthe shield.",
			"Attack the enemy while maintaining\ndistance to the enemy with long spear",
			"Support our troops from behind by using\narrows.",
			"Gives swords and shields to Scamp Mouse.\nGives fire arrows to Rabbit Archer.",
			"Protect our troops with strong defensive\npower.",
			"Cure our troops with natural mushroom\nextracts.",
			"Fearless lunatic.\nThe immortal floats around the battlefield.",
			"Attack the enemy while maintaining\ndistance to the enemy with long spear",
			"Light soldier exterminates enemy at the\nfront of our troops with powerful\nattack force."
		},
		{
			"Strengthen outer wall to prepare\nthe enemy's attack.",
			"Ambush in the forest to attack enemies.",
			"Install artillery around the headquarters\nto attack enemies.",
			"Master the bread making technique\nto make more bread.",
			null,
			null,
			null,
			null,
			null,
			null
		}
	};

	/// <summary>
	/// When the app regains focus while the coin shop panel (m_panel[7]) is showing, the shop is
	/// closed. onClickExitCash also removes any loading bar and turns the colliders of the
	/// underlying panels back on.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if(focus && m_panel[7].gameObject.active)
			onClickExitCash();
	}
	
	/// <summary>
	/// Options and saved progress are read in Awake, so every define field used by Start and by the
	/// panel builders is filled before the first frame.
	/// </summary>
	void Awake() {
		define.Instance.read_option();
		define.Instance.read_information();
	}
	
	// Use this for initialization
	void Start () {
		define.Instance.PlayBGM(m_bgm);
		
		// Panels 0 and 4 to 8 and the gold panel are stretched by the screen ratio. Panels 1 to 3
		// are not scaled here; their scroll content is handled by set_scale_scrollviews.
		m_panel[0].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		m_panel[4].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		m_panel[5].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		m_panel[6].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		m_panel[7].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		m_panel[8].transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		m_panelTotalgold.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		set_scale_scrollviews();
		
		// _stageno is zero-based, so a stored 0 is shown as "1  WAVE".
		m_labelWave.text = string.Format("{0}  WAVE", define._stageno + 1);
		m_labelTotalGold.text = string.Format("{0}", define._coin);
		
		// Unlocks run on every entry to the room. Their notify popup, and the progress saved by
		// them, appear before the player can press anything.
		set_waveLock();
		
		if(m_isreview)
			m_isreview = false;
	}
	
	/// <summary>
	/// Scales scroll anchors and grids by the screen ratio. It also widens each clipped panel's
	/// clip size so that the visible area grows with the content.
	/// </summary>
	void set_scale_scrollviews() {
		foreach(GameObject a in m_scrollAnchors)
			a.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		foreach(UIPanel d in m_scrollPanels) {
			// In NGUI's clipRange, z and w are the clip width and height, so only the size is
			// scaled here and the centre in x and y is left alone.
			Vector4 p = d.clipRange;
			p.z *= define.ratiox;
			p.w *= define.ratioy;
			d.clipRange = p;
			// The panel's vertical offset is pushed outward only on screens taller than the
			// reference; when ratioy is 1 or less the position is kept.
			if(define.ratioy > 1f) {
				Vector3 pos = d.transform.localPosition;
				d.transform.localPosition = new Vector3(pos.x, pos.y * define.ratioy, pos.z);
			}
		}
		foreach(GameObject g in m_scrollGrids)
			g.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		// Escape opens the quit alert only when no alert is already open and the unlock notify is
		// hidden. This keeps a held key from stacking alerts, because the alert object is non-null
		// from the first frame it exists.
		if(AlertWindow.m_alertobject == null && Input.GetKey(KeyCode.Escape)) {
			if(!m_notify.gameObject.active)
				AlertWindow.create_alertviewWithType("Are you sure quit?", AlertWindow.AlertType.Alert_GameEnd);
		}
	}
	
	/// <summary>
	/// Grants whatever becomes available on the wave about to be played (w is _stageno + 1), shows
	/// the notify popup and saves. Alice skills and army units are checked separately, and each
	/// loop stops after its first exact match, so a call shows at most one skill notify and one
	/// unit notify; headquarters checks can add more notifies on top.
	/// </summary>
	void set_waveLock() {
		int w = define._stageno + 1;
		m_labelWave.text = w + "  WAVE";
#region alice
		// Unlock waves of Alice skills 2 to 6, in order. The same numbers appear in the "Unlocked
		// At Wave" labels of set_alice_panel.
		int[] alice = {4, 8, 11, 22, 40};
		for(int i=0; i<5; i++) {
			// A skill unlocks only when w equals its wave exactly. For example, at w = 11 skill
			// index 4 goes from level 0 to 1; a skill whose wave has already passed while it is
			// still at level 0 is not granted here.
			if(define._alice_skillLv[2 + i] == 0 && w == alice[i]) {
				show_notify_newtool("Unlocked", "alice_skill" + string.Format("{0:00}", (2 + i)) + "_1", m_romtitle[0, 2 + i], m_romcontents[0, 2 + i]);
				
				define._alice_skillLv[2 + i] = 1;
				// The new skill is put in the first free battle slot of the two. If both slots are
				// taken it is unlocked but not selected.
				for(int j=0; j<2; j++)
					if(define._selected_skill[j] == 0) {
						define._selected_skill[j] = 2 + i;
						break;
					}
				
				define.Instance.save_information();
				
				// Stops after one skill, so the single notify panel is not overwritten within the
				// same call.
				break;
			}
		}
#endregion
#region army
		// Unlock waves for the ten army units, in _armyLv order; these must match armylock in
		// set_army_panel. The loop runs over _armyLv.Length, so that array must not be longer than
		// this table.
		int[] army = {0, 3, 5, 6, 9, 14, 16, 20, 23, 32};
		for(int i=0; i<define._armyLv.Length; i++) {
			// An exact wave match notifies, sets level 1, fills the first of five empty battle
			// slots and stops the loop. Otherwise a unit whose wave is already behind w is set to
			// level 1 silently, which catches up units missed on skipped waves. Units after the
			// match are not checked in this call.
			if(define._armyLv[i] == 0 && w == army[i]) {
				show_notify_newtool("Unlocked", "army" + string.Format("{0:00}", (i + 1)) + "_2", m_romtitle[1, i], m_romcontents[1, i]);
				
				define._armyLv[i] = 1;
				for(int j=0; j<5; j++)
					if(define._selected_army[j] == 0) {
						define._selected_army[j] = i + 1;
						break;
					}
				
				define.Instance.save_information();
				
				break;
			} else if(define._armyLv[i] == 0 && w > army[i])
				define._armyLv[i] = 1;
		}
#endregion
#region head
		// Items 1 and 2 only announce that they can now be bought; their level stays 0, and
		// set_headquarter_panel and onClickHeadUpgrade then offer the first purchase because the
		// wave has been reached.
		if(define._headLv[1] == 0 && w == 7) {
			show_notify_newtool("Available", "head_skill01_1", m_romtitle[2, 1], m_romcontents[2, 1]);
			define.Instance.save_information();
		}
		if(define._headLv[2] == 0 && w == 21) {
			show_notify_newtool("Available", "head_skill02_1", m_romtitle[2, 2], m_romcontents[2, 2]);
			define.Instance.save_information();
		}
		// Item 3, unlike items 1 and 2, is granted at level 1 for free on wave 33.
		if(define._headLv[3] == 0 && w == 33) {
			define._headLv[3] = 1;
			show_notify_newtool("Unlocked", "head_skill03_1", m_romtitle[2, 3], m_romcontents[2, 3]);
			define.Instance.save_information();
		}
#endregion
	}
	
	/// <summary>
	/// Turns off colliders under the "UI - Room" root so that only the notify panel takes input.
	/// onClickNotifyNewTool turns them back on when the player closes it.
	/// </summary>
	void show_notify_newtool(string unlocked, string pic, string title, string contents) {
		GameObject maingui = GameObject.Find("UI - Room");
		if (maingui != null) {
			define.Instance.set_collider(maingui, false);
		}
		NGUITools.SetActive(m_notify, true);
		m_notify_unlocked.text = unlocked;
		m_notify_pic.spriteName = pic;
		m_notify_title.text = title;
		m_notify_contents.text = contents;
	}
	
	/// <summary>
	/// The upgrade cost from level Lv to Lv+1. Each step adds an increase that itself grows by the
	/// first increase, so the result is baseprice + increase × Lv(Lv−1)/2. For example, base 50,
	/// increase 400, Lv 3 gives 50 + 400 + 800 = 1250. Lv 0 and 1 both return baseprice.
	/// </summary>
	int get_price(int baseprice, int increase, int Lv, int maxLv) {
		// Levels at or above maxLv are priced as maxLv − 1. With maxLv 10, the hard-mode levels 10
		// to 19 all cost the same as level 9.
		if(Lv >= maxLv)
			Lv = maxLv - 1;
		int a = increase;
		int r = baseprice;
		// After the loop, increase holds a, 2a, 3a, … and r has summed them Lv−1 times.
		for(int i=0; i<Lv-1; i++) {
			r += increase;
			increase += a;
		}
		return r;
	}
	
	/// <summary>
	/// Cost for the position headquarters item, indexed directly by the current level. Lv must be 0
	/// to 5 or the lookup throws; the hard-mode cap of 5 keeps callers in range.
	/// </summary>
	int get_priceHouse(int Lv) {
		int[] price = { 0, 1000, 10000, 50000, 100000, 100000 };
		return price[Lv];
	}
	
	/// <summary>
	/// Cannon upgrade cost by current level from 0 to 6. The level-0 price is overridden by callers
	/// with 9000 for the first purchase.
	/// </summary>
	int get_pricecannon(int Lv) {
		int[] price = { 9000, 18000, 27000, 27000, 27000, 27000, 27000 };
		return price[Lv];
	}
	
	/// <summary>
	/// Oven upgrade cost by current level from 0 to 3; level 3 is the cap in set_headquarter_panel.
	/// </summary>
	int get_priceoven(int Lv) {
		int[] price = { 0, 12000, 50000, 50000 };
		return price[Lv];
	}
	
	/// <summary>
	/// Stat at level Lv when it grows by a constant factor: basepoint × increase^(Lv−1), truncated
	/// to int, and 0 for Lv 0.
	/// </summary>
	public static int get_pointtype1(int basepoint, float increase, int Lv) {
		if(Lv == 0)
			return 0;
		float a = basepoint;
		for(int i=0; i<Lv-1; i++)
			a *= increase;
		return (int)a;
	}
	
	/// <summary>
	/// Like get_pointtype1, except that the growth factor switches from increase1 to increase2
	/// after Lv2−1 multiplications, so growth slows past level Lv2. For example, base 100, factors
	/// 1.4 then 1.1, Lv2 3, cLv 4 gives 100 × 1.4 × 1.4 × 1.1 = 215.6, which becomes 215.
	/// </summary>
	public static int get_pointtype2(int basepoint, float increase1, int cLv, float increase2, int Lv2) {
		if(cLv == 0)
			return 0;
		float a = basepoint;
		float c = increase1;
		for(int i=0; i<cLv-1; i++) {
			// The i-th multiplication takes the stat from level i+1 to i+2. From i = Lv2−1 onward
			// it uses increase2, so levels beyond Lv2 grow by the second factor.
			if(i >= Lv2 - 1)
				c = increase2;
			a *= c;
		}
		// The cast truncates rather than rounds. Values shown before and after an upgrade are both
		// truncated, so their difference may vary by one.
		return (int)a;
	}
	
	public static int get_pointHead(int Lv) {
		int[] price = { 0, 250, 1000, 5000, 10000, 15000, 15000 };
		return price[Lv];
	}
	
	/// <summary>
	/// Fills the Alice upgrade panel. Each block reads one entry of _alice_skillLv and writes to
	/// its own group of m_spr and m_label indices. Level 0 shows a locked portrait with the unlock
	/// wave, and reaching the cap (doubled when _hard is nonzero) hides the price. The price and
	/// stat formulas must stay identical to onClickAliceUpgrade, which recomputes them for the
	/// confirmation panel.
	/// </summary>
	void set_alice_panel() {
		int n;
		// attack army
		n = define._alice_skillLv[0];
		// Item 0 has no locked state. Its three labels are sword attack (base 9), gun attack (base
		// 5) and hp (base 100).
		if(n >= (define._hard == 0 ? 10 : 20)) {
			m_spr[4].gameObject.active = false;
			m_label[4].gameObject.active = false;
			m_label[0].text = "Lv MAX";
		} else {
			m_label[0].text = string.Format("Lv {0}", n);
			m_label[4].text = string.Format("{0}", get_price(50, 400, n, 10));
		}
		// The stats are recomputed after the max check, so even at Lv MAX they show the current
		// values.
		m_label[1].text = string.Format("{0}", get_pointtype2(9, 1.45f, n, 1.1f, 10));
		m_label[2].text = string.Format("{0}", get_pointtype2(5, 1.4f, n, 1.1f, 10));
		m_label[3].text = string.Format("{0}", get_pointtype2(100, 1.45f, n, 1.1f, 10));
		
		// gumsaeng
		n = define._alice_skillLv[1];
		if(n >= (define._hard == 0 ? 10 : 20)) {
			m_spr[7].gameObject.active = false;
			m_label[7].gameObject.active = false;
			m_label[5].text = "Lv MAX";
		} else {
			m_label[5].text = string.Format("Lv {0}", n);
			m_label[7].text = string.Format("{0}", get_price(100, 450, n, 10));
		}
		m_label[6].text = string.Format("{0}", get_pointtype2(20, 1.4f, n, 1.1f, 10));
		// bleeder
		n = define._alice_skillLv[2];
		// Level 0 means not yet unlocked by set_waveLock; the stat and price widgets are hidden
		// and the "_0" locked sprite is used.
		if(n == 0) {
			m_spr[8].spriteName = "alice_skill02_0";
			m_spr[9].gameObject.active = false;
			m_spr[10].gameObject.active = false;
			m_label[8].text = "Unlocked At Wave 4";
			m_label[9].gameObject.active = false;
			m_label[10].gameObject.active = false;
		} else {
			if(n >= (define._hard == 0 ? 10 : 20)) {
				m_label[8].text = "Lv MAX";
				m_label[10].gameObject.active = false;
				m_spr[10].gameObject.active = false;
			} else  {
				m_label[8].text = string.Format("Lv {0}", n);
				m_label[10].text = string.Format("{0}", get_price(350, 500, n, 10));
			}
			m_spr[8].spriteName = "alice_skill02_1";
			m_label[9].text = string.Format("{0}", get_pointtype2(36, 1.4f, n, 1.1f, 10));
		}
		// machine gun
		n = define._alice_skillLv[3];
		if(n == 0) {
			m_spr[11].spriteName = "alice_skill03_0";
			m_spr[12].gameObject.active = false;
			m_spr[13].gameObject.active = false;
			m_label[11].text = "Unlocked At Wave 8";
			m_label[12].gameObject.active = false;
			m_label[13].gameObject.active = false;
		} else {
			if(n >= (define._hard == 0 ? 10 : 20)) {
				m_label[11].text = "Lv MAX";
				m_label[13].gameObject.active = false;
				m_spr[13].gameObject.active = false;
			} else  {
				m_label[11].text = string.Format("Lv {0}", n);
				m_label[13].text = string.Format("{0}", get_price(1050, 550, n, 10));
			}
			m_spr[11].spriteName = "alice_skill03_1";
			m_label[12].text = string.Format("{0}", get_pointtype2(18, 1.3f, n, 1.1f, 10));
		}
		// cupycake
		n = define._alice_skillLv[4];
		if(n == 0) {
			m_spr[14].spriteName = "alice_skill04_0";
			m_spr[15].gameObject.active = false;
			m_spr[17].gameObject.active = false;
			m_spr[16].gameObject.active = false;
			m_label[14].text = "Unlocked At Wave 11";
			m_label[15].gameObject.active = false;
			m_label[16].gameObject.active = false;
		} else {
			// The cupcake and cheshire items have a cap half that of the others (5, or 10 in hard
			// mode), and get_price is clamped at 5 to match.
			if(n >= (define._hard == 0 ? 5 : 10)) {
				m_label[14].text = "Lv MAX";
				m_label[16].gameObject.active = false;
				m_spr[16].gameObject.active = false;
			} else  {
				m_label[14].text = string.Format("Lv {0}", n);
				m_label[16].text = string.Format("{0}", get_price(3000, 2700, n, 5));
			}
			m_spr[14].spriteName = "alice_skill04_1";
			// The cupcake shows a percentage that grows linearly: 150% at level 1 and 10 points
			// per level, so level 3 shows 170%.
			m_label[15].text = string.Format("{0}%", (150 + (n - 1) * 10));
		}
		// 100t hammer
		n = define._alice_skillLv[5];
		if(n == 0) {
			m_spr[18].spriteName = "alice_skill05_0";
			m_spr[19].gameObject.active = false;
			m_spr[20].gameObject.active = false;
			m_label[17].text = "Unlocked At Wave 22";
			m_label[18].gameObject.active = false;
			m_label[19].gameObject.active = false;
		} else {
			if(n >= (define._hard == 0 ? 10 : 20)) {
				m_label[17].text = "Lv MAX";
				m_label[19].gameObject.active = false;
				m_spr[20].gameObject.active = false;
			} else  {
				m_label[17].text = string.Format("Lv {0}", n);
				m_label[19].text = string.Format("{0}", get_price(4500, 600, n, 10));
			}
			m_spr[18].spriteName = "alice_skill05_1";
			m_label[18].text = string.Format("{0}", get_pointtype2(200, 1.3f, n, 1.1f, 10));
		}
		// cheshire
		n = define._alice_skillLv[6];
		if(n == 0) {
			m_spr[21].spriteName = "alice_skill06_0";
			m_spr[22].gameObject.active = false;
			m_spr[23].gameObject.active = false;
			m_label[20].text = "Unlocked At Wave 40";
			m_label[21].gameObject.active = false;
			m_label[22].gameObject.active = false;
		} else {
			if(n >= (define._hard == 0 ? 5 : 10)) {
				m_label[20].text = "Lv MAX";
				m_label[22].gameObject.active = false;
				m_spr[23].gameObject.active = false;
			} else  {
				m_label[20].text = string.Format("Lv {0}", n);
				m_label[22].text = string.Format("{0}", get_price(10000, 3500, n, 5));
			}
			m_spr[21].spriteName = "alice_skill06_1";
			m_label[21].text = string.Format("{0}", get_pointtype2(6000, 1.2f, n, 1.1f, 5));
		}
		// weapon tyrfing
		if(define._alice_weapon_buy[0] == 100) {
			m_spr[24].gameObject.active = false;
			m_label[23].gameObject.active = false;
		} else {
			// A weapon counts as bought when its _alice_weapon_buy entry is 100; otherwise the
			// fixed price 5000 is shown, matching onClickAliceUpgrade.
			m_label[23].text = "5000";
		}
		// weapon gun
		if(define._alice_weapon_buy[1] == 100) {
			m_spr[25].gameObject.active = false;
			m_label[24].gameObject.active = false;
		} else {
			m_label[24].text = "5000";
		}
	}
	
	/// <summary>
	/// Fills the army upgrade panel. Each unit i owns four widgets at i*4 to i*4+3 in both
	/// m_sprarmy and m_labelarmy: image, attack, hp and price.
	/// </summary>
	void set_army_panel() {
		// Parallel per-unit tables: unlock wave, upgrade base price and increase, base attack,
		// base hp and growth factor. They repeat the constants in set_waveLock and
		// onClickArmyUpgrade and have to be kept in step with them.
		int[] armylock = {0, 3, 5, 6, 9, 14, 16, 20, 23, 32};
		int[] price = { 50, 100, 220, 480, 0, 1250, 1980, 4200, 3700, 5300 };
		int[] price2 = { 300, 350, 400, 450, 0, 500, 600, 600, 550, 600 };
		int[] atk = { 4, 5, 15, 8, 0, 9, 30, 35, 160, 270 };
		int[] hp = { 35, 98, 46, 40, 35, 540, 90, 2350, 450, 1897 };
		float[] power = { 1.4f, 1.4f, 1.4f, 1.35f, 0f, 1.3f, 1.3f, 1.27f, 1.2f, 1.1f };
		
		for(int i=0; i<define._armyLv.Length; i++) {
			int n = define._armyLv[i];
			
			if(n == 0) {
				// A locked unit keeps its image but uses the "_1" sprite variant; unlocked units
				// use "_2", as in the selection panel.
				m_sprarmy[i*4].spriteName = string.Format("army{0:00}_1", i + 1);	// image
				m_sprarmy[i*4+1].gameObject.active = false;
				m_sprarmy[i*4+2].gameObject.active = false;
				m_sprarmy[i*4+3].gameObject.active = false;
				m_labelarmy[i*4].text = "Unlocked At Wave " + armylock[i];	// level
				m_labelarmy[i*4+1].gameObject.active = false;
				m_labelarmy[i*4+2].gameObject.active = false;
				m_labelarmy[i*4+3].gameObject.active = false;
			} else {
				// Unit 4 is capped at level 1, so once unlocked it always shows Lv MAX; its price
				// and attack entries are 0.
				int max = define._hard == 0 ? 10 : 20;
				if(i == 4)
					max = 1;
				if(n >= max) {
					m_labelarmy[i*4].text = "Lv MAX";		// level
					m_labelarmy[i*4+3].gameObject.active = false;
					m_sprarmy[i*4+3].gameObject.active = false;
				} else  {
					m_labelarmy[i*4].text = string.Format("Lv {0}", n);		// level
					// get_price is clamped at level 10 here even in hard mode, so the price shown
					// is the same for every level from 9 up to the hard cap of 20.
					m_labelarmy[i*4+3].text = string.Format("{0}", get_price(price[i], price2[i], n, 10));	// price
				}
				m_sprarmy[i*4].spriteName = string.Format("army{0:00}_2", i + 1);	// image
				m_labelarmy[i*4+1].text = string.Format("{0}", get_pointtype2(atk[i], power[i], n, 1.1f, 10));	// attack
				m_labelarmy[i*4+2].text = string.Format("{0}", get_pointtype2(hp[i], power[i], n, 1.1f, 10));	// hp
			}
		}
	}
	
	/// <summary>
	/// Fills the headquarters panel. i is the upcoming wave and decides whether items 1 and 2 can
	/// be bought yet. An owned item shows its level and next price; items 1 and 2 at level 0, once
	/// their wave is reached, show a fixed first-purchase price and a buy sprite instead.
	/// </summary>
	void set_headquarter_panel() {
		int n, i = define._stageno + 1;
		// position
		n = define._headLv[0];
		// The position item starts from whatever level is stored; at the cap it still shows its
		// current value from get_pointHead.
		if(n >= (define._hard == 0 ? 4 : 5)) {
			m_sprhead[2].gameObject.active = false;
			m_labelhead[2].gameObject.active = false;
			m_labelhead[1].text = string.Format("{0}", get_pointHead(n));
			m_labelhead[0].text = "Lv MAX";
		} else  {
			m_labelhead[0].text = string.Format("Lv {0}", n);
			m_labelhead[1].text = string.Format("{0}", get_pointHead(n));
			m_labelhead[2].text = string.Format("{0}", get_priceHouse(n));
		}
		// sabu
		n = define._headLv[1];
		// The upgrade sprite is reset first, because a previous call may have switched it to the
		// buy sprite.
		m_sprhead[5].spriteName = "alert_upgrade00";
		// Locked only while both conditions hold. Once wave 7 is reached, level 0 falls to the buy
		// branch below, and at any level above 0 the item stays available on every wave.
		if(i < 7 && n == 0) {
			m_sprhead[3].spriteName = "head_skill01_0";
			m_sprhead[4].gameObject.active = false;
			m_sprhead[5].gameObject.active = false;
			m_labelhead[3].text = "Available At Wave 7";
			m_labelhead[4].gameObject.active = false;
			m_labelhead[5].gameObject.active = false;
		} else {
			if(n >= (define._hard == 0 ? 10 : 20)) {
				m_labelhead[3].text = "Lv MAX";
				m_labelhead[5].gameObject.active = false;
				m_sprhead[5].gameObject.active = false;
			} else  {
				// The first purchase costs 300. The portrait stays in its "_0" form until the
				// level is above 0.
				if(n == 0) {
					m_labelhead[5].text = string.Format("{0}", 300);
					m_sprhead[5].spriteName = "alert_buy00";
					m_sprhead[3].spriteName = "head_skill01_0";
				} else {
					m_sprhead[3].spriteName = "head_skill01_1";
					m_labelhead[5].text = string.Format("{0}", get_price(750, 450, n, 10));
				}
				m_labelhead[3].text = string.Format("Lv {0}", n);
			}
			m_labelhead[4].text = string.Format("{0}", get_pointtype2(4, 1.4f, n, 1.1f, 10));
		}
		// perimeter
		n = define._headLv[2];
		m_sprhead[8].spriteName = "alert_upgrade00";
		// The same pattern as item 1, with wave 21, a first purchase price of 9000 and the
		// get_pricecannon table for later levels.
		if(i < 21 && n == 0) {
			m_sprhead[6].spriteName = "head_skill02_0";
			m_sprhead[7].gameObject.active = false;
			m_sprhead[8].gameObject.active = false;
			m_labelhead[6].text = "Available At Wave 21";
			m_labelhead[7].gameObject.active = false;
			m_labelhead[8].gameObject.active = false;
		} else {
			// This item's cap is 3, or 6 in hard mode; get_pricecannon has entries for levels 0 to
			// 6.
			if(n >= (define._hard == 0 ? 3 : 6)) {
				m_labelhead[6].text = "Lv MAX";
				m_labelhead[8].gameObject.active = false;
				m_sprhead[8].gameObject.active = false;
			} else  {
				if(n == 0) {
					m_labelhead[8].text = string.Format("{0}", 9000);
					m_sprhead[8].spriteName = "alert_buy00";
					m_sprhead[6].spriteName = "head_skill02_0";
				} else {
					m_sprhead[6].spriteName = "head_skill02_1";
					m_labelhead[8].text = string.Format("{0}", get_pricecannon(n));
				}
        		m_labelhead[6].text = string.Format("Lv {0}", n);
			}
			// The stat growth switches to the slower factor after level 3 (Lv2 = 3); for example,
			// level 4 gives 215.
			m_labelhead[7].text = string.Format("{0}", get_pointtype2(100, 1.4f, n, 1.1f, 3));
		}
		// ovenchief
		n = define._headLv[3];
		// Item 3 depends only on its level, since set_waveLock already sets it to 1 on wave 33.
		if(n == 0) {
			m_sprhead[9].spriteName = "head_skill03_0";
			m_sprhead[10].gameObject.active = false;
			m_labelhead[9].text = "Unlocked At Wave 33";
			m_labelhead[10].gameObject.active = false;
		} else {
			// The cap of 3 does not depend on _hard. Below the cap no stat is shown, only the
			// level and the oven price.
			if(n >= 3) {
				m_labelhead[9].text = "Lv MAX";
				m_labelhead[10].gameObject.active = false;
				m_sprhead[10].gameObject.active = false;
			} else  {
				m_sprhead[9].spriteName = "head_skill03_1";
				m_labelhead[10].text = string.Format("{0}", get_priceoven(n));
				m_labelhead[9].text = string.Format("Lv {0}", n);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the army and skill selection screen from define. Source buttons appear for owned
	/// items; each filled slot shows its item, and the source button it came from is made
	/// unclickable and covered by a disable sprite. This is what keeps one item from filling two
	/// slots.
	/// </summary>
	void set_select_army_skill_panel() {
		for(int i=0; i<define._armyLv.Length; i++) {
			// All disable overlays are cleared first, and the second loop then turns on only those
			// of items still selected, so the overlays left from a previous visit are reset.
			NGUITools.SetActive(m_willselect_army[i].gameObject, define._armyLv[i] > 0 ? true : false);
			NGUITools.SetActive(m_willselect_army_disable[i].gameObject, false);
		}
		for(int i=0; i<5; i++) {
			if(define._selected_army[i] == 0)
				NGUITools.SetActive(m_didselect_army[i].gameObject, false);
			else {
				string str = string.Format("army{0:00}_2", define._selected_army[i]);
				define.Instance.set_image_NGUIImageButton(m_didselect_army[i], str, str);
				// Slot values are 1-based item numbers and 0 means empty, so value v belongs to
				// source button v − 1.
				define.Instance.set_collider(m_willselect_army[define._selected_army[i] - 1].gameObject, false);
				NGUITools.SetActive(m_willselect_army_disable[define._selected_army[i] - 1].gameObject, true);
			}
		}
		
		// Skill button i stands for _alice_skillLv[i + 1]. Skill 0, the base attack item, is never
		// selectable, and a stored slot value equals the skill index.
		for(int i=0; i<6; i++) {
			NGUITools.SetActive(m_willselect_skill[i].gameObject, define._alice_skillLv[i + 1] > 0 ? true : false);
			NGUITools.SetActive(m_willselect_skill_disable[i].gameObject, false);
		}
		for(int i=0; i<2; i++) {
			if(define._selected_skill[i] == 0)
				NGUITools.SetActive(m_didselect_skill[i].gameObject, false);
			else {
				string str = string.Format("alice_skill{0:00}_1", define._selected_skill[i]);
				define.Instance.set_image_NGUIImageButton(m_didselect_skill[i], str, str);
				define.Instance.set_collider(m_willselect_skill[define._selected_skill[i] - 1].gameObject, false);
				NGUITools.SetActive(m_willselect_skill_disable[define._selected_skill[i] - 1].gameObject, true);
			}
		}
	}
	
	/// <summary>
	/// Empties one army slot, gives its unit's source button back, and then closes the gap by
	/// moving later selections forward in order, then redraws all five slot buttons.
	/// </summary>
	void onClickSelectArmyCancel(string type) {
		string pattern = "butCurArmy";
		// TrimStart removes every leading character found in the pattern, not the exact prefix.
		// Because no digit is in the pattern, only the digit suffix is left for int.Parse; a name
		// with a non-numeric suffix makes int.Parse throw.
		string result = type.TrimStart(pattern.ToCharArray());
		int n = int.Parse(result);
		
		if(define._selected_army[n] > 0) {
			define.Instance.PlayWave(audio, m_snd[0]);
			
			int idx = define._selected_army[n] - 1;
			define.Instance.set_collider(m_willselect_army[idx].gameObject, true);
			NGUITools.SetActive(m_willselect_army_disable[idx].gameObject, false);
			
			// Clicking an already empty slot does nothing because of the check above; no sound is
			// played and no state changes.
			define._selected_army[n] = 0;
			int[] tmp = new int[5];
			int o = 0, p = 0;
			// Compacts the slots: [3, 5, 7, 0, 0] with slot 0 cleared becomes [5, 7, 0, 0, 0]. tmp
			// starts as all zeros, so the tail stays empty.
			for(; o<5; o++)
				if(define._selected_army[o] > 0)
					tmp[p++] = define._selected_army[o];
			for(int k=0; k<5; k++)
				define._selected_army[k] = tmp[k];
			for(int k=0; k<5; k++) {
				NGUITools.SetActive(m_didselect_army[k].gameObject, define._selected_army[k] > 0 ? true : false);
				if(define._selected_army[k] > 0) {
					string str = string.Format("army{0:00}_2", define._selected_army[k]);
					define.Instance.set_image_NGUIImageButton(m_didselect_army[k], str, str);
				}
			}
		}
	}

	/// <summary>
	/// Puts the unit from source button n into the first empty of five slots as n + 1, then locks
	/// that source button. The same unit is kept out of a second slot by the disabled collider, not
	/// by a check in this method.
	/// </summary>
	void onClickSelectArmy(string type) {
		// With all five slots full the click is ignored silently.
		if(define._selected_army[0] > 0 && define._selected_army[1] > 0 && define._selected_army[2] > 0 && define._selected_army[3] > 0 && define._selected_army[4] > 0)
			return;
		
		define.Instance.PlayWave(audio, m_snd[0]);

		string pattern = "butSelectArmy";
		string result = type.TrimStart(pattern.ToCharArray());
		int n = int.Parse(result);
		
		// Slots stay packed at the front, since the cancel handler compacts them, so the first
		// empty slot is also the next free position.
		for(int i=0; i<5; i++) {
			if(define._selected_army[i] == 0) {
				define._selected_army[i] = n + 1;
			
				NGUITools.SetActive(m_didselect_army[i].gameObject, true);
				string str = string.Format("army{0:00}_2", define._selected_army[i]);
				define.Instance.set_image_NGUIImageButton(m_didselect_army[i], str, str);
				
				break;
			}
		}
		
		// Runs after the loop whether or not a slot was filled; the full-slots return above
		// guarantees one was.
		define.Instance.set_collider(m_willselect_army[n].gameObject, false);
		NGUITools.SetActive(m_willselect_army_disable[n].gameObject, true);
	}
	
	/// <summary>
	/// The skill version of onClickSelectArmyCancel, with two slots instead of five.
	/// </summary>
	void onClickSelectSkillCancel(string type) {
		string pattern = "butCurSkill";
		string result = type.TrimStart(pattern.ToCharArray());
		int n = int.Parse(result);
		
		if(define._selected_skill[n] > 0) {
			define.Instance.PlayWave(audio, m_snd[0]);

			int idx = define._selected_skill[n] - 1;
			define.Instance.set_collider(m_willselect_skill[idx].gameObject, true);
			NGUITools.SetActive(m_willselect_skill_disable[idx].gameObject, false);
			
			// Compacting two slots moves the remaining skill into slot 0 when slot 0 is the one
			// cleared.
			define._selected_skill[n] = 0;
			int[] tmp = new int[2];
			int o = 0, p = 0;
			for(; o<2; o++)
				if(define._selected_skill[o] > 0)
					tmp[p++] = define._selected_skill[o];
			for(int k=0; k<2; k++)
				define._selected_skill[k] = tmp[k];
			for(int k=0; k<2; k++) {
				NGUITools.SetActive(m_didselect_skill[k].gameObject, define._selected_skill[k] > 0 ? true : false);
				if(define._selected_skill[k] > 0) {
					string str = string.Format("alice_skill{0:00}_1", define._selected_skill[k]);
					define.Instance.set_image_NGUIImageButton(m_didselect_skill[k], str, str);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds skill button n to the first free of two skill slots as skill index n + 1 and locks the
	/// button.
	/// </summary>
	void onClickSelectSkill(string type) {
		if(define._selected_skill[0] > 0 && define._selected_skill[1] > 0)
			return;
		
		define.Instance.PlayWave(audio, m_snd[0]);
		
		string pattern = "butSelectSkill";
		string result = type.TrimStart(pattern.ToCharArray());
		int n = int.Parse(result);
		
		for(int i=0; i<2; i++) {
			if(define._selected_skill[i] == 0) {
				define._selected_skill[i] = n + 1;
			
				NGUITools.SetActive(m_didselect_skill[i].gameObject, true);
				string str = string.Format("alice_skill{0:00}_1", define._selected_skill[i]);
				define.Instance.set_image_NGUIImageButton(m_didselect_skill[i], str, str);
				
				break;
			}
		}
		// The locked button keeps the same skill from being picked for both slots.
		define.Instance.set_collider(m_willselect_skill[n].gameObject, false);
		NGUITools.SetActive(m_willselect_skill_disable[n].gameObject, true);
	}
	
	/// <summary>
	/// Opens upgrade panel n (1 Alice, 2 army, 3 headquarters), turns off the room panel's
	/// colliders, shows panel 6, and calls the matching panel builder by name.
	/// </summary>
	void onClickShowUpgrade(string type) 
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		
		string pattern = "butShowUpgradePanel";
		string result = type.TrimStart(pattern.ToCharArray());
		int n = int.Parse(result);

		// Entry n − 1 is the builder for panel n. A suffix outside 1 to 3 makes the lookup throw.
		string[] func_functionsArray = {
				"set_alice_panel",
				"set_army_panel",
				"set_headquarter_panel",
		};
		
		
		// The panel is shown before its builder runs, so the builder writes into widgets that are
		// already active.
		define.Instance.set_active_collider(m_panel[n].gameObject, true);
		define.Instance.set_collider(m_panel[0].gameObject, false);
		define.Instance.set_active_collider(m_panel[6].gameObject, true);
		// SendMessage calls the private builder on this component by name. With
		// DontRequireReceiver, a misspelled name is ignored without an error.
		SendMessage(func_functionsArray[n-1], SendMessageOptions.DontRequireReceiver);
		
		// A press and a 50-unit upward drag are sent to every scroll panel's UIDraggablePanel,
		// nudging each list from code; this requires every entry in m_scrollPanels to have that
		// component.
		foreach(UIPanel a in m_scrollPanels) {
			UIDraggablePanel draggablePanel = a.GetComponent<UIDraggablePanel>();
			draggablePanel.Press(true);
			draggablePanel.Drag(new Vector2(0f, 50f));
		}
	}
	
	/// <summary>
	/// Opens the confirmation panel for Alice item m_sbsel. Items 0 to 6 are levelled skills and 7
	/// and 8 are one-time weapon purchases. It computes the current and next stats and the price,
	/// then picks a layout code for set_upgradeconfirm_panel: 0 three stats, 1 one attack stat, 8
	/// three percentages, 6 buy, 4 hide all.
	/// </summary>
	void onClickAliceUpgrade(string type) 
	{
		string pattern = "butaliceitem";
		string result = type.TrimStart(pattern.ToCharArray());
		// The index is stored in the field because onClickUpgradeOK, a separate click, needs it
		// later.
		m_sbsel = int.Parse(result);
		
		define.Instance.PlayWave(audio, m_snd[0]);
		define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, "alert_upgrade00", "alert_upgrade01");
		
		string portrait = string.Empty;
		int chp = 0, catk = 0, nhp = 0, natk = 0, price = 0;
		// Weapon indices 7 and 8 have no entry in _alice_skillLv, so their level is taken as 0;
		// that also triggers the type-6 exception in set_upgradeconfirm_panel.
		int cLv = m_sbsel < 7 ? define._alice_skillLv[m_sbsel] : 0, cGunAtk = 0, nGunAtk = 0, paneltype = 1;
		if(cLv < (define._hard == 0 ? 10 : 20))
			paneltype = 1;
		else
			paneltype = 4;
		// Only item 0 shows three stats. The same formulas are used for levels cLv and cLv + 1, so
		// the panel previews exactly what set_alice_panel will show after the upgrade.
		if(m_sbsel == 0) {
			if(cLv < (define._hard == 0 ? 10 : 20))
				paneltype = 0;
			else
				paneltype = 4;
			price = get_price(50, 400, cLv, 10);
			chp = get_pointtype2(100, 1.45f, cLv, 1.1f, 10);
			nhp = get_pointtype2(100, 1.45f, cLv + 1, 1.1f, 10);
			catk = get_pointtype2(9, 1.45f, cLv, 1.1f, 10);
			natk = get_pointtype2(9, 1.45f, cLv + 1, 1.1f, 10);
			cGunAtk = get_pointtype2(5, 1.4f, cLv, 1.1f, 10);
			nGunAtk = get_pointtype2(5, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 1) {
			price = get_price(100, 450, cLv, 10);
			catk = get_pointtype2(20, 1.4f, cLv, 1.1f, 10);
			natk = get_pointtype2(20, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 2) {
			price = get_price(350, 500, cLv, 10);
			catk = get_pointtype2(36, 1.4f, cLv, 1.1f, 10);
			natk = get_pointtype2(36, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 3) {
			price = get_price(1050, 550, cLv, 10);
			catk = get_pointtype2(18, 1.3f, cLv, 1.1f, 10);
			natk = get_pointtype2(18, 1.3f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 4) {
			if(cLv < (define._hard == 0 ? 5 : 10))
				paneltype = 8;
			else
				paneltype = 4;
			price = get_price(3000, 2700, cLv, 5);
			// The cupcake "stats" are the percentage from set_alice_panel, used for all three
			// rows: at cLv 2 the rows read 160% before and 170% after.
			chp = 150 + (cLv - 1) * 10;
			nhp = 150 + cLv * 10;
			catk = 150 + (cLv - 1) * 10;
			natk = 150 + cLv * 10;
			cGunAtk = 150 + (cLv - 1) * 10;
			nGunAtk = 150 + cLv * 10;
		} else if(m_sbsel == 5) {
			price = get_price(4500, 600, cLv, 10);
			catk = get_pointtype2(200, 1.3f, cLv, 1.1f, 10);
			natk = get_pointtype2(200, 1.3f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 6) {
			if(cLv < (define._hard == 0 ? 5 : 10))
				paneltype = 1;
			else
				paneltype = 4;
			price = get_price(10000, 3500, cLv, 5);
			catk = get_pointtype2(6000, 1.2f, cLv, 1.1f, 5);
			natk = get_pointtype2(6000, 1.2f, cLv + 1, 1.1f, 5);
		} else if(m_sbsel == 7) {// weapon
			// A bought weapon (flag 100) gets layout 4, which hides the button, so it cannot be
			// bought twice.
			if(define._alice_weapon_buy[0] == 100)
				paneltype = 4;
			else
				paneltype = 6;
			portrait = "alice_skill09_1";
			price = 5000;
		} else if(m_sbsel == 8) {// weapon
			if(define._alice_weapon_buy[1] == 100)
				paneltype = 4;
			else
				paneltype = 6;
			portrait = "alice_skill10_1";
			price = 5000;
		}
		
		// The Alice panel and panel 6 are made unclickable while the confirmation is open;
		// onClickExitUpgrade turns them back on.
		define.Instance.set_collider(m_panel[1].gameObject, false);
		define.Instance.set_collider(m_panel[6].gameObject, false);
		define.Instance.set_active_collider(m_panel[5].gameObject, true);
		// Skill portraits use the "_1" sprite once owned and "_0" while locked; weapons pass their
		// fixed portrait and level 0.
		if(m_sbsel < 7)
			set_upgradeconfirm_panel(paneltype, string.Format("alice_skill{0:00}_", m_sbsel) + (cLv > 0 ? 1 : 0), m_romtitle[0, m_sbsel], m_romcontents[0, m_sbsel], chp, catk,
				nhp, natk, define._alice_skillLv[m_sbsel], define._alice_skillLv[m_sbsel] + 1, price, cGunAtk, nGunAtk);
		else
			set_upgradeconfirm_panel(paneltype, portrait, m_romtitle[0, m_sbsel], m_romcontents[0, m_sbsel], chp, catk,
				nhp, natk, 0, 0, price, cGunAtk, nGunAtk);
	 	
	}	
	
	/// <summary>
	/// The army version of onClickAliceUpgrade. Each unit gets attack and hp for the current and
	/// next level, from the same constants as set_army_panel, with layout 2 (attack and hp), 3
	/// (heal icon instead of attack) or 4 at the cap.
	/// </summary>
	void onClickArmyUpgrade(string type) 
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		
		string pattern = "butarmyitem";
		string result = type.TrimStart(pattern.ToCharArray());
		m_sbsel = int.Parse(result);
		define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, "alert_upgrade00", "alert_upgrade01");
		
		// Army stats go into the hp and attack slots of set_upgradeconfirm_panel: ghp becomes chp
		// and gatk becomes catk. The gun attack values stay 0 because no army layout shows them.
		int gatk = 0, ghp = 0, ngatk = 0, nghp = 0, price = 0, cLv = define._armyLv[m_sbsel], cGunAtk = 0, nGunAtk = 0, paneltype = 2;
		if(cLv < (define._hard == 0 ? 10 : 20))
			paneltype = 2;
		else
			paneltype = 4;
		if(m_sbsel == 0) {
			price = get_price(50, 300, cLv, 10);
			gatk = get_pointtype2(4, 1.4f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(4, 1.4f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(35, 1.4f, cLv, 1.1f, 10);
			nghp = get_pointtype2(35, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 1) {
			price = get_price(100, 350, cLv, 10);
			gatk = get_pointtype2(5, 1.4f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(5, 1.4f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(98, 1.4f, cLv, 1.1f, 10);
			nghp = get_pointtype2(98, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 2) {
			price = get_price(220, 400, cLv, 10);
			gatk = get_pointtype2(15, 1.4f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(15, 1.4f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(46, 1.4f, cLv, 1.1f, 10);
			nghp = get_pointtype2(46, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 3) {
			cLv = define._armyLv[3];
			price = get_price(480, 450, cLv, 10);
			gatk = get_pointtype2(8, 1.35f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(8, 1.35f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(40, 1.35f, cLv, 1.1f, 10);
			nghp = get_pointtype2(40, 1.35f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 4) {// fire boom
			// Unit 4 has no upgrade path. Layout 4 hides the button, matching its cap of 1 in
			// set_army_panel.
			paneltype = 4;
		} else if(m_sbsel == 5) {
			price = get_price(1250, 500, cLv, 10);
			gatk = get_pointtype2(9, 1.3f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(9, 1.3f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(540, 1.3f, cLv, 1.1f, 10);
			nghp = get_pointtype2(540, 1.3f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 6) {
			// Unit 6 uses layout 3, which shows the heal icon on the first stat.
			if(cLv < (define._hard == 0 ? 10 : 20))
				paneltype = 3;
			else
				paneltype = 4;
			price = get_price(1980, 600, cLv, 10);
			gatk = get_pointtype2(30, 1.3f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(30, 1.3f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(90, 1.3f, cLv, 1.1f, 10);
			nghp = get_pointtype2(90, 1.3f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 7) {
			price = get_price(4200, 600, cLv, 10);
			gatk = get_pointtype2(35, 1.27f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(35, 1.27f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(2350, 1.27f, cLv, 1.1f, 10);
			nghp = get_pointtype2(2350, 1.27f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 8) {
			price = get_price(3700, 550, cLv, 10);
			gatk = get_pointtype2(160, 1.2f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(160, 1.2f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(450, 1.2f, cLv, 1.1f, 10);
			nghp = get_pointtype2(450, 1.2f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 9) {
			price = get_price(5300, 600, cLv, 10);
			gatk = get_pointtype2(270, 1.1f, cLv, 1.1f, 10);
			ngatk = get_pointtype2(270, 1.1f, cLv + 1, 1.1f, 10);
			ghp = get_pointtype2(1897, 1.1f, cLv, 1.1f, 10);
			nghp = get_pointtype2(1897, 1.1f, cLv + 1, 1.1f, 10);
		}
		
		define.Instance.set_collider(m_panel[2].gameObject, false);
		define.Instance.set_collider(m_panel[6].gameObject, false);
		define.Instance.set_active_collider(m_panel[5].gameObject, true);
		// A locked unit (cLv 0) gets the "_1" portrait; set_upgradeconfirm_panel then turns its
		// layout into 4 because the level is 0.
		set_upgradeconfirm_panel(paneltype, string.Format("army{0:00}_", m_sbsel + 1) + (cLv > 0 ? 2 : 1), m_romtitle[1, m_sbsel], m_romcontents[1, m_sbsel], ghp, gatk,
			nghp, ngatk, cLv, cLv + 1, price, cGunAtk, nGunAtk);
	}	
	
	/// <summary>
	/// The headquarters version. Item 0 shows hp from get_pointHead (layout 5). Items 1 and 2
	/// become buyable (layout 6) once their wave is reached and upgradable (layout 1) once owned.
	/// Item 3 shows only level and price (layout 7).
	/// </summary>
	void onClickHeadUpgrade(string type) 
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		
		// The upcoming wave, compared against 7 and 21 exactly as set_headquarter_panel does.
		int i = define._stageno + 1;
		string pattern = "butheaditem";
		string result = type.TrimStart(pattern.ToCharArray());
		m_sbsel = int.Parse(result);
		define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, "alert_upgrade00", "alert_upgrade01");
		
		string portrait = string.Empty;
		int price = 0, cshp = 0, nshp = 0, csatk = 0, nsatk = 0, cLv = define._headLv[m_sbsel], paneltype = 1;
		
		if(m_sbsel == 0) {
			if(cLv < (define._hard == 0 ? 4 : 5))
				paneltype = 5;
			else
				paneltype = 4;
			portrait = "head_skill00_1";
			price = get_priceHouse(cLv);
			cshp = get_pointHead(cLv);
			nshp = get_pointHead(cLv + 1);
		} else if(m_sbsel == 1) {
			// The branches are checked in order: the cap first, then level 0 before the wave, then
			// level 0 from the wave on, then owned. An owned item before its wave keeps the
			// default layout 1.
			if(cLv >= (define._hard == 0 ? 10 : 20))
				paneltype = 4;
			else if(cLv == 0 && i < 7)
				paneltype = 4;
			else if(cLv == 0 && i >= 7)
				paneltype = 6;
			else if(cLv > 0 && i >= 7)
				paneltype = 1;
			portrait = "head_skill01_1";
			// The first purchase price is fixed at 300; after that get_price applies, matching the
			// label in set_headquarter_panel.
			price = cLv == 0 ? 300 : get_price(750, 450, cLv, 10);
			csatk = get_pointtype2(4, 1.4f, cLv, 1.1f, 10);
			nsatk = get_pointtype2(4, 1.4f, cLv + 1, 1.1f, 10);
		} else if(m_sbsel == 2) {
			if(cLv >= (define._hard == 0 ? 3 : 6))
				paneltype = 4;
			else if(cLv == 0 && i < 21)
				paneltype = 4;
			else if(cLv == 0 && i >= 21)
				paneltype = 6;
			else if(cLv > 0 && i >= 21)
				paneltype = 1;
			portrait = "head_skill02_1";
			price = cLv == 0 ? 9000 : get_pricecannon(cLv);
			csatk = get_pointtype2(100, 1.4f, cLv, 1.1f, 3);
			nsatk = get_pointtype2(100, 1.4f, cLv + 1, 1.1f, 3);
		} else if(m_sbsel == 3) {
			// Level 0, before wave 33, is still turned into layout 4 by set_upgradeconfirm_panel,
			// because that layout is not 6.
			if(cLv < 3)
				paneltype = 7;
			else
				paneltype = 4;
			portrait = "head_skill03_1";
			price = get_priceoven(cLv);
		}
		
		// The headquarters panel and panel 6 are made unclickable while the confirmation is open.
		define.Instance.set_collider(m_panel[3].gameObject, false);
		define.Instance.set_collider(m_panel[6].gameObject, false);
		define.Instance.set_active_collider(m_panel[5].gameObject, true);
		set_upgradeconfirm_panel(paneltype, portrait, m_romtitle[2, m_sbsel], m_romcontents[2, m_sbsel], cshp, csatk,
			nshp, nsatk, cLv, cLv + 1, price, 0, 0);
	}	
	
	/// <summary>
	/// Leaves the room with a fade to scene index 1.
	/// </summary>
	void onClickBackRoom() 
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		AutoFade.LoadLevel(1, 1.5f, 1.5f, Color.black);
	}
	
	/// <summary>
	/// Moves from the room to the army and skill selection panel. The gold panel is hidden and the
	/// room panel stops taking input. The selection widgets are rebuilt every time, because
	/// upgrades may have unlocked items since the last visit.
	/// </summary>
	void onClickNextSelectArmySkill()
	{
		NGUITools.SetActive(m_panelTotalgold.gameObject, false);
		define.Instance.PlayWave(audio, m_snd[0]);
		define.Instance.set_active_collider(m_panel[4].gameObject, true);
		define.Instance.set_collider(m_panel[0].gameObject, false);
		define.Instance.set_active_collider(m_panel[6].gameObject, false);
		
		set_select_army_skill_panel();
	}
	
	/// <summary>
	/// Closes every panel from index 1 up, whichever is open, and makes the room panel clickable
	/// again.
	/// </summary>
	void onClickExitUpgradePanel()
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		
		for(int i=1; i<m_panel.Length; i++)
			define.Instance.set_active_collider(m_panel[i].gameObject, false);
		define.Instance.set_collider(m_panel[0].gameObject, true);
		define.Instance.set_active_collider(m_panel[6].gameObject, false);
	}
	
	/// <summary>
	/// Opens the coin shop over whatever is showing. Every active panel from index 1 up loses its
	/// colliders so that only the shop takes input.
	/// </summary>
	void onClickBuyCoin() 
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		
		// Panel 0 is not touched here; if the shop opens from the room, the room panel keeps its
		// colliders.
		for(int i=1; i<m_panel.Length; i++)
			if(m_panel[i].gameObject.active)
				define.Instance.set_collider(m_panel[i].gameObject, false);
		
		define.Instance.set_active_collider(m_panel[7].gameObject, true);
	}
	
	/// <summary>
	/// Returns from army and skill selection to the room. It undoes onClickNextSelectArmySkill,
	/// showing the gold panel again.
	/// </summary>
	void onClickBackSelect() 
	{
		NGUITools.SetActive(m_panelTotalgold.gameObject, true);
		define.Instance.PlayWave(audio, m_snd[0]);
		
		define.Instance.set_active_collider(m_panel[4].gameObject, false);
		define.Instance.set_collider(m_panel[0].gameObject, true);
		define.Instance.set_active_collider(m_panel[6].gameObject, false);
	}
	
	/// <summary>
	/// Closes the confirmation panel and turns on the colliders of whichever upgrade panel (1 to 3)
	/// is open, plus panel 6, undoing what the upgrade-click handlers turned off.
	/// </summary>
	void onClickExitUpgrade()
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		
		// Only active panels are touched, so a hidden upgrade panel does not get colliders turned
		// back on.
		for(int i=1; i<4; i++)
			if(m_panel[i].gameObject.active)
				define.Instance.set_collider(m_panel[i].gameObject, true);
		define.Instance.set_collider(m_panel[6].gameObject, true);
		define.Instance.set_active_collider(m_panel[5].gameObject, false);
	}
	
	/// <summary>
	/// Fills the shared confirmation panel. type selects which stat rows appear: 0 attack, gun
	/// attack and hp; 8 the same as percentages; 1 attack only; 5 hp only; 2 attack and hp; 3 heal
	/// and hp; 4 nothing and no button; 6 buy button only; 7 upgrade button only. The price label
	/// text is later parsed by onClickUpgradeOK, so it must hold a plain integer.
	/// </summary>
	void set_upgradeconfirm_panel(int type, string portrait, string title, string contents, int chp, int catk, int nhp, int natk, int cLv, int nLv, int price, int cGunAtk, int nGunAtk) {
		// Anything at level 0 other than a purchase (type 6) is treated as locked. For example, a
		// skill not yet unlocked passed as type 1 ends up as type 4.
		if(type != 6 && cLv == 0)
			type = 4;
		
		m_upgradeconfirm_portrait.gameObject.active = true;
		m_upgradeconfirm_title.gameObject.active = true;
		m_upgradeconfirm_contents.gameObject.active = true;
		m_upgradeconfirm_LvBefore.gameObject.active = true;
		m_upgradeconfirm_LvAfter.gameObject.active = true;
		m_upgradeconfirm_price.gameObject.active = true;
		
		m_upgradeconfirm_portrait.spriteName = portrait;
		m_upgradeconfirm_title.text = title;
		m_upgradeconfirm_contents.text = contents;
		m_upgradeconfirm_LvBefore.text = string.Format("Lv{0}", cLv);
		m_upgradeconfirm_LvAfter.text = string.Format("Lv{0}", nLv);
		m_upgradeconfirm_price.text = string.Format("{0}", price);
		
		// The level labels are hidden for purchases and for level-0 items, since "Lv0 → Lv1" would
		// be shown for something not yet owned.
		m_upgradeconfirm_LvBefore.gameObject.active = (type != 6 && cLv > 0) ? true : false;
		m_upgradeconfirm_LvAfter.gameObject.active = (type != 6 && cLv > 0 && nLv > 0) ? true : false;
		
		// In layout 0 the row order is attack, gun attack, hp. onClickUpgradeOK depends on this
		// when it copies After[0..2] into _satk, _gatk and _mhp.
		if(type == 0 || type == 8) {
			m_upgradeconfirm_icons[0].spriteName = "alert_att";
			m_upgradeconfirm_icons[1].spriteName = "alert_att01";
			m_upgradeconfirm_icons[2].spriteName = "alert_hart";
			m_upgradeconfirm_Before[0].text = string.Format("{0}", catk);
			m_upgradeconfirm_After[0].text = string.Format("{0}", natk);
			m_upgradeconfirm_Before[1].text = string.Format("{0}", cGunAtk);
			m_upgradeconfirm_After[1].text = string.Format("{0}", nGunAtk);
			m_upgradeconfirm_Before[2].text = string.Format("{0}", chp);
			m_upgradeconfirm_After[2].text = string.Format("{0}", nhp);
			
			// Only the text gets the "%" suffix, which is why cupcake confirmations go through
			// layout 8 and never reach the parse in onClickUpgradeOK.
			if(type == 8) {
				m_upgradeconfirm_Before[0].text += "%";
				m_upgradeconfirm_After[0].text += "%";
				m_upgradeconfirm_Before[1].text += "%";
				m_upgradeconfirm_After[1].text += "%";
				m_upgradeconfirm_Before[2].text += "%";
				m_upgradeconfirm_After[2].text += "%";
			}
		} else if(type == 1 || type == 5) {
			// One row serves both layouts: attack values for type 1 and hp values for type 5.
			m_upgradeconfirm_icons[0].spriteName = type == 1 ? "alert_att" : "alert_hart";
			m_upgradeconfirm_icons[1].gameObject.active = false;
			m_upgradeconfirm_icons[2].gameObject.active = false;
			m_upgradeconfirm_mark[1].gameObject.active = false;
			m_upgradeconfirm_mark[2].gameObject.active = false;
			m_upgradeconfirm_Before[0].text = string.Format("{0}", type == 1 ? catk : chp);
			m_upgradeconfirm_After[0].text = string.Format("{0}", type == 1 ? natk : nhp);
			m_upgradeconfirm_Before[1].gameObject.active = false;
			m_upgradeconfirm_After[1].gameObject.active = false;
			m_upgradeconfirm_Before[2].gameObject.active = false;
			m_upgradeconfirm_After[2].gameObject.active = false;
		} else if(type == 2 || type == 3) {
			// Type 3 swaps the first icon to the heal symbol, but the value shown is still catk.
			m_upgradeconfirm_icons[0].spriteName = type == 3 ? "alert_care" : "alert_att";
			m_upgradeconfirm_icons[1].spriteName = "alert_hart";
			m_upgradeconfirm_icons[2].gameObject.active = false;
			m_upgradeconfirm_mark[2].gameObject.active = false;
			m_upgradeconfirm_Before[0].text = string.Format("{0}", catk);
			m_upgradeconfirm_After[0].text = string.Format("{0}", natk);
			m_upgradeconfirm_Before[1].text = string.Format("{0}", chp);
			m_upgradeconfirm_After[1].text = string.Format("{0}", nhp);
			m_upgradeconfirm_Before[2].gameObject.active = false;
			m_upgradeconfirm_After[2].gameObject.active = false;
		} else if(type == 4) { // all locked
			// Hides every stat widget, the level labels, the price and the button, so there is
			// nothing to confirm.
			m_upgradeconfirm_icons[0].gameObject.active = false;
			m_upgradeconfirm_icons[1].gameObject.active = false;
			m_upgradeconfirm_icons[2].gameObject.active = false;
			m_upgradeconfirm_mark[0].gameObject.active = false;
			m_upgradeconfirm_mark[1].gameObject.active = false;
			m_upgradeconfirm_mark[2].gameObject.active = false;
			m_upgradeconfirm_Before[0].gameObject.active = false;
			m_upgradeconfirm_After[0].gameObject.active = false;
			m_upgradeconfirm_Before[1].gameObject.active = false;
			m_upgradeconfirm_After[1].gameObject.active = false;
			m_upgradeconfirm_Before[2].gameObject.active = false;
			m_upgradeconfirm_After[2].gameObject.active = false;
			m_upgradeconfirm_LvBefore.gameObject.active = false;
			m_upgradeconfirm_LvAfter.gameObject.active = false;
			m_upgradeconfirm_price.gameObject.active = false;
			NGUITools.SetActive(m_upgradeconfirm_button.gameObject, false);
		} else if(type == 6 || type == 7) { // all locked - upgrade or buy
			// The button is turned back on here, since an earlier layout-4 call may have hidden
			// it. Only type 6 switches it to the buy sprites; the upgrade handlers reset it to the
			// upgrade sprites before each call.
			NGUITools.SetActive(m_upgradeconfirm_button.gameObject, true);
			if(type == 6)
				define.Instance.set_image_NGUIImageButton(m_upgradeconfirm_button, "alert_buy00", "alert_buy01");
			
			m_upgradeconfirm_icons[0].gameObject.active = false;
			m_upgradeconfirm_icons[1].gameObject.active = false;
			m_upgradeconfirm_icons[2].gameObject.active = false;
			m_upgradeconfirm_mark[0].gameObject.active = false;
			m_upgradeconfirm_mark[1].gameObject.active = false;
			m_upgradeconfirm_mark[2].gameObject.active = false;
			m_upgradeconfirm_Before[0].gameObject.active = false;
			m_upgradeconfirm_After[0].gameObject.active = false;
			m_upgradeconfirm_Before[1].gameObject.active = false;
			m_upgradeconfirm_After[1].gameObject.active = false;
			m_upgradeconfirm_Before[2].gameObject.active = false;
			m_upgradeconfirm_After[2].gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Buys what the confirmation panel shows. The price is read back from the panel's label, not
	/// recomputed. Which level to raise is decided by the first active panel of 1, 2 and 3 together
	/// with m_sbsel. The result is saved, and the coin label and the open upgrade panel are
	/// redrawn.
	/// </summary>
	void onClickUpgradeOK() {
		// Reads the text set by set_upgradeconfirm_panel; a label holding anything but an integer
		// makes int.Parse throw.
		int price = int.Parse(m_upgradeconfirm_price.text);
		if(define._coin < price) {
			define.Instance.PlayWave(base.audio, m_snd[2]);
			Debug.Log("Not enough money!");
			return;
		}
		// Coins are deducted before the level changes. Nothing here reverses the deduction, so any
		// failure after this point keeps the deduction.
		define._coin -= price;
		
		// Panel 1 is checked first. If more than one upgrade panel were active, the Alice branch
		// would take the purchase.
		if(m_panel[1].gameObject.active) {
			if(m_sbsel == 0) {
				define._alice_skillLv[m_sbsel]++;
				// For item 0 the new sword attack, gun attack and hp are read from the next-level
				// labels written by layout 0; this relies on that row order.
				define._satk = int.Parse(m_upgradeconfirm_After[0].text);
				define._gatk = int.Parse(m_upgradeconfirm_After[1].text);
				define._mhp = int.Parse(m_upgradeconfirm_After[2].text);
			} else if(m_sbsel == 7) {
				define._alice_weapon_buy[0] = 100;
			} else if(m_sbsel == 8) {
				define._alice_weapon_buy[1] = 100;
			} else
				define._alice_skillLv[m_sbsel]++;
			set_alice_panel();
		} else if(m_panel[2].gameObject.active) {
			define._armyLv[m_sbsel]++;
			set_army_panel();
		} else if(m_panel[3].gameObject.active) {
			define._headLv[m_sbsel]++;
			set_headquarter_panel();
		}
		// Saved before the confirmation closes, so a completed purchase is stored even if the
		// scene changes next.
		define.Instance.save_information();
		
		m_labelTotalGold.text = string.Format("{0}", define._coin);
		define.Instance.PlayWave(audio, m_snd[1]);

		// Closes the confirmation and restores the upgrade panel's colliders, as the exit button
		// does.
		onClickExitUpgrade();
	}
	
	/// <summary>
	/// Starts the battle scene (index 4) with a loading screen. Selections are saved first so that
	/// the battle scene reads them from define.
	/// </summary>
	void onClickNextGoBattle() 
	{
		int cnt = 0;
		for(int i=0; i<5; i++) {
			if(define._selected_army[i] > 0)
				cnt++;
		}
		// At least one army slot must be filled; otherwise the click does nothing and plays no
		// sound.
		if(cnt < 1)
			return;
		
		define.Instance.PlayWave(audio, m_snd[0]);
		define.Instance.save_information();
        AutoFade.Instance.start_loading();
		AutoFade.LoadLevel(4, 1.5f, 1.5f, Color.black);
	}
	
	/// <summary>
	/// Creates the coin pack confirmation popup for pack index. Both the room UI tagged MainUI and
	/// the shop panel lose their colliders until onClickTStoreCashButton handles the answer.
	/// </summary>
	void onCreateTStoreCashConfirmPanel(int index) {
		m_tstoreindex = index;
		
		GameObject mainUI = GameObject.FindWithTag("MainUI");
		if (mainUI != null) {
			define.Instance.set_collider(mainUI, false);
		}
		// The shop stays visible but unclickable behind the popup.
		define.Instance.set_collider(m_panel[7].gameObject, false);
		// The prefab is loaded and instantiated. Its pack picture and scale are then set by
		// looking up child objects by name, and each lookup is skipped if its object is not found.
		m_tstoreui = Instantiate(Resources.Load("prefabs/tstoreconfirm")) as GameObject;
		GameObject cash = GameObject.Find("tstorecash");
		if (cash != null) {
	        UISprite s = (UISprite)cash.GetComponent<UISprite>();
			// The sprite name carries the two-digit pack index, so pack 3 uses "cash_alert03".
			s.spriteName = string.Format("cash_alert{0:00}", m_tstoreindex);
		}
		
		GameObject top_canvas = GameObject.Find("Panel - TStore");
		if (top_canvas != null) {
			UIPanel p = (UIPanel)top_canvas.GetComponent<UIPanel>();
			p.transform.localScale = new Vector3(define.ratiox, define.ratioy, 1f);
		}
	}
	
	/// <summary>
	/// Handles the popup answer. YES either grants coins at once (define.debug) or starts a store
	/// purchase for the pack; any other button gives the shop its colliders back. The popup is
	/// destroyed in every case.
	/// </summary>
	void onClickTStoreCashButton(string type) {
		if (type.CompareTo("butTStoreCashYES") == 0) {
			// Coin amounts by pack index. success_purchase adds the same amounts for the matching
			// product identifiers.
			int[] price = {10000, 25000, 80000, 200000, 750000};
			// With define.debug the coins are added without going to the store, and the shop is
			// closed as after a real purchase.
			if(define.debug) {
				define.Instance.PlayWave(audio, m_snd[1]);
				define._coin += price[m_tstoreindex];
				m_labelTotalGold.text = string.Empty + define._coin;
				define.Instance.save_information();
				onClickExitCash();
			} else {
				// The shop stays unclickable while the purchase is pending. remove_loadingbar,
				// reached through onClickExitCash from success_purchase, failed_purchase or a
				// focus change, turns it back on.
				define.Instance.set_collider(m_panel[7].gameObject, false);
				switch(m_tstoreindex) {
					case 0:
						AndroidPurchases.PurchaseItem("adegold0000");
						break;
					case 1:
						AndroidPurchases.PurchaseItem("adegold0001");
						break;
					case 2:
						AndroidPurchases.PurchaseItem("adegold0002");
						break;
					case 3:
						AndroidPurchases.PurchaseItem("adegold0003");
						break;
					case 4:
						AndroidPurchases.PurchaseItem("adegold0004");
						break;
				}	
			}			
		} else {
			// Declining only gives the shop its input back; the shop itself stays open.
			define.Instance.set_collider(m_panel[7].gameObject, true);
		}
		// The popup object is destroyed at once and the field cleared, so a later answer does not
		// find a stale reference.
		if(m_tstoreui != null) {
			DestroyImmediate(m_tstoreui);
			m_tstoreui = null;
		}
	}
	
	/// <summary>
	/// Buys pack n straight from the shop, with no confirmation popup. Otherwise it follows the
	/// same debug and store paths as onClickTStoreCashButton.
	/// </summary>
	void onClickCash(string type) {
		string pattern = "butCash";
		// The shop button name ends in the pack index 0 to 4, and the TrimStart character
		// stripping leaves those digits.
		string result = type.TrimStart(pattern.ToCharArray());
		int n = int.Parse(result);
		m_tstoreindex = n;
		
		// An index outside 0 to 4 throws on this lookup in debug, and outside debug it starts no
		// purchase.
		int[] price = {10000, 25000, 80000, 200000, 750000};
		if(define.debug) {
			define.Instance.PlayWave(audio, m_snd[1]);
			define._coin += price[m_tstoreindex];
			m_labelTotalGold.text = string.Empty + define._coin;
			define.Instance.save_information();
			onClickExitCash();
		} else {
			// The shop stays unclickable until the purchase outcome, or a focus change, runs
			// onClickExitCash.
			define.Instance.set_collider(m_panel[7].gameObject, false);
			switch(m_tstoreindex) {
				case 0:
					AndroidPurchases.PurchaseItem("adegold0000");
					break;
				case 1:
					AndroidPurchases.PurchaseItem("adegold0001");
					break;
				case 2:
					AndroidPurchases.PurchaseItem("adegold0002");
					break;
				case 3:
					AndroidPurchases.PurchaseItem("adegold0003");
					break;
				case 4:
					AndroidPurchases.PurchaseItem("adegold0004");
					break;
			}
		}		
	}
	
	/// <summary>
	/// Removes the loading indicator if one exists and turns the shop panel's colliders back on.
	/// This ends any pending purchase state.
	/// </summary>
	void remove_loadingbar() {
		if(m_loading != null) {
			DestroyImmediate(m_loading);
			m_loading = null;
		}
		define.Instance.set_collider(m_panel[7].gameObject, true);
	}
	
	/// <summary>
	/// A failed or cancelled purchase closes the shop without changing coins.
	/// </summary>
	void failed_purchase(string msg) {
		onClickExitCash();
	}
	
	/// <summary>
	/// Credits coins for a finished store purchase by its product identifier, marks the player as a
	/// purchaser, saves, and closes the shop. An identifier outside the five known ones adds no
	/// coins but still sets the flag and closes the shop.
	/// </summary>
	void success_purchase(PurchaseInfo info) {
		define.Instance.PlayWave(audio, m_snd[2]);
		
		// The amounts here must match the price table in onClickCash and onClickTStoreCashButton,
		// which is used for debug grants.
		if(info.productId.CompareTo("adegold0000") == 0) {
			define._coin += 10000;
		} else if(info.productId.CompareTo("adegold0001") == 0) {
			define._coin += 25000;
		} else if(info.productId.CompareTo("adegold0002") == 0) {
			define._coin += 80000;
		} else if(info.productId.CompareTo("adegold0003") == 0) {
			define._coin += 200000;
		} else if(info.productId.CompareTo("adegold0004") == 0) {
			define._coin += 750000;
		}
		// Set on every call that reaches this point, together with the saved coins.
		define._ispurchase = 1;
		define.Instance.PlayWave(audio, m_snd[1]);
		m_labelTotalGold.text = string.Empty + define._coin;
		define.Instance.save_information();
		onClickExitCash();
	}
	
	/// <summary>
	/// Closes the coin shop and restores input: removes any loading bar, turns on the colliders of
	/// every active panel from index 1 up, then hides the shop.
	/// </summary>
	void onClickExitCash() 
	{
		define.Instance.PlayWave(audio, m_snd[0]);
		remove_loadingbar();
		// Panel 7 is still active during this loop and gets its colliders back too, just before
		// the next line hides it.
		for(int i=1; i<m_panel.Length; i++)
			if(m_panel[i].gameObject.active)
				define.Instance.set_collider(m_panel[i].gameObject, true);
		
		define.Instance.set_active_collider(m_panel[7].gameObject, false);
	}
	
	/// <summary>
	/// Dismisses the unlock notify and gives the room UI its colliders back, undoing
	/// show_notify_newtool.
	/// </summary>
	void onClickNotifyNewTool() {
		define.Instance.PlayWave(audio, m_snd[0]);
		NGUITools.SetActive(m_notify, false);
		
		GameObject maingui = GameObject.Find("UI - Room");
		if (maingui != null) {
			define.Instance.set_collider(maingui, true);
		}
	}
	
	public override void GUIGameEndMode_Destory() {
		
	}
	
	/// <summary>
	/// Once the scene fade-in finishes, the room panel takes input again.
	/// </summary>
	public override void did_fade_end() {
		define.Instance.set_collider(m_panel[0].gameObject, true);
	}



	/// <summary>
	/// Sends a pressed button's name to its handler. Names containing a prefix are followed by an
	/// index suffix, and exact names are compared in full. The method is split into independent
	/// if-chains starting at "butaliceitem", "butarmyitem" and "butheaditem", so a name not matched
	/// by one chain is still tested by the following ones.
	/// </summary>
	void OnClickButtonUp(string type)
	{
		// The battle button is matched by the literal name "onClickNextGoBattle", and the chain's
		// order decides which handler a name containing several prefixes reaches.
		if(type.Contains("butShowUpgradePanel"))
			onClickShowUpgrade(type);
		else if(type.CompareTo("butBackRoom") == 0)
			onClickBackRoom();
		else if(type.CompareTo("butNextSelectArmy") == 0)
			onClickNextSelectArmySkill();
		else if(type.CompareTo("butExitUpgradePanel") == 0)
			onClickExitUpgradePanel();
		else if(type.CompareTo("butBuyCoin") == 0)
			onClickBuyCoin();
		else if(type.CompareTo("butBackSelect") == 0)
			onClickBackSelect();
		// The second chain only handles Alice item buttons and the confirmation exit button.
		if(type.Contains("butaliceitem"))
			onClickAliceUpgrade(type);
		else if(type.CompareTo("butUpgradeExit") == 0)
			onClickExitUpgrade();
		// A one-line chain for army item buttons. Its result does not stop the chain that follows.
		if(type.Contains("butarmyitem"))
			onClickArmyUpgrade(type);
		// The last chain carries every remaining button, including the selection, coin shop and
		// notify buttons. "butCurArmy" and "butCurSkill" are tested before the "butSelect"
		// prefixes, each handled by its own branch.
		if(type.Contains("butheaditem"))
			onClickHeadUpgrade(type);
		else if(type.CompareTo("butUpgradeOK") == 0)
			onClickUpgradeOK();
		else if(type.Contains("butCurArmy"))
			onClickSelectArmyCancel(type);
		else if(type.Contains("butSelectArmy"))
			onClickSelectArmy(type);
		else if(type.Contains("butCurSkill"))
			onClickSelectSkillCancel(type);
		else if(type.Contains("butSelectSkill"))
			onClickSelectSkill(type);
		else if(type.CompareTo("onClickNextGoBattle") == 0)
			onClickNextGoBattle();
		else if(type.Contains("butCash"))
			onClickCash(type);
		else if(type.CompareTo("butExitCash") == 0)
			onClickExitCash();
		else if(type.CompareTo("butNotifyOK") == 0)
			onClickNotifyNewTool();
		else if(type.Contains("butTStoreCash"))
			onClickTStoreCashButton(type);
	}
	
	void OnClickButtonDown(string type) {
		
	}
	
	void OnActivate(UICheckbox check)
	{
		
	}
}
