/*
 * Starts the game with the RemoteSettings.json shipped beside the tests and with the address of a
 * local NTP server, then opens the time attack menu. It checks that an internet connection is
 * reported, that mission 900 is active with the current time inside its window, and that the
 * counter shows the remaining days and hours.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The live-ops settings shipped with the game and network time from this machine, as the start uses them.
public class LiveOpsTests
{
	[Fact]
	public void TheShippedSettingsScheduleATimeAttackEventThatTheMenuShows()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json"));
		// NtpServer.Start returns an address that the game reads from GAME_NTP_SERVER for network
		// time.
		Environment.SetEnvironmentVariable("GAME_NTP_SERVER", NtpServer.Start());
		try {
			Engine.Reset();
			Scenes.Register();
			SceneManager.LoadScene("Menu");
			Engine.Run(1);
			var output = new StringWriter();
			foreach (string line in new[] { "click MainMenu/ModeSelection", "wait 1", "click ModeSelectionMenu/TimeAttackMenu", "wait 1" }) {
				Commands.Run(line, output);
			}

			Assert.True(GameManager.Instance.HasInternetConnection());
			TimeAttackInfo info = PlayerDataManager.Instance.PlayerData.TimeAttackInfo;
			Assert.True(info.EventIsActive);
			Assert.Equal(900, info.missionID);
			Assert.True(info.startTime <= DateTime.Now && DateTime.Now < info.endTime);
			// The expected label drops minutes, so 3 days, 5 hours and 40 minutes left reads "3d
			// 5h".
			TimeSpan left = info.endTime - DateTime.Now;
			Assert.Equal(left.Days + "d " + left.Hours + "h", GameObject.Find("TimeAttackMenu/timeLeftCounter").GetComponent<Text>().text);
		}
		finally {
			// These are cleared in finally so that later tests in the same process boot without
			// them, even when an assertion failed.
			Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
			Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null);
		}
	}
}
