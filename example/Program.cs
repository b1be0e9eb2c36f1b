/*
 * Sets game variables from `name=value` arguments, loads the level named first, runs one frame and
 * lists the Scenary children with their screen positions and whether they are hidden. It then
 * reads commands from standard input, one per line. Each command sets the mouse position, pushes a
 * button or key, or runs frames, and is followed by a status line. Because `imprimir` is hooked to
 * the end of every frame, the log and any change in the GUI are printed as the frames run.
 */
using UnityEngine;

// dotnet run --project example -- NIVEL [flag=valor ...], then commands on standard input.
public static class Program
{
	/// <summary>
	/// Text of the GUI as last printed, so `imprimir` prints it again only when it changes.
	/// </summary>
	private static string dibujado = string.Empty;
	// Los clics, en el orden de los botones del ratón.
	private static readonly string[] clics = { "click", "rightclick", "middleclick" };

	public static void Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: NIVEL [flag=valor ...]  (HabitacionCaravana, ExplanadaCaravana, ExplanadaHospital)");
			return;
		}
		foreach (string flag in args.Skip(1))
		{
			// Splitting into at most 2 parts keeps any later `=` inside the value.
			string[] partes = flag.Split('=', 2);
			// `true` and `false` become bools and anything else stays a string, so
			// `oCuadernoCogido=true` stores the bool true.
			AppObject.setVar(partes[0], partes[1] == "true" || partes[1] == "false" ? bool.Parse(partes[1]) : partes[1]);
		}
		// Hooked before `load`, so the output of the first frame is printed too.
		Motor.alFinalDeFrame = imprimir;
		Motor.load(args[0]);
		// `load` has already run Start, so this frame runs the first Update and OnGUI.
		Motor.frames(1);
		foreach (Transform hijo in GameObject.Find("Scenary").transform)
			Console.WriteLine($"{hijo.name} at {Camera.main.WorldToScreenPoint(hijo.position)}{(hijo.gameObject.activeSelf ? "" : " (hidden)")}");
		Console.WriteLine("commands: click X Y | rightclick X Y | middleclick X Y | key escape | key space | frames N");
		string linea;
		while ((linea = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so repeated spaces between words still give three parts.
			string[] p = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 3 && clics.Contains(p[0]))
			{
				Input.mousePosition = new Vector3(float.Parse(p[1]), float.Parse(p[2]), 0);
				// The button number is the word's place in `clics`: click 0, rightclick 1,
				// middleclick 2.
				Input.buttonsDown.Add(System.Array.IndexOf(clics, p[0]));
				Motor.frames(1);
			}
			else if (p.Length == 2 && p[0] == "key") { Input.keysDown.Add(p[1]); Motor.frames(1); }
			else if (p.Length == 2 && p[0] == "frames" && int.TryParse(p[1], out int n)) Motor.frames(n);
			else { Console.WriteLine("?"); continue; }
			Transform heroe = GameObject.Find("Heroe")?.transform;
			Console.WriteLine($"[{Time.time:F2}s {Application.loadedLevelName}] {AppObject.gameStatus}, cursor {AppObject.cursor}, Heroe {(heroe ? Camera.main.WorldToScreenPoint(heroe.position) : null)}");
		}
	}

	/// <summary>
	/// Runs after every frame: it prints and empties the Debug log, then prints the GUI lines only
	/// when they differ from the last frame's.
	/// </summary>
	private static void imprimir()
	{
		foreach (string mensaje in Debug.log) Console.WriteLine("log: " + mensaje);
		Debug.log.Clear();
		string ahora = string.Join("\n", GUI.drawn.Select(d => "  " + d));
		if (ahora != dibujado) Console.WriteLine("gui:\n" + ahora);
		dibujado = ahora;
	}
}
