/*
 * Serializable category label paired with its array of Option entries.
 */
using UnityEngine;

[System.Serializable]
public struct OptionCategory
{
    public string categoryName;
    public Option[] categoryOptions;
}
