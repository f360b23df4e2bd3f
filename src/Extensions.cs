/*
 * Provides list comparison helpers and the binary format that save data is read from and written
 * to. Readers take an int position by ref and move it past each value, and writers do the same
 * with a short position, so a reader and writer stay in step only if they visit fields in the same
 * order. A list is stored as a four-byte count followed by its items, a bool takes one byte, and
 * each level state starts with a one-byte initialized flag. The level state reader and writer call
 * the int, bool list and switch system versions for their nested fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    //UTIL METHODS
    public static bool CompareList<T>(List<T> list1, List<T> list2)
    {
        bool returnable = true;

        // Bool lists go to CompareBoolList through object casts, since List<T> cannot be cast
        // straight to List<bool>. Other types compare element by element with Equals, so
        // LevelGameState and SwitchSystem use their own overrides.
        if (typeof(bool).Equals(typeof(T)))
        {
            returnable = CompareBoolList((List<bool>)((object)list1), (List<bool>)((object)list2));
        }
        else if (list1.Count == list2.Count)
        {
            // Lists of different length are unequal, and two empty lists are equal because the
            // loop never runs.
            for (int i = 0; i < list1.Count; i++)
            {
                if (!list1[i].Equals(list2[i]))
                {
                    returnable = false;
                    break;
                }
            }
        }
        else
        {
            returnable = false;
        }

        return returnable;

    }

    /// <summary>
    /// Same check as CompareList, length first and then each pair of bools, stopping at the first
    /// mismatch.
    /// </summary>
    public static bool CompareBoolList(List<bool> list1, List<bool> list2)
    {
        bool returnable = true;

        if (list1.Count == list2.Count)
        {
            for (int i = 0; i < list1.Count; i++)
            {
                if (list1[i] != list2[i])
                {
                    returnable = false;
                    break;
                }
            }
        }
        else
        {
            returnable = false;
        }

        return returnable;

    }

    /// <summary>
    /// Linear scan that returns true at the first element whose Equals matches toSearch; an empty
    /// array gives false.
    /// </summary>
    public static bool ArrayContains<T>(this T[] array, T toSearch)
    {
        bool returnable = false;

        foreach (T element in array)
        {
            if (element.Equals(toSearch))
            {
                returnable = true;
                break;
            }
        }

        return returnable;
    }

    #region Read and Write
    /// <summary>
    /// Copies the four bytes at position and moves position on by four. Without legacyFormat the
    /// bytes are read in the machine's own order, which is the order WriteInBuffer stores them in.
    /// With legacyFormat on a little-endian machine they are reversed, so the first byte is read as
    /// the most significant.
    /// </summary>
    public static int ReadInt(this byte[] buffer, ref int position, bool legacyFormat = false)
    {
        byte[] tmpBytes = { buffer[position], buffer[position + 1], buffer[position + 2], buffer[position + 3] };

        if (legacyFormat)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmpBytes);
            }
        }

        position += 4;
        return BitConverter.ToInt32(tmpBytes, 0);
    }

    /// <summary>
    /// Reads a count and then that many ints; a count of zero or less gives an empty list.
    /// </summary>
    public static List<int> ReadIntList(byte[] buffer, ref int position, bool legacyFormat = false)
    {
        List<int> toReturn = new List<int>();

        int length = ReadInt(buffer, ref position, legacyFormat);
        for (int i = 0; i < length; i++)
        {
            toReturn.Add(ReadInt(buffer, ref position, legacyFormat));
        }


        return toReturn;
    }

    /// <summary>
    /// Reads a count and then one byte per bool, moving position one byte per item as the bool
    /// writer does; ToBoolean treats any nonzero byte as true.
    /// </summary>
    public static List<bool> ReadBoolList(this byte[] buffer, ref int position, bool legacyFormat = false)
    {
        List<bool> toReturn = new List<bool>();

        int length = ReadInt(buffer, ref position, legacyFormat);
        for (int i = 0; i < length; i++)
        {
            toReturn.Add(BitConverter.ToBoolean(buffer, position));
            position++;
        }


        return toReturn;
    }

    /// <summary>
    /// Reads the count, then a one-byte initialized flag for each entry. Only initialized entries
    /// carry the finished byte, the spawner int, the three bool lists and the switch systems, in
    /// the order the LevelGameState writer emits them. Uninitialized entries come back as default
    /// LevelGameState objects with empty lists.
    /// </summary>
    public static List<LevelGameState> ReadLevelGamestatesList(this byte[] buffer, ref int position, bool legacyFormat = false)
    {
        List<LevelGameState> toReturn = null;
        try
        {
            toReturn = new List<LevelGameState>();
            int length = ReadInt(buffer, ref position, legacyFormat);
            for (int i = 0; i < length; i++)
            {
                LevelGameState newItem = new LevelGameState();

                bool isInitialized = BitConverter.ToBoolean(buffer, position);
                position++;

                if (isInitialized)
                {
                    newItem.initialized = true;
                    newItem.finishedLevel = BitConverter.ToBoolean(buffer, position);
                    position++;

                    newItem.lastSafeSpawner = ReadInt(buffer, ref position, legacyFormat);
                    newItem.levelItemsCaught = ReadBoolList(buffer, ref position, legacyFormat);
                    newItem.seenCutscenes = ReadBoolList(buffer, ref position, legacyFormat);
                    newItem.seenMiddleStoryCutscenes = ReadBoolList(buffer, ref position, legacyFormat);
                    newItem.switchesSystems = ReadSwitchSystemList(buffer, ref position, legacyFormat);
                }

                toReturn.Add(newItem);
            }


        }
        catch (Exception e)
        {
            // Any exception, such as reading past the end of the buffer, is swallowed and the
            // entries finished so far are returned. It is logged only when legacyFormat is set.
            if (legacyFormat)
            {
                Debug.Log(e.GetBaseException());
            }

        }

        return toReturn;
    }

    /// <summary>
    /// Each switch system is stored as an element count followed by that many ints.
    /// </summary>
    public static List<SwitchSystem> ReadSwitchSystemList(byte[] buffer, ref int position, bool legacyFormat)
    {
        List<SwitchSystem> returnable = new List<SwitchSystem>();
        int length = ReadInt(buffer, ref position, legacyFormat);

        for (int i = 0; i < length; i++)
        {
            returnable.Add(new SwitchSystem());
            returnable[i].switchElements = new List<int>();

            int secondLength = ReadInt(buffer, ref position, legacyFormat);
            for (int j = 0; j < secondLength; j++)
            {
                returnable[i].switchElements.Add(ReadInt(buffer, ref position, legacyFormat));
            }

        }

        return returnable;
    }

    /// <summary>
    /// Stores toWrite in the machine's byte order and leaves position just past it. Starting at 10,
    /// the bytes go to 10 through 13 and position ends at 14: the three pre-incremented indices add
    /// three and the last increment adds the fourth.
    /// </summary>
    public static void WriteInBuffer(ref byte[] buffer, int toWrite, ref short position)
    {
        byte[] bytes = BitConverter.GetBytes(toWrite);

        buffer[position] = bytes[0];
        buffer[position += 1] = bytes[1];
        buffer[position += 1] = bytes[2];
        buffer[position += 1] = bytes[3];

        position++;
    }

    /// <summary>
    /// Writes the count and then one byte per bool. An exception, such as an index past the
    /// buffer's end, is caught with only a fixed message logged, and position is left wherever it
    /// stopped.
    /// </summary>
    public static void WriteInBuffer(ref byte[] buffer, List<bool> toWrite, ref short position)
    {
        try
        {
            WriteInBuffer(ref buffer, toWrite.Count, ref position);
            foreach (var item in toWrite)
            {
                buffer[position] = BitConverter.GetBytes(item)[0];
                position++;
            }
        }
        catch (Exception)
        {
            Debug.Log("stop");
        }

    }

    /// <summary>
    /// For an initialized state the flag byte and the finishedLevel byte go to position and
    /// position+1, and the increment after them moves past both. The spawner and lists then follow
    /// in the reader's order. An uninitialized state writes only a zero flag byte.
    /// </summary>
    public static void WriteInBuffer(ref byte[] buffer, List<LevelGameState> toWrite, ref short position)
    {
        try
        {
            WriteInBuffer(ref buffer, toWrite.Count, ref position);

            for (int i = 0; i < toWrite.Count; i++)
            {
                if (toWrite[i].initialized)
                {
                    buffer[position] = BitConverter.GetBytes(true)[0];
                    buffer[position += 1] = BitConverter.GetBytes(toWrite[i].finishedLevel)[0];
                    position++;
                    WriteInBuffer(ref buffer, toWrite[i].lastSafeSpawner, ref position);
                    WriteInBuffer(ref buffer, toWrite[i].levelItemsCaught, ref position);
                    WriteInBuffer(ref buffer, toWrite[i].seenCutscenes, ref position);
                    WriteInBuffer(ref buffer, toWrite[i].seenMiddleStoryCutscenes, ref position);
                    WriteInBuffer(ref buffer, toWrite[i].switchesSystems, ref position);
                }
                else
                {
                    buffer[position] = BitConverter.GetBytes(false)[0];
                    position++;
                }

            }
        }
        catch (Exception e)
        {

            Debug.LogError(e.GetBaseException() + "\n " + e.StackTrace);
        }
    }

    /// <summary>
    /// Writes the number of systems, then each system's element count and elements, matching
    /// ReadSwitchSystemList; unlike the other list writers it has no catch.
    /// </summary>
    public static void WriteInBuffer(ref byte[] buffer, List<SwitchSystem> toWrite, ref short position)
    {
        WriteInBuffer(ref buffer, toWrite.Count, ref position);
        for (int i = 0; i < toWrite.Count; i++)
        {
            WriteInBuffer(ref buffer, toWrite[i].switchElements.Count, ref position);
            for (int j = 0; j < toWrite[i].switchElements.Count; j++)
            {
                WriteInBuffer(ref buffer, toWrite[i].switchElements[j], ref position);
            }
        }
    }
    #endregion

}
