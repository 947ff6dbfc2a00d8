using System.Collections.Generic;
using System.IO;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void ListDictionaryAndValueRoundTripInTheSaveFolder()
    {
        string dir = Fresh.Start();
        Assert.Empty(Utility.loadList<int>("list"));

        Utility.saveList("list", new List<int> { 3, 1, 2 });
        Utility.saveDictionary("dict", new Dictionary<string, int> { { "a", 1 }, { "b", 2 } });
        Utility.saveValue("value", 42);

        Assert.True(File.Exists(Path.Combine(dir, "list")));
        Assert.Equal(new List<int> { 3, 1, 2 }, Utility.loadList<int>("list"));
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, Utility.loadDictionary<string, int>("dict"));
        Assert.Equal(42, Utility.loadValue<int>("value"));
        Assert.True(Utility.isValueStored("value"));
        Utility.resetSavedData("value");
        Assert.False(Utility.isValueStored("value"));
    }

    [Fact]
    public void JsonDataRoundTrips()
    {
        Fresh.Start();
        Dictionary<int, int> skills = new Dictionary<int, int> { { 0, 2 }, { 2, 5 } };

        Assert.True(Utility.SaveDataToJSON("skills", skills));
        Utility.SaveLocal("hello");

        Assert.Equal(skills, Utility.LoadDataFromJSON<Dictionary<int, int>>("skills"));
        Assert.Equal(new List<string> { "hello" }, Utility.LoadDataFromJSON<List<string>>("localization_count_list"));
    }
}
