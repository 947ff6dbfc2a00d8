//The caged zombie the war truck throws and the tile it lands on.
public class ZombieThrowData
{
	/// <summary>
	/// Plain data holder; both references stay null until assigned.
	/// </summary>
	public Zombie zombie;
	public Tile targetTile;
}
