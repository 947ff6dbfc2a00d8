/*
 * Holds one serialized skill level record: its level, coin price and effect value, all exposed
 * read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillData
{
  [SerializeField]
  private int index;

  [SerializeField]
  private int level;

  [SerializeField]
  private int price;

  [SerializeField]
  private float value;

  public SkillData()
  {
  }

  public SkillData(int _level, int _price, float _value)
  {
    level = _level;
    price = _price;
    value = _value;
  }

  public int Index
  {
    get { return index; }
  }

  public int Level
  {
    get { return level; }
  }

  public int Price
  {
    get { return price; }
  }

  public float Value
  {
    get { return value; }
  }

  /// <summary>
  /// Scales the stored fraction to a percentage, so a value of 0.15 reads as 15.
  /// </summary>
  public float ValuePercent
  {
    get { return value * 100f; }
  }
}
