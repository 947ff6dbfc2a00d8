/*
 * Holds game-wide tunable values as static fields, each with a matching default, plus per-row data
 * read through getters. ResetValues copies the defaults back, and ToString dumps the current
 * static values for logging. An instance carries an index, group, key, type, two conditions and a
 * value. Its two conditions combine into one lookup key.
 */
using UnityEngine;

[System.Serializable]
public class PassiveData 
{
	#region define key
	public static int START_COIN = 0;

	public static float SLOW_TIME = 0.1f;
	public static float SLOW_Rate = 0.95f;
	public static bool SLOW_ENABLED = false;

	public static float SPLASH_RAGNE = 0.05f;
	public static bool SPLASH_ENABLED = false;

	public static int ZOMBIE_CAGE_HP = 5;
	public static int GOLD_ZOMBIE_CHANCE = 16;
	public static int GOLD_ZOMBIE_COIN = 1;

	public static float ATTACK_SPEED = 1f;
	public static float ATTACK_RANGE = 1f;

	public static float CRITICAL_CHANCE = 10;
	#endregion

	#region define default value
	public static float SLOW_TIME_DEFAULT = 0.1f;
	public static float SLOW_RATE_DEFAULT = 0.95f;

	public static float SPLASH_RANGE_DEFAULT = 0.05f;

	public static float ATTACK_RANGE_DEFAULT = 1f;
	public static float ATTACK_SPEED_DEFAULT = 1f;

	public static int ZOMBIE_CAGE_HP_DEFAULT = 5;
	public static int GOLD_ZOMBIE_CHANCE_DEFAULT = 16;
	public static int GOLD_ZOMBIE_COIN_DEFAULT = 1;

	public static float CRITICAL_CHANCE_DEFAULT = 10;
	#endregion

	/// <summary>
	/// Turns both enable flags off and restores every tunable from its default, except START_COIN,
	/// which is left as it is.
	/// </summary>
	public static void ResetValues()
	{
		SLOW_ENABLED = false;
		SLOW_TIME = SLOW_TIME_DEFAULT;
		SLOW_Rate = SLOW_RATE_DEFAULT;

		SPLASH_ENABLED = false;
		SPLASH_RAGNE = SPLASH_RANGE_DEFAULT;

		ATTACK_RANGE = ATTACK_RANGE_DEFAULT;
		ATTACK_SPEED = ATTACK_SPEED_DEFAULT;

		ZOMBIE_CAGE_HP = ZOMBIE_CAGE_HP_DEFAULT;
		GOLD_ZOMBIE_CHANCE = GOLD_ZOMBIE_CHANCE_DEFAULT;
		GOLD_ZOMBIE_COIN = GOLD_ZOMBIE_COIN_DEFAULT;

		CRITICAL_CHANCE = CRITICAL_CHANCE_DEFAULT;
	}

	/// <summary>
	/// Builds a header line followed by one "NAME\tvalue" line for each static tunable, including
	/// START_COIN and both enable flags.
	/// </summary>
	public static string ToString()
	{
		string log = "------PassiveData------";
		log += "\nSTART_COIN\t" + START_COIN;
		log += "\nSLOW_ENABLED\t" + SLOW_ENABLED;
		log += "\nSLOW_TIME\t" + SLOW_TIME;
		log += "\nSLOW_Rate\t" + SLOW_Rate;
		log += "\nSPLASH_ENABLED\t" + SPLASH_ENABLED;
		log += "\nSPLASH_RAGNE\t" + SPLASH_RAGNE;
		log += "\nZOMBIE_CAGE_HP\t" + ZOMBIE_CAGE_HP;
		log += "\nGOLD_ZOMBIE_CHANCE\t" + GOLD_ZOMBIE_CHANCE;
		log += "\nGOLD_ZOMBIE_COIN\t" + GOLD_ZOMBIE_COIN;
		log += "\nATTACK_SPEED\t" + ATTACK_SPEED;
		log += "\nATTACK_RANGE\t" + ATTACK_RANGE;
		log += "\nCRITICAL_CHANCE\t" + CRITICAL_CHANCE;
		return log;
	}

	#region private
	/// <summary>
	/// The backing fields have no setters and are exposed only through the read-only properties
	/// below.
	/// </summary>
	private int index = 0;
	public int Index { get { return index; } }

	private string group = string.Empty;
	public string Group { get { return group; } }

	private string key = string.Empty;
	public string Key { get { return key; } }

	private string type = string.Empty;
	public string Type { get { return type; } }

	private string condition1 = string.Empty;
	public string Condition1 { get { return condition1; } }

	private string condition2 = string.Empty;
	public string Condition2 { get { return condition2;} }

	private float value = 0;
	public float Value { get { return value; } }

	/// <summary>
	/// Recomputed on every read, so it always reflects the current condition fields.
	/// </summary>
	public string ConditionKey
	{
		get
		{
			return GetConditionKey();
		}
	}

	/// <summary>
	/// Joins the conditions only when both are present: "a" and "b" give "a_b". If either is null
	/// or empty, the result is the empty string, not just the one present condition.
	/// </summary>
	private string GetConditionKey()
	{
		if (!string.IsNullOrEmpty (this.condition1) && !string.IsNullOrEmpty (this.condition2))
			return string.Format ("{0}_{1}", this.condition1, this.condition2);

		return string.Empty;
	}
	#endregion
}
