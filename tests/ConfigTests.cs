using System.Text;
using UnityEngine;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void InitLoadsTheShippedConfigIntoTheStatics()
    {
        Fresh.Start();
        // Sets wrong values first, so the asserts prove that Init reloaded each static.
        Config.BLOCK_RATIO_VALUE_2 = Config.REWARD_ADS_TIMES = Config.REVIEW_CONDITION_COUNT = -1;
        Config.TOWER_ATTACK_SPEED_SKILL_DURATION = -1f;
        Config.CLIENT_VERSION = null;

        Config.Init();

        Assert.Equal(90, Config.BLOCK_RATIO_VALUE_2);
        Assert.Equal(10, Config.BLOCK_RATIO_VALUE_4);
        Assert.Equal(120, Config.REWARD_ADS_TIMES);
        Assert.Equal(3, Config.DESTORY_TOWER_RESTORE_TURNS);
        Assert.True(Config.REVIEW_CONDITION_COUNT > 0);
        Assert.True(Config.TOWER_ATTACK_SPEED_SKILL_DURATION > 0f);
        Assert.False(string.IsNullOrEmpty(Config.CLIENT_VERSION));
        Assert.False(Config.IS_TEST_MODE);
    }

    [Fact]
    public void CsvRowsFillPrivateFieldsFromSnakeCaseHeaders()
    {
        Fresh.Start();
        // Snake_case headers map to fields (condition_0 to Condition0). The quoted "a,b" keeps its
        // comma and a doubled quote inside quotes reads as one. The blank line gives no row, and
        // an empty value reads as 0.
        string csv = "index,group,condition_0,title,value\r\n3,merge,\"a,b\",\"say \"\"hi\"\"\",20\r\n\r\n4,kill,,plain,\r\n";
        Resources.Register("CSV/test", new TextAsset(Encoding.UTF8.GetBytes(csv)));

        var rows = CSVReader.Read<MissionData>("CSV/test");

        Assert.Equal(2, rows.Count);
        Assert.Equal(3, rows[0].Index);
        Assert.Equal("a,b", rows[0].Condition0);
        Assert.Equal("say \"hi\"", rows[0].Title);
        Assert.Equal(20, rows[0].Value);
        Assert.Equal("kill", rows[1].Group);
        Assert.Equal(0, rows[1].Value);
    }
}
