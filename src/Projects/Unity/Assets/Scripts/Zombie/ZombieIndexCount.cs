//One entry of a wave: how many zombies of one kind (ZombieData index) come.
public class ZombieIndexCount
{
	private int zombieIndex;
	private int count;

	public ZombieIndexCount(int zombieIndex, int count)
	{
		this.zombieIndex = zombieIndex;
		this.count = count;
	}

	public int ZombieIndex
	{
		get
		{
			return this.zombieIndex;
		}
	}

	public int Count
	{
		get
		{
			return this.count;
		}
	}
}
