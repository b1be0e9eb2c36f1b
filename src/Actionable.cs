/*
 * Turns mouse events on a hotspot into calls of handlers stored under `leftClick`, `rightClick` or
 * `doubleClick`. Entering and leaving the hotspot updates the hover flag and cursor in AppObject.
 * Each handler gets the hotspot's Item.
 */
using UnityEngine;
using System.Collections;
using System;

// Responde al ratón sobre un hotspot.
[Serializable]
public class Actionable : MonoBehaviour
{
	// Segundos entre dos clics que hacen un doble clic.
	public float dobleClic = 0.3f;
	/// <summary>
	/// Event name to its Action&lt;Item&gt;. A name with no handler reads back null, so nothing
	/// runs.
	/// </summary>
	private Hashtable funciones = new Hashtable();
	/// <summary>
	/// Starts at minus infinity, so the first click can never count as a double click.
	/// </summary>
	private float ultimoClic = float.NegativeInfinity;

	public virtual void setFunction(string evento, Action<Item> funcion)
	{
		funciones[evento] = funcion;
	}

	private Item getItem()
	{
		return ((ItemInterface)GetComponent(typeof(ItemInterface))).getItem();
	}

	public virtual void EventOnMouseEnter()
	{
		AppObject.hoverHotspot = true;
		Item item = getItem();
		// The item's cursor is shown only when no inventory item is selected, so an item cursor
		// stays in place.
		if (item != null && item.mouse != null && AppObject.itemSelected == null) AppObject.cursor = item.mouse;
	}

	public virtual void EventOnMouseExit()
	{
		DefaultEventOnMouseExit();
	}

	public static void DefaultEventOnMouseExit()
	{
		AppObject.hoverHotspot = false;
		AppObject.cursor = AppObject.selectedCursor;
	}

	// Un clic sobre el hotspot.
	public virtual void EventOnMouseOver()
	{
		// Two left clicks at 1.0 s and 1.2 s are 0.2 s apart, which is less than 0.3, so the
		// second is a `doubleClick`.
		string evento = Input.GetMouseButtonDown(1) ? "rightClick" : Time.time - ultimoClic < dobleClic ? "doubleClick" : "leftClick";
		// After a double click the time is reset, so a third quick click is a plain `leftClick`.
		// Right clicks leave the timing alone.
		if (evento != "rightClick") ultimoClic = evento == "doubleClick" ? float.NegativeInfinity : Time.time;
		Action<Item> funcion = (Action<Item>)funciones[evento];
		if (funcion != null) funcion(getItem());
	}
}
