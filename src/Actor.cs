/*
 * A character that acts through a queue of tasks, each a Func<bool>. Update runs the head task
 * every frame and removes it once it returns true. Saying, waiting, walking, looking and taking
 * all queue tasks. Tasks queued while another task runs go right after it. Scale follows the
 * actor's depth on the Background floor. Game status, variables and lookups go through AppObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Array = UnityScript.Lang.Array;

// Un personaje. Sus tareas esperan en cola: la primera se ejecuta cada frame y sale de la cola
// cuando devuelve true.
[Serializable]
public class Actor : MonoBehaviour
{
	public bool ignoreResize;
	// Píxeles por segundo al caminar.
	public float velocidad = 300;
	// Lo que dice mientras habla.
	public string texto;
	// Escala por su tamaño (changeSize, redim), aparte de la del fondo.
	public float escala = 1;

	/// <summary>
	/// Size name to scale factor, used by `changeSize`.
	/// </summary>
	private static Hashtable tamanos = new Hashtable { { "Small", 0.8f }, { "Med", 0.9f }, { "Big", 1f } };
	private List<Func<bool>> cola = new List<Func<bool>>();
	// Mientras se ejecuta una tarea, las que añade van justo detrás de ella.
	private int insertarEn = -1;
	private ActorStatus status = ActorStatus.Idle;
	private string direccion = "Right";
	/// <summary>
	/// Set by `setInventory`, and used by `take`, `drop` and `addItem`.
	/// </summary>
	private Inventory inventario;
	private Vector3 escalaBase;

	public virtual void Start()
	{
		// Every later resize multiplies this base scale, which is captured at Start.
		escalaBase = transform.localScale;
	}

	public virtual void Update()
	{
		if (cola.Count == 0) return;
		Func<bool> tarea = cola[0];
		// While the task runs, new tasks go right after it. If A is running in [A, B] and queues X
		// then Y, the queue becomes [A, X, Y, B].
		insertarEn = 1;
		bool terminada = tarea();
		// Reset so tasks queued outside a task are appended at the end.
		insertarEn = -1;
		// The task is removed only if it is still at the head. If it emptied the queue, nothing is
		// removed.
		if (terminada && cola.Count > 0 && cola[0] == tarea) cola.RemoveAt(0);
	}

	public virtual void addToQueue(Func<bool> tarea)
	{
		// This also appends when the insertion point is past the end, as after a task has cleared
		// the queue.
		if (insertarEn < 0 || insertarEn > cola.Count) cola.Add(tarea);
		else cola.Insert(insertarEn++, tarea);
	}

	public virtual int totalTasks()
	{
		return cola.Count;
	}

	public virtual void emptyQueue()
	{
		cola.Clear();
	}

	public virtual Array getQueue()
	{
		return new Array(cola.ToArray());
	}

	public virtual ActorStatus getStatus()
	{
		return status;
	}

	public virtual AnimationController getAnimationController()
	{
		return (AnimationController)GetComponent(typeof(AnimationController));
	}

	/*** HABLAR ***/
	public virtual void say(string text, int textID, string animacion, bool animar, float tiempo = 0)
	{
		// -1 means not started yet. The closure keeps `fin`, so the time is counted from when the
		// task first runs, not from when it was queued.
		float fin = -1;
		addToQueue(delegate()
		{
			if (fin < 0)
			{
				// Without an explicit time, a 20-character line lasts 1 + 20 × 0.05 = 2 s.
				fin = Time.time + (tiempo > 0 ? tiempo : 1 + text.Length * 0.05f);
				texto = text;
				status = ActorStatus.Talking;
				if (animar) getAnimationController().playAnimation("Talk" + animacion);
			}
			// The task ends early if something else has ended the talking, for example
			// `forceTextEnd`.
			if (status == ActorStatus.Talking && Time.time < fin) return false;
			forceTextEnd();
			return true;
		});
	}

	// Habla fuera de escena: sin animación.
	public virtual void sayOff(string text, int textID, string animacion, bool animar)
	{
		say(text, textID, animacion, false);
	}

	public virtual void forceTextEnd()
	{
		// Only talking is ended, so calling this during a walk does not make the actor idle.
		if (status != ActorStatus.Talking) return;
		texto = null;
		setIdle();
	}

	public virtual void wait(int segundos)
	{
		float fin = -1;
		addToQueue(delegate()
		{
			if (fin < 0) fin = Time.time + segundos;
			return Time.time >= fin;
		});
	}

	/*** MOVERSE ***/
	// Un punto de la pantalla.
	public virtual void goTo(int x, int y)
	{
		Vector3 destino = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
		caminar(destino);
	}

	// Un GameObject o su nombre.
	public virtual void goTo(object destino)
	{
		caminar(buscar(destino).transform.position);
	}

	public virtual void setIn(object destino)
	{
		Vector3 punto = buscar(destino).transform.position;
		transform.position = new Vector3(punto.x, punto.y, transform.position.z);
		_redimByBackground();
	}

	private GameObject buscar(object destino)
	{
		// A GameObject is used as it is. Anything else is taken as a name and looked up, inactive
		// objects included.
		return destino as GameObject ?? AppObject.getGameObject((string)destino);
	}

	private void caminar(Vector3 destino)
	{
		addToQueue(delegate()
		{
			status = ActorStatus.Walking;
			Vector3 p = transform.position;
			// With speed 300 at 1/30 s per frame, the actor moves 10 px per frame.
			float dx = destino.x - p.x, dy = destino.y - p.y, distancia = Mathf.Sqrt(dx * dx + dy * dy), paso = velocidad * Time.deltaTime;
			// A purely vertical move keeps the previous facing.
			if (dx != 0) direccion = dx < 0 ? "Left" : "Right";
			// Going from (0, 0) towards (30, 40), the distance is 50, so one 10 px step lands at
			// (6, 8).
			if (distancia > paso) transform.position = new Vector3(p.x + dx / distancia * paso, p.y + dy / distancia * paso, p.z);
			else transform.position = new Vector3(destino.x, destino.y, p.z);
			_redimByBackground();
			if (distancia > paso) return false;
			setIdle();
			return true;
		});
	}

	public virtual void setDirection(object hacia, bool parar)
	{
		direccion = hacia.ToString();
		if (parar) setIdle();
	}

	// Mira hacia un lado y, si volver, vuelve a estar quieto cuando acaba de mirar.
	public virtual void look(string hacia, bool volver)
	{
		direccion = hacia;
		getAnimationController().playAnimation("Look" + hacia);
		// The look animation starts at once. Only the wait for it to finish is queued.
		if (volver) addToQueue(delegate()
		{
			if (!getAnimationController().isAnimationComplete()) return false;
			setIdle();
			return true;
		});
	}

	public virtual void changeAnimationSheet(string hoja, bool reiniciar)
	{
		getAnimationController().hoja = hoja;
		if (reiniciar) setIdle();
	}

	public virtual void setIdle()
	{
		status = ActorStatus.Idle;
		getAnimationController().playAnimation("Idle" + direccion);
	}

	public virtual void notifyEvent(string evento)
	{
		if (evento == "setBarefoot") changeAnimationSheet("Descalzo", true);
	}

	/*** TAMAÑO ***/
	public virtual void changeSize(string tamano)
	{
		// Small, Med and Big map to 0.8, 0.9 and 1.
		escala = (float)tamanos[tamano];
		_redimByBackground();
	}

	public virtual void redim(string actor, int porcentaje)
	{
		Actor otro = AppObject.getActor(actor);
		// A percentage of 75 gives a scale of 0.75.
		otro.escala = porcentaje / 100f;
		otro._redimByBackground();
	}

	// Más pequeño cuanto más al fondo del suelo está.
	public virtual void _redimByBackground()
	{
		if (ignoreResize) return;
		Background fondo = (Background)AppObject.getGameObject("Fondo").GetComponent(typeof(Background));
		// The final scale is base × own scale × depth factor. At size 0.9 with a depth factor of
		// 0.8, that is 0.72 × base.
		transform.localScale = escalaBase * (escala * fondo.getEscala(transform.position.y));
	}

	public virtual void setColor(Color color)
	{
		renderer.material.color = color;
	}

	public virtual void enableWaypoints(string nombre)
	{
		AppObject.getGameObject(nombre).SetActive(true);
	}

	public virtual void disableWaypoints(string nombre)
	{
		AppObject.getGameObject(nombre).SetActive(false);
	}

	/*** OBJETOS ***/
	// El objeto sale de la escena y entra en el inventario con su nombre de inventario.
	public virtual void take(ItemInterface objeto, object animacion, string nombre)
	{
		addToQueue(delegate()
		{
			if (animacion is string a && a.Length > 0) getAnimationController().playAnimation(a);
			objeto.gameObject.SetActive(false);
			string item = string.IsNullOrEmpty(nombre) ? objeto.name : nombre;
			inventario.add(item);
			// Records the pickup as `<name>Cogido` = true, for example `oCuadernoCogido`.
			AppObject.setVar(item + "Cogido", true);
			return true;
		});
	}

	public virtual void drop(string item)
	{
		inventario.remove(item);
	}

	public virtual void addItem(string item)
	{
		inventario.add(item);
	}

	public virtual void setInventory(Inventory inventory)
	{
		inventario = inventory;
	}

	/*** ESTADO DEL JUEGO ***/
	public virtual void startCutScence()
	{
		AppObject.setGameStatus(GameStatus.CutScene);
	}

	public virtual void endCutScence()
	{
		AppObject.setGameStatus(GameStatus.Playing);
	}

	public virtual void initConversation(int conversacion, int nodo)
	{
		AppObject.conversation.start(conversacion, nodo);
	}
}
