/// <summary>
/// Six tower stat kinds, numbered 0 to 5 in declaration order.
/// </summary>
public enum ETowerStat
{
    Tower_Critical_Rate,
    Tower_Attack_Speed,
    Tower_Attack_Range,
    Slow_Time,
    Slow_Rate,
    Splash_Range,
}
