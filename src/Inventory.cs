/*
 * Item names the hero carries, in the order they were added. Adding a name already held does
 * nothing.
 */
using System.Collections;
using System;

// Los objetos que lleva el héroe.
[Serializable]
public class Inventory
{
	private ArrayList items = new ArrayList();

	public virtual void add(string item)
	{
		if (!items.Contains(item)) items.Add(item);
	}

	public virtual void remove(string item)
	{
		items.Remove(item);
	}

	public virtual ArrayList getItems()
	{
		return items;
	}
}
