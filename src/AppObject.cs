/*
 * Global state every script shares. It holds the GUI, the current conversation, the game status,
 * the cursor, a table of named variables, a saved copy of that table, and sounds waiting to be
 * switched off. Name lookups find inactive objects too.
 */
using UnityEngine;
using System.Collections;
using System;

// Estado global del juego.
public static class AppObject
{
	public static OwnGUI gui = new OwnGUI();
	public static Conversation conversation = new Conversation();
	/// <summary>
	/// Starts as Playing, the enum's first value.
	/// </summary>
	public static GameStatus gameStatus;

	// El cursor que se dibuja, y el elegido, que pasar sobre un hotspot no cambia.
	public static string cursor = "standard";
	/// <summary>
	/// Mouse exit from a hotspot restores this cursor.
	/// </summary>
	public static string selectedCursor = "standard";
	public static bool cursorVisible = true;
	public static bool hoverHotspot;
	public static string itemSelected;
	// Un clic termina el texto que se está diciendo.
	public static bool skipText = true;

	/// <summary>
	/// Starts with the hero's inventory under `HeroeInv`, which OwnGUI reads.
	/// </summary>
	private static Hashtable vars = new Hashtable { { "HeroeInv", new Inventory() } };
	/// <summary>
	/// Null until `saveGame` has run.
	/// </summary>
	private static Hashtable saveVars;
	/// <summary>
	/// Sounds passed to `soundEnded`; `destroySounds` disables and forgets them.
	/// </summary>
	private static ArrayList sonidosTerminados = new ArrayList();

	public static void setVar(string nombre, object valor)
	{
		vars[nombre] = valor;
	}

	public static object getVar(string nombre)
	{
		// A missing name reads back null.
		return vars[nombre];
	}

	// Los inactivos también.
	public static GameObject getGameObject(string nombre)
	{
		// Returns the first object with that name, null if there is none. Hidden hotspots are
		// found too.
		return Array.Find((GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject)), g => g.name == nombre);
	}

	public static Actor getActor(string nombre)
	{
		GameObject objeto = getGameObject(nombre);
		return objeto ? (Actor)objeto.GetComponent(typeof(Actor)) : null;
	}

	public static GlobalObject getGlobalScript()
	{
		return (GlobalObject)UnityEngine.Object.FindObjectOfType(typeof(GlobalObject));
	}

	public static GameObject getGlobalObject()
	{
		return getGlobalScript().gameObject;
	}

	public static GameObject getCamera()
	{
		return Camera.main.gameObject;
	}

	public static Video getVideo()
	{
		return (Video)UnityEngine.Object.FindObjectOfType(typeof(Video));
	}

	public static void setGameStatus(GameStatus estado)
	{
		gameStatus = estado;
	}

	public static void setCursor(string nombre)
	{
		// Both cursors are set, so leaving a hotspot returns to this one.
		cursor = selectedCursor = nombre;
	}

	public static void showCursor(bool visible)
	{
		cursorVisible = visible;
	}

	public static void unselectItem()
	{
		itemSelected = null;
		setCursor("standard");
	}

	public static void saveGame(string partida)
	{
		// The Hashtable constructor copies the entries, not the objects they refer to, so the
		// saved table and `vars` share the same Inventory.
		saveVars = new Hashtable(vars);
		saveVars["partida"] = partida;
		saveVars["level"] = Application.loadedLevelName;
		saveVars["actorPosition"] = getGameObject("Heroe").transform.position;
	}

	public static Hashtable getSaveVars()
	{
		return saveVars;
	}

	public static void ChangeScene(string nivel)
	{
		// Stored before the switch, while loadedLevelName still names the level being left.
		setVar("lastScene", Application.loadedLevelName);
		Application.LoadLevel(nivel);
	}

	public static void soundEnded(Sound sonido)
	{
		sonidosTerminados.Add(sonido);
	}

	public static void destroySounds()
	{
		foreach (Sound sonido in sonidosTerminados) sonido.getSound().enabled = false;
		sonidosTerminados.Clear();
	}

	// El juego tiene un solo idioma: el del XML.
	public static string getString(string textID, string texto)
	{
		return texto;
	}
}
