/*
 * Holds one mission row behind read-only properties and derives two lookup strings from its
 * condition columns. Key and ConditionKey are built on first read and cached in their fields. The
 * numeric views of the condition value are parsed on first read and cached behind a sentinel.
 */
using System;

[System.Serializable]
public class MissionData
{
	/*
		index,key,condition_key,group,condition_0,condition_1,condition_value,value,reward_key,sprite_name,title,description,reward_description
		0,merge_time_10_normal_count_20,merge_time_normal_count,merge,merge,time,10,20,reward_0,icon_purse,获得 HERO 达到...,获得 HERO 达到 20,获得 200 金币作为奖励。
		1,merge_time_10_normal_count_40,merge_time_normal_count,merge,merge,time,10,40,reward_0,icon_purse,获得 HERO 达到...,获得 HERO 达到 40,获得 400 金币作为奖励。
		2,merge_time_10_normal_count_80,merge_time_normal_count,merge,merge,time,10,80,reward_0,icon_purse,获得 HERO 达到...,获得 HERO 达到 80,获得 800 金币作为奖励。
	*/
	
	public static string EQUAL_OR_GREATER_THEN = "equal_or_greater_than";
	public static string EQUAL_OR_LESS_THEN = "equal_or_less_than";
	
	//CSV Data Field
	
	private int value = 0;
	
	/// <summary>
	/// key and conditionKey start empty and are filled by their getters; once they are non-empty
	/// they are never rebuilt, so later changes to the parts don't change them.
	/// </summary>
	private int index = -1;
	private string key = string.Empty;
	private string conditionKey = string.Empty;
	private string group = string.Empty;
	private string condition0 = string.Empty;
	private string condition1 = string.Empty;
	private string conditionValue = string.Empty;
	private string conditionType = string.Empty;
	private string rewardKey = string.Empty;
	
	private string spriteName = string.Empty;
	private string title = string.Empty;
	private string description = string.Empty;
	private string rewardDescription = string.Empty;
	
	/// <summary>
	/// -65533 means "not parsed yet"; a condition value that really parses to -65533 is just parsed
	/// again on each read.
	/// </summary>
	private int conditionValueInt = -65533;
	private float conditionValueFloat = -65533f;
	
	public int Index
	{
		get
		{
			return index;
		}
	}
	
	public string Key
	{
		get
		{
			return GetKey();
		}
	}
	
	public string ConditionKey
	{
		get
		{
			return GetConditionKey();
		}
	}
	
	public string Group
	{
		get
		{
			return group;
		}
	}
	
	public string Condition0
	{
		get
		{
			return condition0;
		}
	}
	
	public string Condition1
	{
		get
		{
			return condition1;
		}
	}
	
	public string ConditionValueString
	{
		get
		{
			return conditionValue;
		}
	}
	
	public int ConditionValueInt
	{
		get
		{
			return GetConditionInt(ref conditionValueInt, conditionValue);
		}
	}
	
	public float ConditionValueFloat
	{
		get
		{
			return GetConditionFloat(ref conditionValueFloat, conditionValue);
		}
	}
	
	public string ConditionType
	{
		get
		{
			return conditionType;
		}
	}
	
	//mission value is target
	
	public int Value
	{
		get
		{
			return value;
		}
	}
	
	public string RewardKey
	{
		get
		{
			return rewardKey;
		}
	}
	
	public string SpriteName
	{
		get
		{
			return spriteName;
		}
	}
	
	public string Title
	{
		get
		{
			return title;
		}
	}
	
	public string Description
	{
		get
		{
			return description;
		}
	}
	
	public string RewardDescription
	{
		get
		{
			return rewardDescription;
		}
	}
	
	private string GetKey()
	{
		// The parts that are present are joined with underscores, and value is always appended.
		// Example: merge, time, 10, no conditionType and value 20 give merge_time_10_20. An empty
		// condition0 leaves a leading underscore.
		if (string.IsNullOrEmpty(key))
		{
			if (!string.IsNullOrEmpty(condition0))
			{
				key += condition0;
			}
			
			if (!string.IsNullOrEmpty(condition1))
			{
				key += "_" + condition1;
			}
			
			if (!string.IsNullOrEmpty(conditionValue))
			{
				key += "_" + conditionValue;
			}
			
			if (!string.IsNullOrEmpty(conditionType))
			{
				key += "_" + conditionType;
			}
			
			key += "_" + value;
		}
		
		return key;
	}
	
	private string GetConditionKey()
	{
		if (string.IsNullOrEmpty(conditionKey))
		{
			if (!string.IsNullOrEmpty(condition0))
			{
				conditionKey += condition0;
			}
			
			if (!string.IsNullOrEmpty(condition1))
			{
				conditionKey += "_" + condition1;
			}
			
			// For the two comparison operators the threshold is left out, so such missions with
			// different thresholds share one key like merge_equal_or_greater_than, while merge,
			// time, 10 gives merge_time_10.
			if (!string.IsNullOrEmpty(conditionValue) && !condition1.Equals(EQUAL_OR_GREATER_THEN) && !condition1.Equals(EQUAL_OR_LESS_THEN))
			{
				conditionKey += "_" + conditionValue;
			}
		}
		
		return conditionKey;
	}
	
	private static int GetConditionInt(ref int conditionInt, string condition)
	{
		// int.Parse throws on a non-numeric value, and float.Parse follows the current culture's
		// decimal separator, so read the typed properties only for numeric rows; the ref argument
		// writes the result into the instance's cache.
		if (conditionInt == -65533)
		{
			conditionInt = int.Parse(condition);
		}
		
		return conditionInt;
	}
	
	private static float GetConditionFloat(ref float conditionFloat, string condition)
	{
		if (conditionFloat == -65533f)
		{
			conditionFloat = float.Parse(condition);
		}
		
		return conditionFloat;
	}
}
