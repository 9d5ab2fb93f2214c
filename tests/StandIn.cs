using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the server stand-in once on a free port, points the game's addresses and the data
/// folder at this machine, and gives every test a fresh engine.
/// </summary>
public abstract class StandIn : IDisposable
{
	public static readonly StandInServer Server;
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "standin-tests-" + Guid.NewGuid().ToString("N"));

	static StandIn()
	{
		var port = FreePort();
		Environment.SetEnvironmentVariable("STANDIN_WEB_BASE", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("STANDIN_DATA_PATH", DataPath);
		Server = new StandInServer(port);
		Server.Start();
		ServerHelper.ntpServer = "127.0.0.1";
		Engine.SetScenes("Boot", "Menu");
	}

	protected StandIn()
	{
		Engine.Reset();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.systemLanguage = SystemLanguage.English;
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	public static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>Runs frames until the condition holds, failing the test past the limit.</summary>
	public static void Until(Func<bool> condition, int maxFrames = 5000)
	{
		Assert.True(Engine.RunUntil(condition, maxFrames), "condition not reached");
	}

	/// <summary>A new inactive object with the component, its serialized fields set, then activated as a scene would.</summary>
	public static T Build<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component
	{
		var active = gameObject.activeSelf;
		gameObject.SetActive(false);
		var component = gameObject.AddComponent<T>();
		foreach (var (field, value) in fields)
			Engine.SetSerializedField(component, field, value);
		gameObject.SetActive(active);
		return component;
	}
}
