/*
 * Static stack of reusable T: Instantiate pops one or makes one; Destroy disposes the item and
 * stores it once.
 */
using System.Collections.Generic;

public class Pool<T> where T : Pool<T>, new()
{
	static Stack<T> pool = new Stack<T>();

	public static T Instantiate()
	{
		return pool.Count > 0 ? pool.Pop() : new T();
	}

	public static void Destroy(T item)
	{
		item.Dispose();
		if (!pool.Contains(item))
		{
			pool.Push(item);
		}
	}

	public virtual void Dispose()
	{
	}
}
