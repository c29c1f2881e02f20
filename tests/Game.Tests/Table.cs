using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the host runs it: the scene loaded on the engine stand-in with its own PlayerPrefs file,
/// driven by taps, messages and simulated time.
/// </summary>
public sealed class Table : IDisposable
{
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
	readonly string mpURL;

	/// <summary>Nothing listens on port 9 of loopback: multiplayerSupport's start-up call fails at once.</summary>
	public Table(string mpURL = "http://127.0.0.1:9/")
	{
		this.mpURL = mpURL;
		// The same deal on every run unless a test picks its own seed.
		UnityEngine.Random.InitState(1);
		Start();
	}

	public void Start()
	{
		EngineHost.Reset();
		EngineHost.PrefsPath = Prefs;
		EngineHost.LoadScene(() => gameScene.build(mpURL));
		EngineHost.Step(EngineHost.FrameTime);
	}

	/// <summary>The program ends as the host ends it and starts again on the same PlayerPrefs.</summary>
	public void Restart()
	{
		EngineHost.End();
		Start();
	}

	public GameManager Manager => EngineHost.Find<GameManager>();

	public T Find<T>() where T : Component => EngineHost.Find<T>();

	public void Tap(string button)
	{
		Assert.True(EngineHost.Tap(button), "no active button " + button);
		EngineHost.Step(EngineHost.FrameTime);
	}

	public bool CanTap(string button) => EngineHost.Tap(button);

	public void Wait(float seconds) => EngineHost.Step(seconds);

	public string Screen => EngineHost.ScreenText();

	/// <summary>A private field or property of the game manager, as the inspector's debug view shows it.</summary>
	public T Get<T>(string name)
	{
		FieldInfo f = typeof(GameManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		return (T)f.GetValue(Manager);
	}

	public void Set(string name, object value)
	{
		typeof(GameManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Manager, value);
	}

	public object Call(string method, params object[] args)
	{
		return typeof(GameManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Manager, args);
	}

	public PlayerModel Player(int seat) => Get<PlayerModel[]>("player")[seat];

	/// <summary>From the menu through the setup's defaults to the first hand.</summary>
	public void NewGame()
	{
		Tap("buttonStartNewGame");
		Tap("buttonStartGame");
		Wait(5);
	}

	/// <summary>Waits until the owner's bet wheel shows or the seconds run out.</summary>
	public bool WaitForOwnerTurn(float seconds = 120)
	{
		for (float t = 0; t < seconds; t += 0.5f)
		{
			if (Manager.playerControls.gameObject.activeInHierarchy && Manager.playerControls.buttonStay.gameObject.activeInHierarchy)
				return true;
			Wait(0.5f);
		}
		return false;
	}

	public void Dispose()
	{
		Assert.Empty(EngineHost.Errors);
		File.Delete(Prefs);
	}
}
