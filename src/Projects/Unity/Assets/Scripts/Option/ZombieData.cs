/*
 * Holds one serialized row of per-zombie settings that Unity writes into the private fields and
 * the read-only properties expose; ZombieWaveData reads Delay from rows it fetches through
 * GameDataManager.
 */
using UnityEngine;

[System.Serializable]
public class ZombieData  
{
	[SerializeField]
	private int index;
	[SerializeField]
	private string prefabName;
	[SerializeField]
	private int reward;
	[SerializeField]
	private int hp;
	[SerializeField]
	private float speed;
	[SerializeField]
	private int value;
	[SerializeField]
	private float scale;
	[SerializeField]
	private float delay;
	[SerializeField]
	private string item;
	[SerializeField]
	private string option;
	[SerializeField]
	private int score;

	public int Index
	{
		get { return this.index; }
	}

	public string PrefabName
	{
		get { return this.prefabName; }
	}

	public int Reward
	{
		get
		{
			return this.reward;
		}
	}

	/// <summary>
	/// Hp is the only property with a setter, so it is the one value callers can change after the
	/// row is loaded.
	/// </summary>
	public int Hp
	{
		get
		{
			return this.hp;
		}
		set
		{
			this.hp = value;
		}
	}

	public float Speed
	{
		get
		{
			return this.speed;
		}
	}

	public float Scale
	{
		get
		{
			return this.scale;
		}
	}
	
	public float Delay
	{
		get
		{
			return this.delay;
		}
	}
	public int Value
	{
		get
		{
			return this.value;
		}
	}
	public string Item
	{
		get
		{
			return this.item;
		}
	}
	public string Option
	{
		get
		{
			return this.option;
		}
	}

	public int Score
	{
		get
		{
			return this.score;
		}
	}
}
