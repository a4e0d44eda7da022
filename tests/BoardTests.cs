/*
 * Plays levels 1 to 7 through typed commands, then checks cells by id, scene objects, HUD sprites
 * and the board's height. Several tests rewrite rows with SetCell before shooting, so results rest
 * on those cells and on the balls dealt under GameTest's fixed seed; level 1 deals ball1 first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Levels, shots and what they hit. Cells are numbered as the board numbers them: 10 a row from the
/// top, row 0 shifted half a cell right; a shot aimed through (0, 2) meets cell 15 first.
/// </summary>
public class BoardTests : GameTest
{
	[Fact]
	public void LevelLoadsItsBoardAndHud()
	{
		PlayLevel(1);
		Assert.Equal(19, FindAll("Ball").Count);
		Assert.Single(FindAll("Totem"));
		Assert.Equal(29, Cell(12).color);
		Assert.False(Cell(20).gameObject.activeSelf);
		Assert.Equal(new[] { "digit0", "digit0", "digit1" }, Sprites("Level0", "Level1", "Level2"));
		Assert.Equal(new[] { "ball1", "ball1", "ball1", "arrow0" }, Sprites("CurrentBall", "NextBall", "Next2Ball", "ArrowSprite"));
		Assert.Equal(30, FindAll("HitMarker").Count);
		// The board starts at y 0 and sinks by itself, more than 0.1 in two seconds; later tests
		// measure lifts against this drift.
		float y = BoardY;
		Assert.InRange(y, -0.05f, 0.05f);
		Run("wait 2");
		Assert.True(BoardY < y - 0.1f);
	}

	[Fact]
	public void ShotPopsGroupDropsHangingShowsComboAndPushesBoardUp()
	{
		PlayLevel(1);
		// Cells 14 to 16 become a colour-1 group of three, and cell 25 under them, colour 3, must
		// fall once they pop.
		int[] row1 = { 1, 1, 29, 2, 1, 1, 1, 2, 2, 2 };
		for(int i = 0; i < 10; i++)
		{
			SetCell(i, 2);
			SetCell(10 + i, row1[i]);
		}
		SetCell(25, 3);
		Run("press 2 0", "move 2 0");
		// Aiming through (2, 0) gives about -31.2 degrees; a move to a point low on the screen
		// keeps that aim.
		float angle = Find("Arrow").transform.localRotation.eulerAngles.z;
		Assert.Equal(-31.2f, angle, 1);
		Run("move 3 -3.2");
		Assert.Equal(angle, Find("Arrow").transform.localRotation.eulerAngles.z);
		float y = BoardY;
		Run("move -0.3 0.5", "release", "wait 0.2");
		Assert.NotNull(Find("ShotBall"));
		Run("wait 0.5");
		Assert.Equal(new[] { 0, 0, 0, 0, 29, 1 }, Colors(14, 15, 16, 25, 12, 10));
		Assert.NotEmpty(FindAll("PointsDigit"));
		Assert.NotEmpty(FindAll("Particle"));
		Assert.True(BoardY > y);
		Assert.Null(Find("InfoEmiter"));
		// Cells 10 and 11 are the remaining colour-1 pair; popping them right after the first pop
		// brings up combo0, which the first pop did not show.
		Shoot(-2.5f, 0f);
		Assert.Equal(new[] { 0, 0 }, Colors(10, 11));
		Assert.Equal("combo0", SpriteOf(Find("InfoEmiter")));
	}

	[Fact]
	public void ShotBouncesOffTheSideWall()
	{
		PlayLevel(1);
		Run("press 3 -1.2", "release");
		float max = -10f;
		float last = 0f;
		// One sample per frame for up to 30 frames; a peak x of 2.74 followed by smaller values
		// means the ball turned off the right wall.
		for(int i = 0; i < 30 && Find("ShotBall"); i++)
		{
			last = Find("ShotBall").transform.position.x;
			max = System.Math.Max(max, last);
			Run("wait 0.0167");
		}
		Assert.Equal(2.74f, max, 3);
		Assert.True(last < 2.5f);
	}

	[Fact]
	public void GroupBelowThreeStays()
	{
		PlayLevel(1);
		// Cell 15 is the only colour 1 in these rows, so the colour-1 shot makes a pair, pops
		// nothing and stays at cell 24.
		for(int i = 0; i < 20; i++)
			SetCell(i, i == 15 ? 1 : i == 12 ? 29 : 2);
		Shoot(0f, 2f);
		Assert.Equal(1, Cell(15).color);
		Assert.Equal(1, Cell(24).color);
	}

	[Fact]
	public void DiamondsDropToTheBottomAsGems()
	{
		PlayLevel(6);
		Assert.Equal(new[] { 36, 36, 37 }, Colors(14, 15, 18));
		Shoot(0f, 2f, 0.5f);
		Assert.Equal(new[] { 0, 0, 37 }, Colors(14, 15, 18));
		Assert.Equal(2, FindAll("DropItem").Count);
		Run("wait 3");
		Assert.Empty(FindAll("DropItem"));
		Assert.Equal(2, Game.GetDiamonds());
	}

	[Fact]
	public void GemsCountOnTheHudAndInTheSaveUpTo999()
	{
		PlayLevel(5);
		// Byte 1 of the save holds gems modulo 100. From 998 the two new gems would reach 1000,
		// but the HUD and the count stop at 999.
		Shoot(0f, 2f, 3.5f);
		Assert.Equal(new[] { "digit0", "digit0", "digit2" }, Sprites("Gems0", "Gems1", "Gems2"));
		Assert.Equal(2, File("mbld.dat")[1]);

		SaveLevels(5, 998);
		PlayLevel(5);
		Shoot(0f, 2f, 3.5f);
		Assert.Equal(new[] { "digit9", "digit9", "digit9" }, Sprites("Gems0", "Gems1", "Gems2"));
		Assert.Equal(999, Game.GetDiamonds());
	}

	[Fact]
	public void UncollectedMoneyAndDiamondsExpire()
	{
		PlayLevel(5);
		SetCell(17, 37);
		Run("click -2.6 -3.4", "wait 45");
		Assert.Equal(new[] { 0, 0, 0, 0 }, Colors(14, 15, 17, 18));
	}

	[Fact]
	public void WallPeelsOnlyToItsOwnColour()
	{
		PlayLevel(2);
		Assert.Equal(new[] { 8, 8 }, Colors(14, 15));
		SetCell(14, 9);
		Shoot(0f, 2f);
		Assert.Equal(new[] { 9, 1, 1 }, Colors(14, 15, 24));
		Assert.Equal("ball1", SpriteOf(EngineLoop.SceneObjects.First(go => go.name == "Ball" && go.transform.parent == Cell(15).transform)));
	}

	[Fact]
	public void BubbleRecoloursTheShotWhichFliesOn()
	{
		// Level 3 holds colour 2 only as bubbles; with this seed new balls draw it.
		UnityEngine.Random.InitState(4);
		PlayLevel(3);
		Assert.Equal(new[] { 16, 16 }, Colors(14, 15));
		Assert.Contains("ball2", Sprites("CurrentBall", "NextBall", "Next2Ball"));
		Shoot(0f, 2f);
		Assert.Equal(new[] { 0, 0 }, Colors(24, 25));
		Assert.Contains(2, Colors(14, 15));

		// Recoloured by a bubble, the shot flies on to the ceiling and lands there.
		PlayLevel(3);
		foreach(int id in new[] { 4, 5, 6, 7, 8, 9, 14, 16, 17, 18, 19 })
			SetCell(id, 0);
		Shoot(0f, 2f);
		Assert.Null(Find("ShotBall"));
		Assert.Contains(2, Colors(4, 5));
	}

	/// <summary>
	/// PlayLevel writes a save only when none exists, so levels up to 7 are opened here before
	/// level 4 is played.
	/// </summary>
	[Fact]
	public void SpiralsSpeedTheBoardUpOrDown()
	{
		SaveLevels(7, 0);
		PlayLevel(4);
		float y = BoardY;
		Shoot(0f, 2f, 0.8f);
		Assert.Equal(0, Cell(15).color);
		Assert.True(BoardY > y + 0.5f);
		PlayLevel(7);
		y = BoardY;
		Assert.Equal(new[] { 28, 23 }, Colors(14, 15));
		Shoot(0f, 2f, 0.8f);
		Assert.Equal(new[] { 28, 0 }, Colors(14, 15));
		Assert.True(BoardY < y - 0.5f);
	}
}
