/*
 * Checks that Utility's save helpers write lists, dictionaries and single values under a name in
 * the folder Fresh.Start returns and read them back unchanged. It also checks JSON round trips and
 * reading an XML float whatever the current culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void ListDictionaryAndValueRoundTripInTheSaveFolder()
    {
        string dir = Fresh.Start();
        // A name with no saved list must load as an empty list rather than throw. This is checked
        // before anything is written.
        Assert.Empty(Utility.loadList<int>("list"));

        Utility.saveList("list", new List<int> { 3, 1, 2 });
        Utility.saveDictionary("dict", new Dictionary<string, int> { { "a", 1 }, { "b", 2 } });
        Utility.saveValue("value", 42);

        Assert.True(File.Exists(Path.Combine(dir, "list")));
        Assert.Equal(new List<int> { 3, 1, 2 }, Utility.loadList<int>("list"));
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, Utility.loadDictionary<string, int>("dict"));
        Assert.Equal(42, Utility.loadValue<int>("value"));
        Assert.True(Utility.isValueStored("value"));
        // Resetting clears only the named entry, so isValueStored reports false for it afterwards.
        Utility.resetSavedData("value");
        Assert.False(Utility.isValueStored("value"));
    }

    [Fact]
    public void JsonDataRoundTrips()
    {
        Fresh.Start();
        Dictionary<int, int> skills = new Dictionary<int, int> { { 0, 2 }, { 2, 5 } };

        Assert.True(Utility.SaveDataToJSON("skills", skills));
        // SaveLocal's string is expected back from the "localization_count_list" JSON entry as a
        // one-element list.
        Utility.SaveLocal("hello");

        Assert.Equal(skills, Utility.LoadDataFromJSON<Dictionary<int, int>>("skills"));
        Assert.Equal(new List<string> { "hello" }, Utility.LoadDataFromJSON<List<string>>("localization_count_list"));
    }

    [Fact]
    public void XmlFloatsReadWithADotOnACommaLocale()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<item><rate>0.5</rate></item>");
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // German formatting uses a comma as the decimal separator, so a culture-sensitive
            // parse of "0.5" would not give 0.5. The finally restores the caller's culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(0.5f, Utility.XmlParseFloat(doc.DocumentElement, "rate"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
