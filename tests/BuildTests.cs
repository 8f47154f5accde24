/*
 * Saves a handful of define's static progress values and zeroes four of them. It then reloads
 * PlayerPrefs from the file, reads the values back, and checks each value and the coin line
 * written to the file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void ProgressSurvivesARestart()
	{
		using (var play = new Play())
		{
			define._coin = 1234;
			define._stageno = 7;
			define._armyLv[3] = 5;
			define._selected_skill[1] = 4;
			define._recoveryhp = 3.5f;
			define.Instance.save_information();

			define._coin = define._stageno = define._armyLv[3] = define._selected_skill[1] = 0;
			PlayerPrefs.Reload();
			define.Instance.read_information();

			Assert.Equal(1234, define._coin);
			Assert.Equal(7, define._stageno);
			Assert.Equal(5, define._armyLv[3]);
			Assert.Equal(4, define._selected_skill[1]);
			Assert.Equal(3.5f, define._recoveryhp);
			Assert.Contains("coin=1234", File.ReadAllText(play.prefs));
		}
	}
}
