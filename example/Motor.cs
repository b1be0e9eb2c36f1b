// Plays the engine's part: builds a level's objects, calls Start, then Update and OnGUI on every
// active script each frame with the mouse and keys it is given, and loads the level the game asks for.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Stands in for the engine loop: it builds levels and drives each script's Start, Update and OnGUI
/// through reflection.
/// </summary>
public static class Motor
{
	/// <summary>
	/// Each frame moves Time.time on by this much, so 30 frames make one second.
	/// </summary>
	public const float frame = 1f / 30;
	// Lo que lanzaron los scripts: el motor lo anota y sigue, como Unity.
	public static List<Exception> errores = new List<Exception>();
	// Se llama al final de cada frame (el programa imprime ahí).
	public static Action alFinalDeFrame;
	/// <summary>
	/// Scripts whose Start has run. `llamar` uses it so Start runs once per script, and Update and
	/// OnGUI only reach scripts that have started.
	/// </summary>
	private static HashSet<MonoBehaviour> iniciados = new HashSet<MonoBehaviour>();

	/// <summary>
	/// Level name to its Resources folder. Hotspot paths join them, as in
	/// `01InteriorCaravana/oQuinque`.
	/// </summary>
	private static readonly Dictionary<string, string> carpetas = new Dictionary<string, string>
	{
		{ "HabitacionCaravana", "01InteriorCaravana" }, { "ExplanadaCaravana", "04Explanada" }, { "ExplanadaHospital", "05Hospital" }
	};

	// Hijos de Scenary, con su XML en la carpeta del nivel.
	private static readonly Dictionary<string, string[]> hotspots = new Dictionary<string, string[]>
	{
		{ "HabitacionCaravana", new[] { "oQuinque", "oTapaOlla", "oGuardarropa", "oGuardarropaAbierto", "oBotellaAlcohol", "oFundaAlmohada",
			"oCuaderno", "oZapatosAnfitrion", "oSabanaArrugada", "oSaliente", "oPuertaCerrada", "SalidaAHabitacion", "capaPuerta" } },
		{ "ExplanadaCaravana", new[] { "SalidaAVentanaCaravana", "SalidaAVentanaCaravanaRota", "oTapaSuelo", "oLatasDeCervezaVacias",
			"oHumoHogueraGrande", "oFuegoHoguera", "oHumoHoguera", "oBidonEncendido", "oTapaPuesta", "oAsientoConductor",
			"oAsientoConductorMovido", "oPuertaAutomovil", "oHoguera", "oMunecoQuemado", "oAscuas" } },
		{ "ExplanadaHospital", new[] { "oTierraHumeda", "oTablonManuscrito", "oHoyo", "oBocaAlcantarilla", "SalidaACloacas",
			"oCentroMedico", "oHospital", "oClavosOxidados", "oPecesPodridos" } }
	};

	// Actores además del héroe; se les puede hacer clic.
	private static readonly Dictionary<string, string[]> actores = new Dictionary<string, string[]>
	{
		{ "HabitacionCaravana", new[] { "Rod" } }, { "ExplanadaCaravana", new[] { "Mendigo" } }, { "ExplanadaHospital", new string[0] }
	};

	// Entradas, capas y otros objetos sin script, sobre el suelo.
	private static readonly Dictionary<string, string[]> marcas = new Dictionary<string, string[]>
	{
		{ "HabitacionCaravana", new[] { "entradaExplanada", "entradaHabitacion", "outCamera", "irRodInicio", "blackLayer" } },
		{ "ExplanadaCaravana", new[] { "entradaCaravana", "entradaExplanadaRose", "entradaVistaCampo", "mirarVentana", "cortePie" } },
		{ "ExplanadaHospital", new[] { "salidaAvenidaPrincipal", "salidaParque", "alcantarillaAbierta" } }
	};

	/// <summary>
	/// Names of the Sound objects each level gets, each with its own AudioSource and clip.
	/// </summary>
	private static readonly Dictionary<string, string[]> sonidos = new Dictionary<string, string[]>
	{
		{ "HabitacionCaravana", new[] { "Music", "Ambient", "MusicNo", "MusicStart", "MusicRod2", "MusicRod2loop", "AmbientNoise" } },
		{ "ExplanadaCaravana", new[] { "Music", "Ambient", "MusicNo", "AmbientNo" } },
		{ "ExplanadaHospital", new[] { "Music", "Ambient" } }
	};

