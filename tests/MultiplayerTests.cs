/*
 * Online multiplayer between two starts on this machine: this test's engine is the first start (it hosts), a second
 * start of the host program joins it over the network stand-in; the host's hit ends the round on both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class MultiplayerTests
{
	static readonly string[] entry = { "click MainMenu/Multiplayer", "wait 1", "click CarSelectionMenu/playButton" };

	static Process SecondStart(string address)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		start.Environment["GAME_DATA_PATH"] = Directory.CreateTempSubdirectory().FullName;
		start.Environment["GAME_MULTIPLAYER_HOST"] = address;
		Process other = Process.Start(start);
		other.StandardInput.AutoFlush = true;
		other.OutputDataReceived += (sender, e) => { lock (seen) seen.AppendLine(e.Data); };
		other.ErrorDataReceived += (sender, e) => { lock (seen) seen.AppendLine(e.Data); };
		other.BeginOutputReadLine();
		other.BeginErrorReadLine();
		return other;
	}

	static readonly System.Text.StringBuilder seen = new System.Text.StringBuilder();
	static MultiplayerScene Scene => GameObject.Find(Loader.SCENE_MANAGER_NAME)?.GetComponent<MultiplayerScene>();

	// Runs this start's frames for about the given seconds while the second start runs the same time.
	static void Wait(Process other, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.5f) {
			other.StandardInput.WriteLine("wait 0.5");
			Engine.Run(0.5f);
		}
	}

	static int started;
	static void Started(GameStateEvent e) { if (e == GameStateEvent.GameStarted) started++; }

	static void Until(Process other, Func<bool> done)
	{
		for (int i = 0; i < 60 && !done(); i++) {
			Wait(other, 0.5f);
		}
		Assert.True(done());
	}

	[Fact]
	public void TwoStartsPlayARoundToItsEnd()
	{
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string address = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Environment.SetEnvironmentVariable("GAME_MULTIPLAYER_HOST", address);
		Process other = null;
		seen.Clear();
		started = 0;
		BaseScene.GameStateChanged += Started;
		try {
			GameSetup.Start();
			Scenes.Register();
			SceneManager.LoadScene("Menu");
			Engine.Run(1);
			var output = new StringWriter();
			foreach (string line in entry.Append("wait 4")) {
				Commands.Run(line, output);
			}
			Assert.Equal("", output.ToString());
			var shown = new StringWriter();
			Commands.Show(shown);
			Assert.Contains("text   /Canvas/multiplayerInfoScreen/mainText: waiting_opponent", shown.ToString());
			Assert.True(NetworkServer.active);

			other = SecondStart(address);
			foreach (string line in entry) {
				other.StandardInput.WriteLine(line);
			}
			Until(other, () => started == 1);
			MultiplayerScene scene = Scene;
			Assert.Equal(2, MyNetworkManager.Players.Count);
			Assert.True(MyNetworkManager.AllPlayersLoaded());

			CarBehavior blue = scene.cars.Single(c => c.GetPlayer() == 1), red = scene.cars.Single(c => c.GetPlayer() == 2);
			Assert.True(Physics2D.SimulateContact(red.Helmet.GetComponent<Collider2D>(), blue.Body.GetComponent<Collider2D>()));
			Wait(other, 0.5f);
			Assert.True(scene.roundOver);
			Assert.True(GameObject.Find("Canvas/panelClassicModeUI").GetComponent<ClassicModeUI>().p1ScoreStars[0].activeSelf);
			Wait(other, 1f);
			other.StandardInput.WriteLine("show");
			other.StandardInput.WriteLine("quit");
			other.WaitForExit();
			string client = seen.ToString();
			Assert.Contains("Game started", client);
			Assert.Contains("EndRound()", client);
			Assert.Contains("image  /Canvas/panelClassicModeUI/_star: ", client);
			Assert.DoesNotContain("Exception", client);
			GameSetup.AssertNoException();
		}
		finally {
			if (other != null && !other.HasExited) {
				other.Kill();
			}
			NetworkManager.singleton?.StopHost();
			Environment.SetEnvironmentVariable("GAME_MULTIPLAYER_HOST", null);
			BaseScene.GameStateChanged -= Started;
			GameSetup.Stop();
		}
	}
}
