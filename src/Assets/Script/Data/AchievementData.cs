/*
 * Holds one achievement row that CSVReader writes into its private fields: an id, a kind compared
 * against the two KIND_ strings, and the value a reported number must reach.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementData
{
	/*
		id,kind,value
		achievement_tower_256,create_tower,256
		achievement_clear_stage_1,clear_stage,1
	*/

	public static string KIND_CREATE_TOWER = "create_tower";
	public static string KIND_CLEAR_STAGE = "clear_stage";

	[SerializeField]
	private string id = string.Empty;

	[SerializeField]
	private string kind = string.Empty;

	[SerializeField]
	private int value;

	public string Id { get { return id; } }

	public string Kind { get { return kind; } }

	public int Value { get { return value; } }
}
