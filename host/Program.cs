/*
 * Runs the game without a window: Main sets the data folder, builds the scene once, then passes
 * each line of standard input to Run until input ends or a quit is requested. Run turns each
 * command into simulated mouse or key input and advances the engine by whole frames through
 * Frames; Show prints what is visible or playing.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Console start: builds the scene and runs it at 60 frames a second from commands typed on
/// standard input, in world units. The first argument is the data folder.
/// </summary>
public static class Program
{
	const float FRAME = 1f / 60f;

	public static void Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0] : Environment.CurrentDirectory;
		Scene.Build();
		string line;
		while(!Application.quitRequested && (line = Console.ReadLine()) != null)
			Run(line);
	}
	//========================================================================
	public static void Frames(float seconds)
	{
		// Seconds are rounded to whole frames: wait 0.5 gives 0.5 / (1/60) = 30 frames, and
		// anything under half a frame gives none.
		int count = (int)Math.Round(seconds / FRAME);
		for(int i = 0; i < count && !Application.quitRequested; i++)
			EngineLoop.RunFrame(FRAME);
	}
	//========================================================================
	public static void Point(float x, float y)
	{
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)));
	}
	//========================================================================
	public static void Run(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0)
			return;
		// Coordinates are read only when there are at least three words, so "wait 1.5" leaves x
		// and y at 0 and parses its own argument.
		float x = w.Length > 2 ? float.Parse(w[1], CultureInfo.InvariantCulture) : 0f;
		float y = w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 0f;
		switch(w[0])
		{
		case "click":
			// A click is a press and then a release, each followed by one frame, so scripts see
			// the button go down and come up on separate frames.
			Run("press " + w[1] + " " + w[2]);
			Run("release");
			break;
		case "press":
			Point(x, y);
			Input.PressMouse();
			Frames(FRAME);
			break;
		case "move":
			Point(x, y);
			Frames(FRAME);
			break;
		case "release":
			Input.ReleaseMouse();
			Frames(FRAME);
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Frames(FRAME);
			Input.SetKey(KeyCode.Escape, false);
			Frames(FRAME);
			break;
		case "pause":
			EngineLoop.SendMessageToAll("OnApplicationPause", true);
			break;
		case "wait":
			Frames(float.Parse(w[1], CultureInfo.InvariantCulture));
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("unknown command: " + w[0]);
			break;
		}
	}
	//========================================================================
	static string F(float v)
	{
		// Two decimals with a dot in every culture, so 1.5 prints as 1.50.
		return v.ToString("0.00", CultureInfo.InvariantCulture);
	}
	//========================================================================
	public static void Show()
	{
		foreach(GameObject go in EngineLoop.SceneObjects)
		{
			if(!go.activeInHierarchy)
				continue;
			Vector3 pos = go.transform.position;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			// Objects without a sprite, or with a fully transparent colour, are not listed.
			if(sr != null && sr.sprite != null && sr.color.a > 0f)
				Console.WriteLine("sprite " + go.name + " " + sr.sprite.name + " " + F(pos.x) + " " + F(pos.y));
			TextMesh text = go.GetComponent<TextMesh>();
			if(text != null)
				Console.WriteLine("text " + go.name + " \"" + text.text + "\" " + F(pos.x) + " " + F(pos.y));
			AudioSource audio = go.GetComponent<AudioSource>();
			if(audio != null && audio.isPlaying)
				Console.WriteLine("sound " + go.name + " " + audio.clip.name);
		}
	}
}
