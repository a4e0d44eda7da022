using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program on a fresh data folder: the scene of host/, the frames of the
/// engine stand-in, taps and commands as a player types them.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		EngineLoop.Reset();
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		UnityEngine.Random.InitState(1);
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		EngineLoop.Reset();
		Directory.Delete(dir, true);
	}

	/// <summary>Starts (or starts again) the program and waits until the menu has slid in.</summary>
	protected static void Start()
	{
		EngineLoop.Reset();
		Scene.Build();
		Run("wait 3");
	}

	/// <summary>Restarts the program on the same data folder.</summary>
	protected static void Restart()
	{
		Start();
	}

	protected static void Run(params string[] lines)
	{
		foreach(string line in lines)
			Program.Run(line);
	}

	/// <summary>The first active object of that name, or null.</summary>
	protected static GameObject Find(string name)
	{
		return EngineLoop.SceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	protected static List<GameObject> FindAll(string name)
	{
		return EngineLoop.SceneObjects.Where(go => go.name == name && go.activeInHierarchy).ToList();
	}

	/// <summary>The child of that name, active or not.</summary>
	protected static GameObject Child(GameObject parent, string name)
	{
		return EngineLoop.SceneObjects.First(go => go.name == name && go.transform.parent == parent.transform);
	}

	protected static string SpriteOf(GameObject go)
	{
		return go.GetComponent<SpriteRenderer>().sprite.name;
	}

	/// <summary>The sprites of the active objects of those names.</summary>
	protected static string[] Sprites(params string[] names)
	{
		return names.Select(n => SpriteOf(Find(n))).ToArray();
	}

	/// <summary>The colour codes of those cells.</summary>
	protected static int[] Colors(params int[] ids)
	{
		return ids.Select(id => Cell(id).color).ToArray();
	}

	protected static CGame Game
	{
		get { return GameObject.FindGameObjectWithTag("Game").GetComponent<CGame>(); }
	}

	protected byte[] File(string name)
	{
		return System.IO.File.ReadAllBytes(Path.Combine(dir, name));
	}

	/// <summary>
	/// Writes the saves as the game makes them: levels 1..unlocked open, the rest locked, sound on.
	/// </summary>
	protected void SaveLevels(int unlocked, int gems)
	{
		byte[] data = new byte[484];
		data[0] = (byte)unlocked;
		data[1] = (byte)(gems % 100);
		data[2] = (byte)(gems / 100);
		for(int i = 4; i < data.Length; i++)
			data[i] = (byte)((i - 4) / 4 < unlocked ? 0 : 255);
		System.IO.File.WriteAllBytes(Path.Combine(dir, "mbld.dat"), data);
		System.IO.File.WriteAllBytes(Path.Combine(dir, "mbsd.dat"), new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
	}

	/// <summary>
	/// From the start: play, the level's temple, its icon, then the board's scroll-in. Without a
	/// save, the levels up to this one are unlocked first.
	/// </summary>
	protected void PlayLevel(int level)
	{
		if(!System.IO.File.Exists(Path.Combine(dir, "mbld.dat")))
			SaveLevels(level, 0);
		Start();
		int temple = (level - 1) / 20;
		int slot = (level - 1) % 20;
		Run("click 0 1", "wait 1");
		Run(Tap(temple % 2 == 0 ? -1.4f : 1.4f, 3.6f - (temple / 2) * 2f), "wait 1");
		Run(Tap(-2.1f + (slot % 4) * 1.4f, 2.6f - (slot / 4) * 1.2f), "wait 2.5");
	}

	protected static string Tap(float x, float y)
	{
		return FormattableString.Invariant($"click {x} {y}");
	}

	/// <summary>Aims through x y, shoots, and lets the shot land.</summary>
	protected static void Shoot(float x, float y, float seconds = 1.5f)
	{
		Run(FormattableString.Invariant($"press {x} {y}"), "release", FormattableString.Invariant($"wait {seconds}"));
	}

	/// <summary>The board's cells by id, inactive (empty) ones too.</summary>
	protected static CItem Cell(int id)
	{
		return EngineLoop.SceneObjects.Select(go => go.GetComponent<CItem>()).First(c => c != null && c.tileID == id);
	}

	/// <summary>Sets a cell as the level file would, for a board laid out by the test.</summary>
	protected static void SetCell(int id, int color)
	{
		CItem cell = Cell(id);
		cell.color = color;
		cell.RecolorBall();
	}

	protected static float BoardY
	{
		get { return GameObject.FindGameObjectWithTag("Board").GetComponent<CBoard>().BallsParent.transform.localPosition.y; }
	}
}
