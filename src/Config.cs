/*
 * Holds global tuning values as public static fields that are filled at run time from the
 * CSV/Config table. Init reads key-value rows through CSVReader and uses reflection to find a
 * public static field whose name equals each key. It converts the text to the field's int, float
 * or string type. Fields keep their defaults until Init has run.
 */
using System.Collections.Generic;
using System;
using System.Reflection;

public class Config {
    // real = 0, test = 1
    public static int TEST_MODE = 0;
    /// <summary>
    /// True only when TEST_MODE is exactly 1, so 0 or 2 both read as not test mode.
    /// </summary>
    public static bool IS_TEST_MODE {
        get {
            if(TEST_MODE == 1) {
                return true;
            }
            return false;
        }
    }

    public static string CLIENT_VERSION;
    public static string BUILD_VERSION;
    public static float TOWER_ATTACK_SPEED_SKILL_DURATION;
    public static int WAVE_DELAY_SKILL_TURNS;
    public static int BLOCK_RATIO_VALUE_2;
    public static int BLOCK_RATIO_VALUE_4;
    public static int REWARD_ADS_TIMES;
    public static int DESTORY_TOWER_RESTORE_TURNS;
    public static int DEFAULT_CRITICAL_HIT_RATIO;
    public static int REVIEW_CONDITION_COUNT;
    public static int GAME_LIFE_COUNT;

    static private List<ConfigData<string, string>> _list;

    static public void Init() {
        _list = CSVReader.Read<ConfigData<string, string>>("CSV/Config");
        for(int i = 0; i < _list.Count; i++) {
			var configData = _list[i];
			// Rows whose key matches no public static field are skipped, and fields of other types
			// such as bool are left unchanged.
			var field = typeof(Config).GetField(configData.Key, BindingFlags.Static | BindingFlags.Public);
            if(field == null) continue;
            if(field.FieldType ==  typeof(int)) {
                // Convert.ToInt32 throws on text that is not an integer, which stops the remaining
                // rows from loading.
                field.SetValue(null,  System.Convert.ToInt32(configData.Value));
            }
            if(field.FieldType == typeof(float)) {
                field.SetValue(null,  System.Convert.ToSingle(configData.Value));
            } else if(field.FieldType == typeof(string)) {
                field.SetValue(null, configData.Value);
            }
        }
    }
}
