/*
 * Draws the GUI each time update is called. It shows lines over talking actors, inventory buttons
 * when the inventory is open, conversation options and the menu box by game status, and the cursor
 * label. Choosing an item makes it the selected item and cursor.
 */
using UnityEngine;
using System.Collections;
using System;

// La interfaz del juego: lo que dicen los actores, el inventario, las opciones de la conversación,
// el menú y el cursor.
[Serializable]
public class OwnGUI
{
	private bool inventarioAbierto;

	public virtual void ownInit()
	{
		inventarioAbierto = false;
	}

	public virtual void update(SceneController escena)
	{
		foreach (Actor actor in UnityEngine.Object.FindObjectsOfType(typeof(Actor)))
		{
			if (actor.getStatus() != ActorStatus.Talking) continue;
			Vector3 punto = Camera.main.WorldToScreenPoint(actor.transform.position);
			// GUI y grows downwards, so the actor's screen y is flipped. The label is placed 200
			// px above the actor.
			GUI.Label(new Rect(punto.x - 150, Screen.height - punto.y - 200, 300, 40), actor.name + ": " + actor.texto);
		}
		if (inventarioAbierto)
		{
			ArrayList items = ((Inventory)AppObject.getVar("HeroeInv")).getItems();
			for (int i = 0; i < items.Count; i++)
			{
				// A clicked button selects its item, sets it as the cursor and closes the
				// inventory.
				if (!GUI.Button(new Rect(10 + 70 * i, 10, 64, 64), (string)items[i])) continue;
				AppObject.itemSelected = (string)items[i];
				AppObject.setCursor((string)items[i]);
				hideInventory();
			}
		}
		if (AppObject.gameStatus == GameStatus.Conversation)
		{
			for (int i = 0; i < AppObject.conversation.getOptions().Count; i++)
				GUI.Label(AppObject.conversation.getRect(i), (string)((XMLNode)AppObject.conversation.getOptions()[i])["@text"]);
		}
		if (AppObject.gameStatus == GameStatus.Menu) GUI.Box(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 200), "Menu");
		// The cursor label sits at the mouse position, with y flipped into GUI coordinates.
		if (AppObject.cursorVisible) GUI.Label(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 32, 32), "cursor " + AppObject.cursor);
	}

	public virtual bool isInventoryOpen()
	{
		return inventarioAbierto;
	}

	public virtual void showInventory()
	{
		inventarioAbierto = true;
	}

	public virtual void hideInventory()
	{
		inventarioAbierto = false;
	}
}
