using UnityEngine;
using System.Collections;
using System;

// Una conversación: opciones que el jugador elige con el ratón, leídas de
// Resources/Conversaciones/<número>. Cada opción lleva las acciones de un guion; la última la
// termina.
[Serializable]
public class Conversation
{
	private Item guion;
	private XMLNode nodo;
	private bool terminando;

	public virtual void start(int conversacion, int numeroNodo)
	{
		guion = new Item("Conversaciones/" + conversacion);
		nodo = (XMLNode)((IList)((XMLNode)((IList)guion.xml["object"])[0])["node"])[numeroNodo];
		terminando = false;
		AppObject.setGameStatus(GameStatus.Conversation);
	}

	public virtual IList getOptions()
	{
		return (IList)nodo["option"];
	}

	// Dónde se dibuja cada opción, en coordenadas de la GUI.
	public virtual Rect getRect(int opcion)
	{
		return new Rect(20, Screen.height - 30 * (getOptions().Count - opcion) - 10, Screen.width - 40, 25);
	}

	public virtual void update()
	{
		SceneController escena = (SceneController)UnityEngine.Object.FindObjectOfType(typeof(SceneController));
		if (!escena.isSistemIdle()) return;
		if (terminando)
		{
			AppObject.setGameStatus(GameStatus.Playing);
			return;
		}
		if (!Input.GetMouseButtonDown(0)) return;
		Vector2 raton = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		for (int i = 0; i < getOptions().Count; i++)
		{
			if (!getRect(i).Contains(raton)) continue;
			guion.executeScript((XMLNode)getOptions()[i]);
			terminando = i == getOptions().Count - 1;
		}
	}
}
