/*
 * Checks the screens around the board: splash, main menu, more-games list, map, level select,
 * pause, back key and rate prompt, plus the saves and a few components built alone. Helpers tap
 * fixed world positions, so moving a button changes these coordinates; BoardStops compares BoardY
 * before and after half a second.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void SplashFadesThenMenuAndMusic()
	{
		// Scene.Build without Start's three-second wait: at 1.5 s the fader is fully transparent
		// but the menu is not in yet.
		Scene.Build();
		Run("wait 1.5");
		Assert.Null(Find("MainMenu"));
		Assert.True(Find("Fader").GetComponent<SpriteRenderer>().color.a <= 0f);
		Run("wait 1.5");
		Assert.NotNull(Find("MainMenu"));
		Assert.Null(Find("Fader"));
		Assert.Equal("musicOn", SpriteOf(Find("buttonMusic")));
		Assert.True(Find("Game").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(484, File("mbld.dat").Length);
		// A fresh save opens level 1 only: byte 0 is 1, bytes 4 to 7 are level 1's zeros, and byte
		// 8 begins level 2's block of 255, as SaveLevels lays them out.
		Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 255 }, File("mbld.dat")[0..9]);
		Assert.Equal(10, File("mbsd.dat").Length);
	}

	static bool Music => Find("Game").GetComponent<AudioSource>().isPlaying;
	static float X(string name) => Find(name).transform.localPosition.x;
	static float Y(string name) => Find(name).transform.localPosition.y;

	/// <summary>
	/// Taps play, then the temple's icon: even temples at x -1.4, odd ones at 1.4, two units lower
	/// per pair from y 3.6, so temple 5 is at (1.4, -0.4).
	/// </summary>
	static void OpenMap(int temple)
	{
		Run("click 0 1", "wait 1", Tap(temple % 2 == 0 ? -1.4f : 1.4f, 3.6f - (temple / 2) * 2f), "wait 1");
	}

	[Fact]
	public void MusicButtonTogglesSavesAndHolds()
	{
		Start();
		Run("click -2.2 -3");
		Assert.False(Music);
		Assert.Equal("musicOff", SpriteOf(Find("buttonMusic")));
		Assert.Equal(0, File("mbsd.dat")[0]);
		Restart();
		Assert.False(Music);
		Assert.Equal("musicOff", SpriteOf(Find("buttonMusic")));
		Run("click -2.2 -3");
		Assert.True(Music);
		Assert.Equal("musicOn", SpriteOf(Find("buttonMusic")));
		Assert.Equal(1, File("mbsd.dat")[0]);
	}

	[Fact]
	public void MoreGamesListsScrollsOpensLinksAndGoesBack()
	{
		Start();
		Run("click 0 -0.5");
		Assert.Null(Find("MainMenu"));
		CMoreGames more = Find("MoreGames").GetComponent<CMoreGames>();
		Assert.Equal(more.pName, FindAll("Name").Select(t => t.GetComponent<TextMesh>().text));
		Assert.Equal(more.pPrice, FindAll("Price").Select(t => t.GetComponent<TextMesh>().text));
		Assert.Equal(8, FindAll("BanerRow").Count);
		// Tapping the second row opens pLinks[1] and tapping at y 5 opens the banner link; each
		// open is one OpenURL line on the console.
		Run("click 0 0.4", "click 0 5");
		Assert.Equal($"OpenURL {more.pLinks[1]}\nOpenURL {more.pBanerURL}\n", output.ToString().Replace("\r", ""));
		// Dragging moves Items with the finger, 1 up to 6.77 and 5 down to 1.77, but it stops at
		// 23.97 however far it goes up; releasing after a drag opens no link.
		Run("press 0 0", "move 0 1");
		Assert.Equal(6.77f, Y("Items"), 3);
		Run("move 0 -5");
		Assert.Equal(1.77f, Y("Items"), 3);
		Run("move 0 30");
		Assert.Equal(23.97f, Y("Items"), 3);
		Run("move 0 5", "release");
		Assert.Equal(2, output.ToString().Split("OpenURL").Length - 1);
		Run("click 2.6 -2.6");
		Assert.NotNull(Find("MainMenu"));
		Assert.Null(Find("MoreGames"));
	}

	[Fact]
	public void MapUnlocksTemplesUpToTheNewestWithRaysAndGoesBack()
	{
		// Levels 1 to 41 are open, and level 41 lies in temple 2, so temples 0 to 2 show unlocked
		// and the rays sit on Temple2.
		SaveLevels(41, 0);
		Start();
		Run("click 0 1", "wait 1");
		Assert.Null(Find("MainMenu"));
		for(int i = 0; i < 6; i++)
		{
			CMapIcon icon = Find("Temple" + i).GetComponent<CMapIcon>();
			Assert.Equal(i <= 2, icon.ActiveBkg.activeSelf);
			Assert.Equal(i > 2, icon.Lock.activeSelf);
		}
		Assert.Equal(Find("Temple2").transform.position.x, Find("Rays").transform.position.x);
		Assert.Equal(Find("Temple2").transform.position.y, Find("Rays").transform.position.y);
		Run("click -2.5 -3");
		Assert.Null(Find("Map"));
		Assert.Null(Find("MainHud"));
		Assert.NotNull(Find("MainMenu"));
	}

	[Fact]
	public void LockedTempleNoticeSlidesInAndOut()
	{
		Start();
		// With only level 1 open, temple 1 shows the MapPopUp notice instead of levels; while it
		// is up, tapping temple 0 does nothing, and its button slides it right and away within 0.9
		// s.
		OpenMap(1);
		Assert.Equal(0f, X("MapPopUp"));
		Run("click -1.4 3.6", "wait 1");
		Assert.Null(Find("Levels"));
		Run("click 0 -1.2", "wait 0.3");
		Assert.True(X("MapPopUp") > 0f);
		Run("wait 0.6");
		Assert.Null(Find("MapPopUp"));
		Run("click -1.4 3.6", "wait 1");
		Assert.NotNull(Find("Levels"));
	}

	[Fact]
	public void LevelSelectShowsNumbersAndLocks()
	{
		// Temple 5 lists levels 101 to 120 as three-digit Icon2 objects with all but 101 locked,
		// and a locked icon starts nothing. Temple 4 lists 81 to 99 as two-digit Icon objects and
		// 100 as Icon2.
		SaveLevels(101, 0);
		Start();
		OpenMap(5);
		List<CIcon> icons = FindAll("Icon2").Select(i => i.GetComponent<CIcon>()).ToList();
		Assert.Equal(20, icons.Count);
		Assert.Equal(new[] { "digit1", "digit0", "digit2" }, icons[1].pNumbers.Select(SpriteOf));
		Assert.Equal(icons.Select((icon, i) => i > 0), icons.Select(icon => icon.pLock.activeSelf));
		Run("click -0.7 2.6", "wait 1");
		Assert.Null(Find("InGame"));
		Run("click -2.5 -3.2", "wait 0.3");
		Assert.True(X("Levels") > 0f);
		Run("wait 0.6");
		Assert.Null(Find("Levels"));
		Run("click -1.4 -0.4", "wait 1");
		icons = FindAll("Icon").Select(i => i.GetComponent<CIcon>()).ToList();
		Assert.Equal(19, icons.Count);
		Assert.Equal(new[] { "digit9", "digit9" }, icons[18].pNumbers.Select(SpriteOf));
		Assert.Equal(new[] { "digit1", "digit0", "digit0" }, Find("Icon2").GetComponent<CIcon>().pNumbers.Select(SpriteOf));
		Assert.DoesNotContain(icons, icon => icon.pLock.activeSelf);
	}

	static bool PausePopUp => Find("PausePopUp") != null;

	/// <summary>Pause, then the pause pop-up's button at x (restart -1.6, main 0, resume 1.6).</summary>
	static void PauseThen(float x)
	{
		Run("click -2.6 -3.4", "wait 1", Tap(x, -1.6f), "wait 1");
	}

	/// <summary>
	/// A stopped board keeps exactly the same BoardY, so plain equality tells a stopped board from
	/// a moving one.
	/// </summary>
	static void BoardStops(bool stops)
	{
		float y = BoardY;
		Run("wait 0.5");
		Assert.Equal(stops, BoardY == y);
	}

	[Fact]
	public void PauseStopsTheBoardThenRestartMainOrResume()
	{
		PlayLevel(1);
		Run("click -2.6 -3.4", "wait 1");
		Assert.True(PausePopUp);
		BoardStops(true);
		Run("click 1.6 -1.6", "wait 1");
		Assert.False(PausePopUp);
		BoardStops(false);
		Run("pause", "wait 1");
		Assert.True(PausePopUp);
		BoardStops(true);
		Run("click -1.6 -1.6", "wait 1");
		// Restart puts the board back far down, below -3, and it moves again.
		Assert.True(BoardY < -3f);
		BoardStops(false);
		PauseThen(0f);
		Assert.NotNull(Find("MainMenu"));
		Assert.Null(Find("InGame"));
		Assert.Null(Find("MainHud"));
	}

	[Fact]
	public void BackKeyStepsBackAndQuitsFromTheMenu()
	{
		Start();
		OpenMap(0);
		Run("back", "wait 1");
		Assert.Null(Find("Levels"));
		Assert.NotNull(Find("Map"));
		Run("back");
		Assert.Null(Find("Map"));
		Assert.NotNull(Find("MainMenu"));
		Run("click 0 1", "wait 1", "click -1.4 3.6", "wait 1", "click -2.1 2.6", "wait 1");
		Assert.NotNull(Find("InGame"));
		Run("back");
		Assert.Null(Find("InGame"));
		Assert.NotNull(Find("MainMenu"));
		Assert.False(Application.quitRequested);
		Run("back");
		Assert.True(Application.quitRequested);
	}

	static bool RatePrompt => Find("Rate") != null;

	[Fact]
	public void RatePromptEveryFewStartsUntilRated()
	{
		PlayLevel(1);
		PauseThen(-1.6f);
		PauseThen(-1.6f);
		Assert.False(RatePrompt);
		// The third restart brings the rate prompt, which stops the board; its left button closes
		// it, and it returns only on the thirtieth restart after that.
		PauseThen(-1.6f);
		Assert.True(RatePrompt);
		BoardStops(true);
		Run("click -1.5 -0.25");
		Assert.False(RatePrompt);
		BoardStops(false);
		for(int i = 0; i < 29; i++)
			PauseThen(-1.6f);
		Assert.False(RatePrompt);
		PauseThen(-1.6f);
		Assert.True(RatePrompt);
		// The right button rates: it opens RateAndroidUrl and sets byte 1 of mbsd.dat, after which
		// three more restarts bring no prompt.
		Run("click 1.5 -0.25");
		Assert.False(RatePrompt);
		Assert.Contains("OpenURL " + Game.RateAndroidUrl, output.ToString());
		Assert.Equal(1, File("mbsd.dat")[1]);
		Restart();
		Run("click 0 1", "wait 1", "click -1.4 3.6", "wait 1", "click -2.1 2.6", "wait 1");
		for(int i = 0; i < 3; i++)
			PauseThen(-1.6f);
		Assert.False(RatePrompt);
	}

	[Fact]
	public void ProgressAndSoundComeBackAfterRestart()
	{
		SaveLevels(41, 1234);
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, "mbsd.dat"), new byte[10]);
		Start();
		Restart();
		Assert.Equal(41, Game.GetUnlockedLevelsID());
		Assert.Equal(1234, Game.GetDiamonds());
		Assert.False(Game.GetSoundActive());
	}

	static T Make<T>(string name) where T : MonoBehaviour, new()
	{
		GameObject go = new GameObject(name);
		go.AddComponent<SpriteRenderer>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void HintShiftsByHalfItsSizeShrinksFadesInAndResets()
	{
		CHints hint = Make<CHints>("Hint");
		hint.pSprites = new[] { new Sprite("hint0", 1f, 0.5f), new Sprite("hint1", 2f, 0.6f) };
		// Init picks sprite 1, 2 by 0.6, and moves right and up by half its size: x 1 + 1 = 2, y 2
		// + 0.3 = 2.3. The hint stays hidden until Use.
		hint.Init(new Vector3(1f, 2f, 0f), 1);
		Assert.False(hint.gameObject.activeSelf);
		Assert.Equal(2f, hint.transform.localPosition.x, 4);
		Assert.Equal(2.3f, hint.transform.localPosition.y, 4);
		Assert.Equal("hint1", SpriteOf(hint.gameObject));
		hint.Use();
		Run("wait 0.05");
		// 0.05 s into Use it has scale 1.9 and alpha 0.2; after a second it rests at scale 1,
		// alpha 0.4 and no rotation.
		Assert.Equal(1.9f, hint.transform.localScale.x, 3);
		Assert.Equal(0.2f, hint.GetComponent<SpriteRenderer>().color.a, 3);
		Run("wait 1");
		Assert.Equal(1f, hint.transform.localScale.x);
		Assert.Equal(0.4f, hint.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(0f, hint.transform.localRotation.eulerAngles.z);
		hint.Reset();
		Assert.False(hint.gameObject.activeSelf);
		Assert.False(hint.GetUseFlag());
	}

	[Fact]
	public void FrameItemShiftsNarrowMidAndWideFrames()
	{
		CFrameItem frame = Make<CFrameItem>("Frame");
		frame.pFrameSprites = new[] { new Sprite("f0", 0.8f, 0.72f), new Sprite("f1", 1f, 1f), new Sprite("f2", 1.3f, 0.5f) };
		// Each frame is shifted from (1, 2) by its index: frame 0 left and down by half its size,
		// to (0.6, 1.64); frame 1 only 0.2 left; frame 2 only down by half its height, to (1,
		// 1.75).
		float[] xs = { 0.6f, 0.8f, 1f };
		float[] ys = { 1.64f, 2f, 1.75f };
		for(int i = 0; i < 3; i++)
		{
			frame.Init(i, new Vector2(1f, 2f));
			Run("wait 0.02");
			Assert.Equal("f" + i, SpriteOf(frame.gameObject));
			Assert.Equal(xs[i], frame.transform.localPosition.x, 4);
			Assert.Equal(ys[i], frame.transform.localPosition.y, 4);
		}
	}

	[Fact]
	public void SpiralArrowBobsAndMapRaysTurn()
	{
		SaveLevels(4, 0);
		Start();
		Run("click 0 1", "wait 0.5");
		float z = Find("RaysSprite").transform.localRotation.eulerAngles.z;
		Run("wait 0.1");
		// The map's rays turn 6 degrees in each 0.1 s.
		Assert.Equal(z + 6f, Find("RaysSprite").transform.localRotation.eulerAngles.z, 3);
		Run("click -1.4 3.6", "wait 1", "click 2.1 2.6", "wait 2.5");
		Assert.Equal(22, Find("SpiralUp").transform.parent.GetComponent<CItem>().color);
		Transform arrow = Find("SpiralUp").GetComponent<CArrowAnim>().Arrow.transform;
		List<float> ys = new List<float>();
		for(int i = 0; i < 70; i++)
		{
			Run("wait 0.0167");
			ys.Add(arrow.localPosition.y);
		}
		// Finds the first frame after the first where the arrow is exactly at 0: before it the
		// arrow rose to at least 0.049, and after it rises again, so it jumps from its highest
		// point back to 0.
		int snap = ys.FindIndex(1, y => y == 0f);
		Assert.InRange(snap, 2, 69);
		Assert.True(ys[snap - 1] > ys[snap - 2] && ys[snap - 1] >= 0.049f);
		Assert.True(ys[snap + 1] > 0f);
	}
}
