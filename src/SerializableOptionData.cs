using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// Every player setting as text: serializableDictionary maps option keys to their values and
/// serializableRewiredXML maps a controller's hardware identifier to its map XML. The options file
/// is this data as indented JSON, with one object per map, so values of several lines come back
/// exactly as written.
/// </summary>
[Serializable]
public class SerializableOptionData
{
    public Dictionary<string, string> serializableDictionary = new Dictionary<string, string>();
    public Dictionary<string, string> serializableRewiredXML = new Dictionary<string, string>();

    private const string DICTIONARY_NAME = "serializableDictionary";
    private const string REWIRED_XML_NAME = "serializableRewiredXML";

    private static readonly JsonSerializerOptions fileFormat = new JsonSerializerOptions
    {
        WriteIndented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    /// <summary>
    /// The options file's text.
    /// </summary>
    public override string ToString()
    {
        Dictionary<string, Dictionary<string, string>> file = new Dictionary<string, Dictionary<string, string>>
        {
            { DICTIONARY_NAME, serializableDictionary },
            { REWIRED_XML_NAME, serializableRewiredXML }
        };
        return JsonSerializer.Serialize(file, fileFormat);
    }

    /// <summary>
    /// Lays the entries of an options file's text over the current ones: each entry in the text
    /// replaces or adds the entry of the same key, and keys the text lacks keep their values.
    /// </summary>
    public void FromString(string text)
    {
        Dictionary<string, Dictionary<string, string>> file = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(text, fileFormat);

        LayOver(file, DICTIONARY_NAME, serializableDictionary);
        LayOver(file, REWIRED_XML_NAME, serializableRewiredXML);
    }

    private static void LayOver(Dictionary<string, Dictionary<string, string>> file, string mapName, Dictionary<string, string> current)
    {
        Dictionary<string, string> read;
        if (file.TryGetValue(mapName, out read))
        {
            foreach (KeyValuePair<string, string> entry in read)
            {
                current[entry.Key] = entry.Value;
            }
        }
    }
}
