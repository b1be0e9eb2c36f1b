using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a level as the example does: Motor builds it and runs its frames.
public abstract class Juego : IDisposable
{
	protected Juego()
	{
		nuevaPartida();
		Time.time = 0;
		Debug.log.Clear();
		Motor.errores.Clear();
	}

	// No script threw while the engine ran it.
	public void Dispose() { Assert.Empty(Motor.errores); }

	// The story starts again: no flags, an empty inventory, no item, the cursor shown.
	protected static void nuevaPartida()
	{
		Hashtable vars = (Hashtable)typeof(AppObject).GetField("vars", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		vars.Clear();
		vars["HeroeInv"] = new Inventory();
		AppObject.unselectItem();
		AppObject.cursorVisible = true;
		AppObject.hoverHotspot = false;
		AppObject.gui = new OwnGUI();
	}

	// Flags are names (true) or name=value. The level runs its first frame, where its script sets it up.
	protected static void nivel(string nombre, params string[] flags)
	{
		foreach (string[] f in flags.Select(f => f.Split('='))) AppObject.setVar(f[0], f.Length == 1 ? true : f[1]);
		Motor.load(nombre);
		Motor.frames(1);
	}

	protected static void frames(int n) { Motor.frames(n); }
	protected static void segundos(float s) { Motor.frames((int)Math.Ceiling(s / Motor.frame)); }

	// Runs frames until the condition holds, for at most that many seconds.
	protected static bool hasta(Func<bool> condicion, float maximo = 20)
	{
		for (int i = 0; i < maximo / Motor.frame && !condicion(); i++) Motor.frames(1);
		return condicion();
	}

	protected static void raton(float x, float y, params int[] botones)
	{
		Input.mousePosition = new Vector3(x, y);
		foreach (int b in botones) Input.buttonsDown.Add(b);
		Motor.frames(1);
	}

	protected static void tecla(string k) { Input.keysDown.Add(k); Motor.frames(1); }
	protected static SceneController escena { get { return (SceneController)UnityEngine.Object.FindObjectOfType(typeof(SceneController)); } }
	protected static void cola(string actor, string accion, params object[] p) { escena.addToQueue(actor, accion, new Array(p)); }
	protected static void script(string metodo) { objeto("Fondo").SendMessage(metodo); }
	protected static GameObject objeto(string n) { return AppObject.getGameObject(n); }
	protected static bool activo(string n) { return objeto(n).activeSelf; }
	protected static Actor actor(string n) { return AppObject.getActor(n); }
	protected static string dice(string n) { return actor(n).getStatus() == ActorStatus.Talking ? actor(n).texto : null; }
	protected static Vector3 enPantalla(string n) { return Camera.main.WorldToScreenPoint(objeto(n).transform.position); }
	protected static Sound sonido(string n) { return (Sound)objeto(n).GetComponent(typeof(Sound)); }
	protected static AudioSource fuente(string n) { return (AudioSource)objeto(n).GetComponent(typeof(AudioSource)); }
	protected static Sound musica { get { return AppObject.getGlobalScript().getMusic(); } }
	protected static Sound ambiente { get { return AppObject.getGlobalScript().getBackground(); } }
	protected static AnimationController anim(string n) { return (AnimationController)objeto(n).GetComponent(typeof(AnimationController)); }
	protected static Item item(string n) { return ((ItemInterface)objeto(n).GetComponent(typeof(ItemInterface))).getItem(); }
	protected static Background fondo { get { return (Background)objeto("Fondo").GetComponent(typeof(Background)); } }
	protected static float luz { get { return objeto("LuzGeneral").light.intensity; } }
}
