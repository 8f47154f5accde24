/*
 * Exercises the room scene. Room writes saved progress, starts the program and loads the room
 * through AutoFade. Each test then clicks buttons by name and checks the printed screen, define's
 * static picks and the PlayerPrefs file. Saved reads that file afresh on each call, so a check
 * sees what the last click wrote. Purchases switch between unpaid and paid through
 * AndroidPurchases, and going to battle or the title is confirmed by the printed scene loads.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The room (scene 2), reached as the program reaches it: through AutoFade, whose fade end
/// turns the room's buttons on.</summary>
public class RoomTests
{
	static Play Room(params string[] saved)
	{
		var play = new Play(saved);
		AutoFade.LoadLevel(2, 1.5f, 1.5f, Color.black);
		// The 4-second wait runs past the fade's end, which must come before the room's buttons
		// answer clicks.
		play.Run("wait 4");
		return play;
	}

	static string Saved(Play play) { return File.ReadAllText(play.prefs); }

	[Fact]
	public void EntryShowsProgressAndAnnouncesTheWavesUnlock()
	{
		using (var play = Room("stageno=7", "coin=1234"))
		{
			string shown = play.Show();
			// Entering at stageno=7 shows wave 8 and, before any click, saves alice_skillLv03=1
			// and selected_skill1=3. butBuyCoin stays hidden until the notice is dismissed.
			Assert.Contains("label labelWave: 8  WAVE", shown);
			Assert.Contains("label labelTotalGold: 1234", shown);
			Assert.Contains("label notifyTitle: Heavy Machine Gun", shown);
			Assert.DoesNotContain("button butBuyCoin", shown);
			Assert.Contains("alice_skillLv03=1", Saved(play));
			Assert.Contains("selected_skill1=3", Saved(play));

			play.Run("click butNotifyOK");
			Assert.DoesNotContain("notifyTitle", play.Show());
			Assert.Contains("button butBuyCoin", play.Show());
		}
	}

	[Fact]
	public void UpgradePanelsShowItemsAndClose()
	{
		using (var play = Room("stageno=3"))
		{
			string[][] panels = {
				new[] { "label labelHero00: Lv 1", "label labelHero04: 50", "label labelHero14: Unlocked At Wave 11", "button butaliceitem8" },
				new[] { "label labelArmy04: Lv 1", "label labelArmy07: 100", "label labelArmy08: Unlocked At Wave 5", "button butarmyitem9" },
				new[] { "label labelHead01: 250", "label labelHead02: 1000", "label labelHead03: Available At Wave 7", "button butheaditem3" } };
			// Panel i opens with butShowUpgradePanel(i + 1) and is checked against row i. The
			// row's first line also marks that the panel has closed, and butBackRoom is hidden
			// only while a panel is open.
			for (int i = 0; i < 3; i++)
			{
				string shown = play.Run("click butShowUpgradePanel" + (i + 1), "show");
				foreach (string line in panels[i]) Assert.Contains(line, shown);
				Assert.DoesNotContain("button butBackRoom", shown);
				shown = play.Run("click butExitUpgradePanel", "show");
				Assert.DoesNotContain(panels[i][0], shown);
				Assert.Contains("button butBackRoom", shown);
			}
		}
		// The upgrade window shows a unit's values as its list does.
		using (var play = Room("stageno=24", "armyLv07=2"))
		{
			// At stageno=24 with armyLv07=2, the list label and the confirm window's before-value
			// both read 44.
			string shown = play.Run("click butShowUpgradePanel2", "click butarmyitem7", "show");
			Assert.Contains("label labelArmy29: 44", shown);
			Assert.Contains("label confirmBefore0: 44", shown);
		}
	}

	[Fact]
	public void UpgradePaysRaisesSavesAndBuysAWeapon()
	{
		using (var play = Room("stageno=3", "coin=5050"))
		{
			// From 5050 coins, hero item 0 costs 50 (5050 − 5000). It rises to level 2, shows 450
			// as its next price, and saves both the level and satk=13.
			string shown = play.Run("click butShowUpgradePanel1", "click butaliceitem0", "click butUpgradeOK", "show");
			Assert.Contains("label labelTotalGold: 5000", shown);
			Assert.Contains("label labelHero00: Lv 2", shown);
			Assert.Contains("label labelHero04: 450", shown);
			Assert.DoesNotContain("butUpgradeOK", shown);
			Assert.Contains("alice_skillLv00=2", Saved(play));
			Assert.Contains("satk=13", Saved(play));

			// Item 7 then costs the remaining 5000. coin=0 and alice_weapon_buy0=100 are saved,
			// and the item's label leaves the list.
			play.Run("click butaliceitem7", "click butUpgradeOK");
			Assert.Contains("alice_weapon_buy0=100", Saved(play));
			Assert.Contains("coin=0", Saved(play));
			Assert.DoesNotContain("labelHero23", play.Show());

			play.Run("click butExitUpgradePanel", "click butNextSelectArmy", "click onClickNextGoBattle", "wait 3.5");
			// After the picks and the fade to battle, the hero plays Heroidle_1.
			Assert.Equal("Heroidle_1", GameObject.Find("Player").GetComponent<EasyMotion2D.SpriteAnimation>().playing);
		}
	}

	[Fact]
	public void UpgradeOkRaisesTheOpenPanelsItem()
	{
		using (var play = Room("stageno=3", "coin=5000"))
		{
			// Army item 1 and headquarters item 0 together cost 5000 − 3900 = 1100. Hero item 0
			// stays at level 1, so OK raises only the item of the open panel.
			play.Run("click butShowUpgradePanel2", "click butarmyitem1", "click butUpgradeOK", "click butExitUpgradePanel",
				"click butShowUpgradePanel3", "click butheaditem0", "click butUpgradeOK");
			Assert.Contains("armyLv01=2", Saved(play));
			Assert.Contains("headLv00=2", Saved(play));
			Assert.Contains("alice_skillLv00=1", Saved(play));
			Assert.Contains("coin=3900", Saved(play));
		}
	}

	[Fact]
	public void UpgradeRefusedWithoutGoldOrForLockedItems()
	{
		using (var play = Room("stageno=3", "coin=10"))
		{
			string shown = play.Run("click butShowUpgradePanel1", "click butaliceitem0", "click butUpgradeOK", "show");
			// With 10 coins the refusal prints and nothing changes: the gold, the level and the OK
			// button all stay.
			Assert.Contains("Not enough money!", shown);
			Assert.Contains("label labelTotalGold: 10", shown);
			Assert.Contains("label labelHero00: Lv 1", shown);
			Assert.Contains("button butUpgradeOK", shown);

			// Locked item 4 still opens its confirm window with its title, but offers no OK
			// button.
			shown = play.Run("click butUpgradeExit", "click butaliceitem4", "show");
			Assert.Contains("label confirmTitle: Growing Cupcake", shown);
			Assert.DoesNotContain("button butUpgradeOK", shown);
		}
	}

	[Fact]
	public void PicksAddAndRemoveClosingTheGap()
	{
		using (var play = Room("stageno=7"))
		{
			// Button k appends k + 1, and removing slot 0 shifts the rest left. Units starting at
			// {1} gain 3 and 4 and lose slot 0, giving {3, 4, 0, 0, 0}. Skills {1, 3} lose slot 0
			// and gain 2, giving {3, 2}.
			play.Run("click butNotifyOK", "click butNextSelectArmy", "click butSelectArmy2", "click butSelectArmy3", "click butCurArmy0",
				"click butCurSkill0", "click butSelectSkill1");
			Assert.Equal(new[] { 3, 4, 0, 0, 0 }, define._selected_army);
			Assert.Equal(new[] { 3, 2 }, define._selected_skill);
			string shown = play.Run("show");
			Assert.Contains("button butSelectArmy0", shown);
			Assert.DoesNotContain("button butCurArmy2", shown);
			// While picking, the gold label is hidden and unit button 0 shows. butBackSelect
			// brings back the gold label and the next button.
			Assert.DoesNotContain("labelTotalGold", shown);

			shown = play.Run("click butBackSelect", "show");
			Assert.Contains("label labelTotalGold: 0", shown);
			Assert.Contains("button butNextSelectArmy", shown);
		}
	}

	[Fact]
	public void PickRules_FiveUnitsTwoSkillsAndAUnitToGo()
	{
		using (var play = Room("stageno=7", "armyLv04=1", "armyLv05=1"))
		{
			play.Run("click butNotifyOK", "click butNextSelectArmy");
			// butSelectArmy5 would append 6, but the list already holds five units. A third skill
			// cannot join the full {1, 3}.
			play.Run("click butSelectArmy1", "click butSelectArmy2", "click butSelectArmy3", "click butSelectArmy4", "click butSelectArmy5", "click butSelectSkill1");
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, define._selected_army);
			Assert.Equal(new[] { 1, 3 }, define._selected_skill);
			string shown = play.Show();
			Assert.Contains("button butSelectArmy5", shown);
			Assert.Contains("button butSelectSkill1", shown);

			// Removing slot 0 five times empties every unit. Going to battle then loads nothing,
			// and the loading flag stays false.
			for (int i = 0; i < 5; i++) play.Run("click butCurArmy0");
			Assert.DoesNotContain("scene 4", play.Run("click onClickNextGoBattle", "wait 2"));
			Assert.False(AutoFade.Instance.m_didCheckLoading);
		}
	}

	[Fact]
	public void ToBattleSavesAndLoadsWithTheLoadingFlag()
	{
		using (var play = Room("stageno=3"))
		{
			play.Run("click butNextSelectArmy", "click butSelectArmy1", "click onClickNextGoBattle");
			// The flag is set and selected_army01=2 is saved by the click itself, before the
			// 2-second wait brings scene 4.
			Assert.True(AutoFade.Instance.m_didCheckLoading);
			Assert.Contains("selected_army01=2", Saved(play));
			Assert.Contains("scene 4 loaded", play.Run("wait 2"));
		}
	}

	[Fact]
	public void BuyingGoldUnpaidThenPaid()
	{
		using (var play = Room("stageno=3", "coin=100"))
		{
			Assert.Contains("button butCash0", play.Run("click butBuyCoin", "show"));
			// While unpaid, choosing butCash0 closes the list without adding gold.
			string shown = play.Run("click butCash0", "show");
			Assert.DoesNotContain("butCash0", shown);
			Assert.Contains("label labelTotalGold: 100", shown);

			AndroidPurchases.SetPaidForTest(true);
			shown = play.Run("click butBuyCoin", "click butCash2", "show");
			// Once paid, butCash2 adds 80000 (100 → 80100) and saves it at once, with define.debug
			// still false.
			Assert.Contains("label labelTotalGold: 80100", shown);
			Assert.Contains("coin=80100", Saved(play));
			Assert.False(define.debug);

			Assert.DoesNotContain("butCash0", play.Run("click butBuyCoin", "click butExitCash", "show"));
		}
	}

	[Fact]
	public void BackRoomGoesToTheTitle()
	{
		using (var play = Room("stageno=3"))
			Assert.Contains("scene 1 loaded", play.Run("click butBackRoom", "wait 2"));
	}
}
