using UnityEngine;
using System;

// Une un hotspot de la escena con su Item.
[Serializable]
public class ItemInterface : MonoBehaviour
{
	// El XML del objeto en Resources.
	public string ruta = string.Empty;
	private Item item;

	public virtual Item getItem()
	{
		if (item == null)
		{
			item = new Item(ruta);
			item.interfaz = this;
		}
		return item.xml == null ? null : item;
	}
}