	/// <summary>
	/// Clears the scene and builds the level. Fixed objects come first, then the Fondo with the
	/// level's own script, then hotspots, actors, marks and sounds. Start is called only once every
	/// object exists and has its scale.
	/// </summary>
	public static void load(string nivel)
	{
		// The loop walks a copy of the scene list, so Destroy does not change the list being
		// iterated.
		foreach (GameObject viejo in GameObject.scene.ToArray()) UnityEngine.Object.Destroy(viejo);
		iniciados.Clear();
		Application.loadedLevelName = nivel;
		// Cleared so `frames` does not load this level again at the end of the frame.
		Application.levelToLoad = null;
		crear("SceneController", origen, typeof(SceneController));
		crear("Camera", new Vector3(0, 0, -10), typeof(Camera), typeof(OwnCamera));
		crear("GlobalObject", origen, typeof(GlobalObject));
		((Video)crear("Video", origen, typeof(Video)).GetComponent(typeof(Video))).duraciones = new float[] { 5, 5, 5 };
		crear("LuzGeneral", origen, typeof(Light));
		crear("BackgroundFade", origen, typeof(Renderer)).SetActive(false);
		// Besides Background, the Fondo gets the level's script, which is found by name in the
		// assembly of SceneController, for example `cHabitacionCaravana`.
		GameObject fondo = crear("Fondo", origen, typeof(Background), typeof(SceneController).Assembly.GetType("c" + nivel));
		((Background)fondo.GetComponent(typeof(Background))).actorColor = new Color(0.9f, 0.85f, 0.8f);
		Transform scenary = crear("Scenary", origen).transform;
		string[] nombres = hotspots[nivel];
		for (int i = 0; i < nombres.Length; i++)
			hotspot(nombres[i], pantalla(60 + 120 * (i % 8), 620 - 120 * (i / 8), 0), new Vector3(100, 100, 1), carpetas[nivel]).transform.parent = scenary;
		actor("Heroe", pantalla(512, 80, -1));
		nombres = actores[nivel];
		for (int i = 0; i < nombres.Length; i++)
		{
			// Other actors get the full hotspot set of components, so they can be clicked. They
			// are placed 100 px apart from x 800, and the Actor component is added afterwards.
			GameObject otro = hotspot(nombres[i], pantalla(800 + 100 * i, 150, -1), new Vector3(80, 160, 1), carpetas[nivel]);
			otro.AddComponent(typeof(Actor));
			otro.transform.parent = scenary;
		}
		nombres = marcas[nivel];
		for (int i = 0; i < nombres.Length; i++) crear(nombres[i], pantalla(100 + 150 * i, 120, 0), typeof(Renderer), typeof(Animator));
		// Only levels that have a blackLayer get it tinted opaque black; the `?.` skips the rest.
		GameObject.Find("blackLayer")?.renderer.material.color = new Color(0, 0, 0, 1);
		foreach (string nombre in sonidos[nivel])
		{
			Sound sonido = (Sound)crear(nombre, origen, typeof(AudioSource), typeof(Sound)).GetComponent(typeof(Sound));
			sonido.clip = new AudioClip(nombre, 44100 * 120, 44100);
		}
		// Start runs here, after every object exists. Actor.Start then captures the localScale
		// already set by `hotspot` or `actor`.
		llamar("Start");
	}

	private static Vector3 origen { get { return new Vector3(0, 0, 0); } }

	// Un punto de la pantalla, con la cámara en el origen.
	private static Vector3 pantalla(float x, float y, float z)
	{
		// Moves the screen origin to the centre. On a 1024x768 screen, (512, 80) gives (0, -304).
		return new Vector3(x - Screen.width / 2f, y - Screen.height / 2f, z);
	}

	private static GameObject crear(string nombre, Vector3 posicion, params Type[] componentes)
	{
		GameObject objeto = new GameObject(nombre);
		objeto.transform.position = posicion;
		foreach (Type t in componentes) objeto.AddComponent(t);
		return objeto;
	}

	private static GameObject hotspot(string nombre, Vector3 posicion, Vector3 escala, string carpeta)
	{
		GameObject objeto = crear(nombre, posicion, typeof(Renderer), typeof(Collider), typeof(ItemInterface), typeof(Actionable), typeof(AnimationController), typeof(AudioSource));
		objeto.transform.localScale = escala;
		((ItemInterface)objeto.GetComponent(typeof(ItemInterface))).ruta = carpeta + "/" + nombre;
		return objeto;
	}

	private static GameObject actor(string nombre, Vector3 posicion)
	{
		GameObject objeto = crear(nombre, posicion, typeof(Renderer), typeof(AnimationController), typeof(AudioSource), typeof(Actor));
		objeto.transform.localScale = new Vector3(80, 160, 1);
		return objeto;
	}

	/// <summary>
	/// Calls a parameterless method by name on every enabled MonoBehaviour and skips scripts that
	/// don't have it. An exception thrown inside arrives wrapped in TargetInvocationException; it
	/// is recorded and logged, and the loop goes on to the next script.
	/// </summary>
	private static void llamar(string metodo)
	{
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			// For Start, `Add` returns false for a script already started, so it is skipped. For
			// any other method, scripts not yet started are skipped.
			if (!script.enabled || (metodo == "Start" ? !iniciados.Add(script) : !iniciados.Contains(script))) continue;
			try
			{
				script.GetType().GetMethod(metodo, Type.EmptyTypes)?.Invoke(script, null);
			}
			catch (TargetInvocationException e)
			{
				errores.Add(e.InnerException);
				Debug.Log(e.InnerException);
			}
		}
	}

	/// <summary>
	/// Runs n frames, each in a fixed order: advance time, Start new scripts, Update, OnGUI, clear
	/// the one-frame input, run the end-of-frame callback, then load any level that was requested.
	/// </summary>
	public static void frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Time.deltaTime = frame;
			Time.time += frame;
			Time.fixedTime = Time.time;
			// Scripts added during the last frame get Start here, before their first Update.
			llamar("Start");
			llamar("Update");
			// Emptied before OnGUI, so GUI.drawn holds only this frame's drawing when
			// `alFinalDeFrame` runs.
			GUI.drawn.Clear();
			llamar("OnGUI");
			// Presses count for one frame only, so a click is seen by a single round of Update and
			// OnGUI.
			Input.buttonsDown.Clear();
			Input.keysDown.Clear();
			alFinalDeFrame?.Invoke();
			// A level requested during the frame is loaded only after the whole frame has run on
			// the old level.
			if (Application.levelToLoad != null) load(Application.levelToLoad);
		}
	}
}
