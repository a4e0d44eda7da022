/*
 * Drives the game through starts, setters and restarts, then reads back its two save files.
 * mbld.dat holds the unlocked count, gems and mode in a four-byte header, followed by four bytes
 * per level score. mbsd.dat is ten bytes whose first byte tracks sound. Each test checks both the
 * getters and the bytes on disk, including a missing or short file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level file's score encoding, the unlocked count, and the save files' layout.</summary>
public class SaveTests : GameTest
{
	static byte[] Bytes(params int[] values) => values.Select(v => (byte)v).ToArray();

	[Fact]
	public void ScoreSplitsIntoFourBytesAndNoScoreIsFour255s()
	{
		Start();
		Game.SetScore(1, 102304);
		Game.SetScore(2, 0);
		Game.SetScore(3, -1);
		Game.SetUnlockedLevels();
		Assert.Equal(new[] { 0, 102304, 0, -1 }, Enumerable.Range(0, 4).Select(Game.GetScore));
		// Offsets 4 to 19 are levels 0 to 3, four bytes each after the header, and a score of -1
		// is stored as four 255s.
		Assert.Equal(Bytes(0, 0, 0, 0, 1, 2, 3, 4, 0, 0, 0, 0, 255, 255, 255, 255), File("mbld.dat")[4..20]);
	}

	[Fact]
	public void UnlockedCountStopsAtTheFirstLevelWithoutScore()
	{
		SaveLevels(10, 0);
		Start();
		Game.SetScore(3, -1);
		Game.SetUnlockedLevels();
		// Levels 0 to 2 are scored, so the count is 3. Once levels 3 and 10 are scored, every
		// level from 0 to 10 is, giving 11.
		Assert.Equal(3, Game.GetUnlockedLevelsID());
		Assert.Equal(3, File("mbld.dat")[0]);
		Game.SetScore(3, 5);
		Game.SetScore(10, 5);
		Game.SetUnlockedLevels();
		Assert.Equal(11, Game.GetUnlockedLevelsID());
	}

	[Fact]
	public void SaveFilesHoldUnlockedGemsModeThenLevelsAndSoundThenRate()
	{
		Start();
		Game.SetDiamonds(1234);
		Game.SetMode(2);
		Run("click -2.2 -3");
		// 484 is the four-byte header plus four bytes for each of 120 levels.
		Assert.Equal(484, File("mbld.dat").Length);
		// Gems 1234 are stored as 34 then 12, that is 34 + 12 × 100.
		Assert.Equal(Bytes(1, 34, 12, 2, 0, 0, 0, 0, 255), File("mbld.dat")[0..9]);
		Assert.Equal(new byte[10], File("mbsd.dat"));
		Restart();
		Assert.Equal(1234, Game.GetDiamonds());
		Assert.Equal(2, Game.GetMode());
	}

	[Fact]
	public void MissingFileIsMadeAndTheOtherKept()
	{
		System.IO.File.WriteAllBytes(Path.Combine(dir, "mbsd.dat"), new byte[10]);
		Start();
		Assert.Equal(Bytes(1, 0, 0, 0, 0, 0, 0, 0, 255), File("mbld.dat")[0..9]);
		Assert.False(Game.GetSoundActive());
		Game.SetDiamonds(1234);
		System.IO.File.Delete(Path.Combine(dir, "mbsd.dat"));
		Restart();
		// A recreated sound file starts with 1, and the gems in the level file survive the
		// restart.
		Assert.Equal(Bytes(1, 0, 0, 0, 0, 0, 0, 0, 0, 0), File("mbsd.dat"));
		Assert.True(Game.GetSoundActive());
		Assert.Equal(1234, Game.GetDiamonds());
	}

	[Fact]
	public void ShortLevelFileLeavesTheDefaultsForTheBytesItLacks()
	{
		SaveLevels(1, 0);
		System.IO.File.WriteAllBytes(Path.Combine(dir, "mbld.dat"), Bytes(41, 34, 12, 1, 0, 0, 0, 0, 0, 1));
		Start();
		Assert.Equal(41, Game.GetUnlockedLevelsID());
		Assert.Equal(1234, Game.GetDiamonds());
		Assert.Equal(1, Game.GetMode());
		// Level 1 is cut after two bytes: 0, 1 from the file, then 255, 255, which is a score, not none.
		Assert.Equal(new[] { 0, 26755, -1 }, Enumerable.Range(0, 3).Select(Game.GetScore));
		Assert.Equal(484, File("mbld.dat").Length);
	}
}
