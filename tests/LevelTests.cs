/*
 * Plays levels to their ends and through the bonus buttons, reading results from cell colours,
 * pop-ups, HUD digits, the save file and the console output. Bonus tests write a save with enough
 * gems first, since PlayLevel keeps any save it finds; win and loss tests then tap the pop-up
 * buttons by position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Swapping, bonus balls, and the ends of a level: win, new temple, loss.</summary>
public class LevelTests : GameTest
{
	/// <summary>
	/// Counts empty cells with ids from 'from' up to but not including 'to'; Cleared(0, 20) looks
	/// at cells 0 to 19, the first two rows.
	/// </summary>
	static int Cleared(int from, int to)
	{
		return Enumerable.Range(from, to - from).Count(id => Cell(id).color == 0);
	}

	[Fact]
	public void SwapExchangesNextAndNext2()
	{
		PlayLevel(9);
		string[] before = Sprites("CurrentBall", "NextBall", "Next2Ball");
		Assert.NotEqual(before[1], before[2]);
		Run("click -1 -3.55");
		Assert.Equal(new[] { before[0], before[2], before[1] }, Sprites("CurrentBall", "NextBall", "Next2Ball"));
		Assert.Null(Find("ShotBall"));
	}

	/// <summary>
	/// With 11 gems the colour bonus is offered but not the bomb; using it leaves 1 gem, saved as
	/// bytes 1 and 0, gems modulo 100 then gems divided by 100.
	/// </summary>
	[Fact]
	public void ColourBonusTakesGemsAndTakesOnWhatItHits()
	{
		SaveLevels(1, 11);
		PlayLevel(1);
		Assert.NotNull(Find("BonusColour"));
		Assert.Null(Find("BonusBomb"));
		Run("click 1.4 -3.45");
		Assert.Equal("colourBall", SpriteOf(Find("CurrentBall")));
		Assert.Equal(new[] { "digit0", "digit0", "digit1" }, Sprites("Gems0", "Gems1", "Gems2"));
		Assert.Null(Find("BonusColour"));
		Assert.Equal(1, Game.GetDiamonds());
		Assert.Equal(new byte[] { 1, 0 }, File("mbld.dat")[1..3]);
		Shoot(0f, 2f, 0.5f);
		Assert.NotNull(Find("Blast"));
		Assert.Equal(20, Cleared(0, 20));
	}

	/// <summary>
	/// The totem moves from cell 12 to 19, and the bomb must leave cells 0, 1, 6, 11 and 16 around
	/// the cleared patch.
	/// </summary>
	[Fact]
	public void BombClearsAroundWhereItLands()
	{
		SaveLevels(1, 12);
		PlayLevel(1);
		SetCell(12, 1);
		SetCell(19, 29);
		Run("click 2.2 -3.45");
		Assert.NotNull(Find("BombAnim"));
		Shoot(0f, 2f);
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0 }, Colors(2, 3, 4, 5, 12, 13, 14, 15));
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 29 }, Colors(0, 1, 6, 11, 16, 19));
	}

	[Fact]
	public void FireballPiercesUpToTenBalls()
	{
		SaveLevels(8, 14);
		PlayLevel(8);
		// All 120 cells are filled, the totem at 0; the fireball clears between 10 and 14 cells,
		// none of them in the first four rows.
		for(int id = 0; id < 120; id++)
			SetCell(id, id == 0 ? 29 : 1);
		Run("click 3 -3.45");
		Assert.NotNull(Find("FireballAnim"));
		Shoot(0f, 2f, 2f);
		Assert.InRange(Cleared(0, 120), 10, 14);
		Assert.Equal(0, Cleared(0, 40));
	}

	[Fact]
	public void WinShowsScoreUnlocksAndOffersRestartMainNext()
	{
		PlayLevel(1);
		Shoot(0f, 2f, 2f);
		Assert.Equal(20, Cleared(0, 20));
		Assert.Equal("temple0", SpriteOf(Child(Find("WinPopUp"), "Totem")));
		Assert.Equal(new[] { "digit0", "digit0", "digit2", "digit1", "digit0", "digit0" }, Sprites("Score0", "Score1", "Score2", "Score3", "Score4", "Score5"));
		Assert.Equal(2, File("mbld.dat")[0]);
		Assert.Equal(0, Game.GetScore(1));

		Run("click -1.6 -1.55", "wait 3");
		Assert.Null(Find("WinPopUp"));
		Assert.Equal(19, FindAll("Ball").Count);
		Shoot(0f, 2f, 2f);
		Run("click 0 -1.55", "wait 1");
		Assert.NotNull(Find("MainMenu"));
		Assert.Null(Find("Board"));

		PlayLevel(1);
		Shoot(0f, 2f, 2f);
		Run("click 1.6 -1.55", "wait 3");
		Assert.Equal(new[] { "digit0", "digit0", "digit2" }, Sprites("Level0", "Level1", "Level2"));
		Assert.Equal(8, Cell(14).color);
		Assert.Contains("CAds: an ad was asked for", output.ToString());

		// Points counted before the winning shot are kept as the best score; a lower run keeps it.
		PlayLevel(1);
		for(int i = 0; i < 20; i++)
			SetCell(i, i == 14 || i == 15 ? 1 : i == 12 ? 29 : 2);
		Shoot(0f, 2f, 2f);
		for(int i = 0; i < 20; i++)
			SetCell(i, i == 12 ? 29 : 1);
		Shoot(0f, 2f, 2f);
		int best = Game.GetScore(0);
		Assert.True(best > 0);
		Run("click -1.6 -1.55", "wait 3");
		Shoot(0f, 2f, 2f);
		Assert.Equal(best, Game.GetScore(0));
	}

	[Fact]
	public void NextLevelAfter120IsLevel1()
	{
		PlayLevel(120);
		Shoot(0f, 2f, 2f);
		Run("click 1.6 -1.55", "wait 3");
		Assert.Equal(new[] { "digit0", "digit0", "digit1" }, Sprites("Level0", "Level1", "Level2"));
	}

	[Fact]
	public void LastLevelOfATempleOpensTheNextTemple()
	{
		// Level 20 ends the first temple: the next temple's pop-up replaces the win pop-up, and
		// its button leads to the map with the rays over Temple1 at x 1.4.
		PlayLevel(20);
		Shoot(0f, 2f, 2f);
		Assert.Null(Find("WinPopUp"));
		Assert.Equal("temple1", SpriteOf(Child(Find("NextTemplePopUp"), "Totem")));
		Assert.Equal(21, Game.GetUnlockedLevelsID());
		Run("click 0 -1.55", "wait 1");
		Assert.Null(Find("NextTemplePopUp"));
		Assert.NotNull(Find("Map"));
		Assert.False(Child(Find("Temple1"), "Lock").activeSelf);
		Assert.Equal(1.4f, Find("Rays").transform.position.x);
	}

	[Fact]
	public void BallPastTheBottomLineLoses()
	{
		PlayLevel(1);
		Run("wait 33");
		Assert.Single(FindAll("FailedPopUp"));
		Run("wait 3");
		Assert.Empty(FindAll("Ball"));
		Run("click -1 -1.6", "wait 1");
		Assert.Null(Find("FailedPopUp"));
		Assert.Equal(19, FindAll("Ball").Count);
		Run("wait 35", "click 1 -1.6", "wait 1");
		Assert.NotNull(Find("MainMenu"));
	}

	[Fact]
	public void EveryLevelMapReadsWithItsTempleTotem()
	{
		for(int level = 1; level <= 120; level++)
		{
			// Each map's first layer has one tile per cell and holds the totem gid somewhere, 29
			// for levels 1 to 20 and one more per later temple.
			XMLLayer layer = Serializer.DeserializeTextAsset<XMLLevelReader>("maps/" + level).xmlLayersList[0];
			Assert.Equal(layer.width * layer.height, layer.xmlTilesList[0].xmlTiles.Count);
			Assert.Contains(layer.xmlTilesList[0].xmlTiles, tile => tile.gid == 29 + (level - 1) / 20);
		}
	}

	[Fact]
	public void TallLevelStartsAboveTheScreenAndMovesTheProgressBar()
	{
		PlayLevel(8);
		Assert.True(Cell(0).transform.position.y > 5f);
		float x = Find("ProgressBar").transform.localPosition.x;
		Run("wait 5");
		Assert.True(Find("ProgressBar").transform.localPosition.x < x - 0.2f);
	}
}
