using System;

/// <summary>
/// One line of a localization table: the line ID and its text in the table's language.
/// </summary>
[Serializable]
public class DataItem
{
    public string key;
    public string value;
}
