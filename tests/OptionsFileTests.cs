/*
 * Round-trips SerializableOptionData through ToString and FromString. The text written by one
 * instance is read into another that already holds entries. The test checks that quotes, non-ASCII
 * letters, tabs and both line-ending styles come back unchanged, and that keys absent from the
 * text keep the reader's values.
 */
using Xunit;

/// <summary>The options file's text (SerializableOptionData), which every options change writes and the start reads.</summary>
public class OptionsFileTests
{
    [Fact]
    public void EveryEntryComesBackAsWrittenAndMissingKeysKeepTheirDefaults()
    {
        var written = new SerializableOptionData();
        written.serializableDictionary["masterVolume"] = "0.25";
        written.serializableDictionary["language"] = "Català \"ñ\"";
        written.serializableRewiredXML["Keyboard"] = "<map>\n\t<binding action=\"4\" key=\"32\" />\r\n</map>";

        var read = new SerializableOptionData();
        // masterVolume is preset to a different value, so the assertion shows the read overwrote
        // it; invertX is absent from the written text and must survive.
        read.serializableDictionary["masterVolume"] = "1";
        read.serializableDictionary["invertX"] = "False";
        read.FromString(written.ToString());

        Assert.Equal("0.25", read.serializableDictionary["masterVolume"]);
        Assert.Equal("Català \"ñ\"", read.serializableDictionary["language"]);
        Assert.Equal("False", read.serializableDictionary["invertX"]);
        Assert.Equal(written.serializableRewiredXML["Keyboard"], read.serializableRewiredXML["Keyboard"]);
    }
}
