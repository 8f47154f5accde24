using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 2, the room (the shop). Under `UI - Room`: the total gold and the nine panels
	/// (0 the room, 1-3 the hero's, army's and headquarters' items in scroll views, 4 the picks, 5 the
	/// upgrade confirm, 6 the upgrade frame, 7 buying gold, 8 a panel only closed with the rest). Panel
	/// 0's colliders start off: the room is loaded through AutoFade, whose fade end (did_fade_end)
	/// turns them on. The others start inactive. The new-item notice sits on a root of its own.</summary>
	static void Room()
	{
		GameRoom room = State<GameRoom>("GameRoom");
		room.m_snd = Sounds("room", 3);
		room.m_bgm = Add<AudioSource>("BGM");
		GameObject ui = Obj("UI - Room", null, "MainUI");

		GameObject gold = (room.m_panelTotalgold = Panel("Panel - TotalGold", ui)).gameObject;
		room.m_labelTotalGold = Label("labelTotalGold", gold);
		Button("butBuyCoin", gold);

		string[] names = { "Room", "Hero", "Army", "Head", "Select", "Confirm", "Upgrade", "Cash", "Extra" };
		room.m_scrollAnchors = new GameObject[3];
		room.m_scrollGrids = new GameObject[3];
		room.m_panel = Array(9, i =>
		{
			if (i < 1 || i > 3) return Panel("Panel - " + names[i], ui);
			UIPanel scroll = Panel("Panel - " + names[i], room.m_scrollAnchors[i - 1] = Obj("Anchor - " + names[i], ui));
			scroll.clipRange = new Vector4(0, 0, 440, 200);
			scroll.gameObject.AddComponent<UIDraggablePanel>();
			room.m_scrollGrids[i - 1] = Obj("Grid", scroll.gameObject);
			return scroll;
		});
		room.m_scrollPanels = new[] { room.m_panel[1], room.m_panel[2], room.m_panel[3] };
		GameObject[] p = Array(9, i => room.m_panel[i].gameObject);

		room.m_labelWave = Label("labelWave", p[0]);
		foreach (string b in new[] { "butShowUpgradePanel1", "butShowUpgradePanel2", "butShowUpgradePanel3", "butNextSelectArmy", "butBackRoom" })
			Button(b, p[0]);

		// The items: their labels and sprites, as the set_*_panel code indexes them, and one button each.
		GameObject[] grid = room.m_scrollGrids;
		room.m_label = Array(25, i => Label(string.Format("labelHero{0:00}", i), grid[0]));
		room.m_spr = Array(26, i => Sprite(string.Format("sprHero{0:00}", i), grid[0]));
		room.m_labelarmy = Array(40, i => Label(string.Format("labelArmy{0:00}", i), grid[1]));
		room.m_sprarmy = Array(40, i => Sprite(string.Format("sprArmy{0:00}", i), grid[1]));
		room.m_labelhead = Array(11, i => Label(string.Format("labelHead{0:00}", i), grid[2]));
		room.m_sprhead = Array(11, i => Sprite(string.Format("sprHead{0:00}", i), grid[2]));
		Array(9, i => Button("butaliceitem" + i, grid[0]));
		Array(10, i => Button("butarmyitem" + i, grid[1]));
		Array(4, i => Button("butheaditem" + i, grid[2]));

		// The picks: units and skills to pick, their greyed covers, and the picked ones.
		room.m_willselect_army = Array(10, i => Pick("butSelectArmy" + i, p[4], string.Format("army{0:00}_2", i + 1)));
		room.m_willselect_army_disable = Array(10, i => Sprite("disableArmy" + i, p[4], "disable"));
		room.m_didselect_army = Array(5, i => ImageButton("butCurArmy" + i, p[4]));
		room.m_willselect_skill = Array(6, i => Pick("butSelectSkill" + i, p[4], string.Format("alice_skill{0:00}_1", i + 1)));
		room.m_willselect_skill_disable = Array(6, i => Sprite("disableSkill" + i, p[4], "disable"));
		room.m_didselect_skill = Array(2, i => ImageButton("butCurSkill" + i, p[4]));
		Button("butBackSelect", p[4]);
		Button("onClickNextGoBattle", p[4]);

		room.m_upgradeconfirm_portrait = Sprite("confirmPortrait", p[5]);
		room.m_upgradeconfirm_title = Label("confirmTitle", p[5]);
		room.m_upgradeconfirm_contents = Label("confirmContents", p[5]);
		room.m_upgradeconfirm_LvBefore = Label("confirmLvBefore", p[5]);
		room.m_upgradeconfirm_LvAfter = Label("confirmLvAfter", p[5]);
		room.m_upgradeconfirm_price = Label("confirmPrice", p[5]);
		room.m_upgradeconfirm_icons = Array(3, i => Sprite("confirmIcon" + i, p[5]));
		room.m_upgradeconfirm_Before = Array(3, i => Label("confirmBefore" + i, p[5]));
		room.m_upgradeconfirm_mark = Array(3, i => Label("confirmMark" + i, p[5], ">"));
		room.m_upgradeconfirm_After = Array(3, i => Label("confirmAfter" + i, p[5]));
		room.m_upgradeconfirm_button = ImageButton("butUpgradeOK", p[5]);
		Button("butUpgradeExit", p[5]);

		Button("butExitUpgradePanel", p[6]);
		Array(5, i => Button("butCash" + i, p[7]));
		Button("butExitCash", p[7]);

		foreach (Collider c in p[0].GetComponentsInChildren<Collider>())
			c.enabled = false;
		for (int i = 1; i < 9; i++)
			p[i].SetActiveRecursively(false);

		GameObject notify = room.m_notify = Panel("Panel - Notify", Obj("UI - Notify")).gameObject;
		room.m_notify_pic = Sprite("notifyPic", notify);
		room.m_notify_unlocked = Label("notifyUnlocked", notify);
		room.m_notify_title = Label("notifyTitle", notify);
		room.m_notify_contents = Label("notifyContents", notify);
		Button("butNotifyOK", notify);
		notify.SetActiveRecursively(false);
	}

	/// <summary>A pick button showing the unit's or skill's picture.</summary>
	static UIImageButton Pick(string name, GameObject parent, string sprite)
	{
		UIImageButton button = ImageButton(name, parent);
		button.target.spriteName = button.normalSprite = sprite;
		return button;
	}
}
