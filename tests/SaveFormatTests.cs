/*
 * Exercises the binary save helpers directly on byte arrays. Extensions.WriteInBuffer writes a
 * list of LevelGameState and advances a short count; ReadLevelGamestatesList reads it back and
 * advances an int position. The tests compare the two positions and the fields read back, decode a
 * hand-built legacy list, and read a written buffer cut short.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>The binary save format's writers and readers in Extensions.cs, which the progress file rests on.</summary>
public class SaveFormatTests
{
    /// <summary>
    /// Each switches array becomes one SwitchSystem, so an empty array yields a system with no
    /// elements; the state is always marked initialized.
    /// </summary>
    private static LevelGameState Level(bool finished, int spawner, bool[] items, bool[] cutscenes, bool[] middle, params int[][] switches)
    {
        var level = new LevelGameState { initialized = true, finishedLevel = finished, lastSafeSpawner = spawner };
        level.levelItemsCaught.AddRange(items);
        level.seenCutscenes.AddRange(cutscenes);
        level.seenMiddleStoryCutscenes.AddRange(middle);
        foreach (int[] elements in switches) level.switchesSystems.Add(new SwitchSystem { switchElements = new List<int>(elements) });
        return level;
    }

    [Fact]
    public void LevelStatesComeBackAsWritten()
    {
        var levels = new List<LevelGameState>
        {
            Level(true, 3, new[] { true, false, true }, new[] { true }, new bool[0], new[] { 1, 0, 2 }, new int[0]),
            new LevelGameState(),
            Level(false, -1, new bool[0], new[] { false, true }, new[] { true }),
        };
        byte[] buffer = new byte[2000];
        short written = 0;
        Extensions.WriteInBuffer(ref buffer, levels, ref written);

        int read = 0;
        List<LevelGameState> back = buffer.ReadLevelGamestatesList(ref read);

        // The reader must consume exactly the bytes the writer counted, or later data in a file
        // would be read from the wrong place.
        Assert.Equal(written, read);
        Assert.Equal(3, back.Count);
        Assert.True(back[0].finishedLevel);
        Assert.Equal(3, back[0].lastSafeSpawner);
        Assert.Equal(new[] { true, false, true }, back[0].levelItemsCaught);
        Assert.Equal(new[] { true }, back[0].seenCutscenes);
        Assert.Equal(new[] { 1, 0, 2 }, back[0].switchesSystems[0].switchElements);
        Assert.Empty(back[0].switchesSystems[1].switchElements);
        Assert.False(back[1].initialized);
        Assert.Empty(back[1].seenCutscenes);
        Assert.Equal(-1, back[2].lastSafeSpawner);
        Assert.Equal(new[] { true }, back[2].seenMiddleStoryCutscenes);
    }

    [Fact]
    public void LegacyIntsAreBigEndianAndAnyNonZeroByteIsTrue()
    {
        byte[] buffer = { 0, 0, 0, 3, 0, 7, 1 };
        int position = 0;

        // With the legacy flag, the count is read as four big-endian bytes (0, 0, 0, 3 gives 3),
        // then one byte per flag. The bytes 0, 7, 1 become false, true, true, and the position
        // ends at 7.
        List<bool> flags = buffer.ReadBoolList(ref position, true);

        Assert.Equal(new[] { false, true, true }, flags);
        Assert.Equal(7, position);
        position = 0;
        // ReadInt on the same four bytes follows the machine's byte order; on a little-endian
        // machine it gives 3 << 24, which is 50331648.
        Assert.Equal(BitConverter.IsLittleEndian ? 3 << 24 : 3, buffer.ReadInt(ref position));
    }

    [Fact]
    public void ATruncatedLevelListKeepsTheEntriesReadSoFar()
    {
        var levels = new List<LevelGameState> { new LevelGameState(), Level(true, 1, new[] { true }, new bool[0], new bool[0]) };
        byte[] buffer = new byte[2000];
        short written = 0;
        Extensions.WriteInBuffer(ref buffer, levels, ref written);
        // Dropping the last 3 bytes cuts into the second entry. The reader must return the first,
        // uninitialized entry and leave out the partial one.
        byte[] truncated = new byte[written - 3];
        Array.Copy(buffer, truncated, truncated.Length);

        int position = 0;
        List<LevelGameState> back = truncated.ReadLevelGamestatesList(ref position);

        Assert.Single(back);
        Assert.False(back[0].initialized);
    }
}
