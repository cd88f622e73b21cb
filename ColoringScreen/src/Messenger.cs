/*
 * A lazily created shared publish/subscribe hub that keys subscriber lists by message type.
 * Publish calls OnListen on every subscriber registered under exactly typeof(T), in subscription
 * order. Subscribing the same object twice makes it receive each message twice.
 */
using System.Collections.Generic;

public class Messenger
{
	private static Messenger instance;

	public static Messenger Default
	{
		get
		{
			if (instance == null)
			{
				instance = new Messenger();
				instance.ListSubcribe = new Dictionary<System.Type, List<INotify>>();
			}

			return instance;
		}
	}
	private Dictionary<System.Type, List<INotify>> ListSubcribe;

	public void Subcribe<T>(INotify<T> c)
	{

		if (!ListSubcribe.ContainsKey(typeof(T)))
		{
			var list = new List<INotify>();
			list.Add(c);
			ListSubcribe.Add(typeof(T), list);
		}
		else
		{
			ListSubcribe[typeof(T)].Add(c);
		}

	}

	public void Publish<T>(T target)
	{
		if (ListSubcribe.ContainsKey(typeof(T)))
		{
			foreach (var item in ListSubcribe[typeof(T)])
			{
				if (item is INotify<T>)
				{
					(item as INotify<T>).OnListen(target);
				}
			}
		}
	}

	public void UnSubcribe<T>(INotify<T> c)
	{
		var typeIndex = typeof(T);
		if (ListSubcribe.ContainsKey(typeIndex))
		{
			foreach (var item in ListSubcribe[typeIndex])
			{
				// Removes only the first entry with a matching hash code, then breaks because the
				// list can't be changed mid-enumeration.
				if (item.GetHashCode() == c.GetHashCode())
				{
					ListSubcribe[typeIndex].Remove(item);
					break;
				}
			}

			if (ListSubcribe[typeIndex].Count == 0)
			{
				ListSubcribe.Remove(typeIndex);
			}
		}
	}
}
