using System;

/// <summary>
/// A localization table as stored in its JSON file: {"items":[{"key":..,"value":..}, ...]}.
/// </summary>
[Serializable]
public class DataArray
{
    public DataItem[] items;
}
