/*
 * Drives the scene controller end to end through helpers inherited from Juego. Each test loads a
 * level with nivel, then feeds it input: actor commands queued with cola, pointer moves and clicks
 * through raton, or keys through tecla. It then advances time with frames, segundos or hasta,
 * which the assertions use as a wait-until check with an optional limit. Results are read from the
 * shared AppObject state, the Debug.log and GUI.drawn records, and the actors' speech, animation,
 * audio and screen position. Later steps in a test depend on the state earlier steps left, so
 * their order matters.
 */
using UnityEngine;
using Xunit;

public class SceneControllerTests : Juego
{
	[Fact]
	public void S1_StartRegistersHotspotsPlaysMusicAndTintsTheHero()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		Assert.Equal(GameStatus.Playing, AppObject.gameStatus);
		Assert.Equal("standard", AppObject.selectedCursor);
		// The missing-object message is expected for oTapaOlla but not for oQuinque, so starting
		// this level without guardarropaAbierto leaves only the lid unresolved.
		Assert.Contains("Objecto no encontrado oTapaOlla", Debug.log);
		Assert.DoesNotContain("Objecto no encontrado oQuinque", Debug.log);
		((Actionable)objeto("oQuinque").GetComponent(typeof(Actionable))).EventOnMouseOver();
		// Hovering a hotspot alone is enough to make the system report busy.
		Assert.False(escena.isSistemIdle());
		Assert.Equal("MusicNo", musica.getSound().clip.name);
		Assert.True(musica.getSound().isPlaying && ambiente.getSound().isPlaying);
		Assert.Equal(new Color(0.9f, 0.85f, 0.8f), objeto("Heroe").renderer.material.color);
		actor("Heroe").addItem("oCuaderno");
		Assert.Contains("oCuaderno", ((Inventory)AppObject.getVar("HeroeInv")).getItems().Cast<string>());
	}

	[Fact]
	public void S2a_SpeechBlocksTheNextEntryWhichWaitsOnThePreviousActor()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		// The Heroe line blocks, so the non-blocking Rod entry behind it must not start until the
		// line ends. That is why Rod is still silent two frames in.
		cola("Heroe", "say", "Hola", 1, "Default", true, 0);
		cola("Rod", "sayOff", "Fuera", 2, "Default", false);
		cola("Heroe", "say", "Otra", 3, "Default", true, 5);
		cola("Heroe", "wait", 1);
		frames(2);
		Assert.Equal("Hola", dice("Heroe"));
		Assert.Equal("TalkDefault", anim("Heroe").animacion);
		Assert.Null(dice("Rod"));
		Assert.True(hasta(() => dice("Rod") == "Fuera", 3));
		Assert.NotEqual("TalkDefault", anim("Rod").animacion);
		// Once Rod speaks, the Heroe's first line is already gone; the third entry then waits on
		// Rod before its own line appears.
		Assert.Null(dice("Heroe"));
		Assert.True(hasta(() => dice("Heroe") == "Otra", 3));
		segundos(4.9f);
		Assert.Equal("Otra", dice("Heroe"));
		// The last line is expected to last about five seconds: it is still shown at 4.9 s and
		// gone within another 0.2 s.
		Assert.True(hasta(() => dice("Heroe") == null, 0.2f));
		// The queued one-second wait keeps the system busy after the speech ends, so idle is only
		// reached after a further 1.1 s.
		Assert.False(escena.isSistemIdle());
		segundos(1.1f);
		Assert.True(escena.isSistemIdle());
	}

	[Fact]
	public void S2b_MovesAndPoses()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		anim("Rod").duraciones["Tose"] = 1f;
		actor("Rod").ignoreResize = true;
		cola("Rod", "setIn", "irRodInicio");
		cola("Rod", "goto", "entradaExplanada");
		cola("Heroe", "setDirection", "Left", true);
		cola("Heroe", "look", "Up", false);
		cola("Heroe", "changeSheet", "Zapatos", false);
		cola("Rod", "setState", "Sentado", true);
		cola("Heroe", "animation", "Rod", "Tose", true, true);
		cola("Heroe", "activeResize", "Rod");
		cola("Heroe", "redim", "Rod", 50);
		cola("Heroe", "ignoreResize", "Heroe");
		cola("Heroe", "enableWaypoints", "blackLayer");
		cola("Heroe", "disableWaypoints", "outCamera");
		frames(1);
		// After one frame, setIn has placed Rod at x 550; the goto then carries him to x 100 by
		// the time the cough animation starts.
		Assert.Equal(550f, enPantalla("Rod").x);
		Assert.True(hasta(() => anim("Rod").animacion == "Tose", 3));
		Assert.Equal(100f, enPantalla("Rod").x);
		Assert.Equal("LookUp", anim("Heroe").animacion);
		Assert.Equal("Zapatos", anim("Heroe").hoja);
		Assert.Equal("Sentado", anim("Rod").hoja);
		segundos(0.5f);
		Assert.True(actor("Rod").ignoreResize);
		// A redim value of 50 is expected to show up as a scale of 0.5 within a second, even
		// though ignoreResize was set true earlier.
		Assert.True(hasta(() => actor("Rod").escala == 0.5f, 1));
		Assert.Equal("IdleLeft", anim("Rod").animacion);
		Assert.True(hasta(escena.isSistemIdle, 1));
		// The Heroe's z of -200 is checked only after the queue has drained.
		Assert.Equal(-200f, objeto("Heroe").transform.position.z);
		Assert.True(actor("Heroe").ignoreResize);
		Assert.True(activo("blackLayer"));
		Assert.False(activo("outCamera"));
	}

	[Fact]
	public void S2c_Items()
	{
		nivel("HabitacionCaravana", "inicioJuego", "guardarropaAbierto");
		cola("Heroe", "take", objeto("oTapaOlla").GetComponent(typeof(ItemInterface)), "Coger", "oTapaOlla");
		cola("Heroe", "addItem", "oCuaderno");
		cola("Heroe", "drop", "oCuaderno");
		cola("Heroe", "doEvent", "rightClick", item("oQuinque"));
		cola("Heroe", "setIcon", "oQuinque", "hand");
		cola("Heroe", "changeImage", objeto("oPuertaCerrada"), "abierta");
		cola("Heroe", "disable", "oQuinque");
		cola("Heroe", "show", "oSaliente");
		cola("Heroe", "hide", "oCuaderno");
		Assert.True(hasta(() => dice("Heroe") == "Un quinqué viejo.", 5));
		Assert.True(hasta(escena.isSistemIdle, 5));
		Assert.False(activo("oTapaOlla"));
		// Taking the lid records oTapaOllaCogido as true and hides the object.
		Assert.Equal(true, AppObject.getVar("oTapaOllaCogido"));
		// oCuaderno was added and then dropped, so only the lid is left in the inventory.
		Assert.Equal(new[] { "oTapaOlla" }, ((Inventory)AppObject.getVar("HeroeInv")).getItems().Cast<string>());
		Assert.Equal("hand", item("oQuinque").mouse);
		Assert.Equal("abierta", anim("oPuertaCerrada").animacion);
		Assert.True(activo("oSaliente"));
		Assert.False(activo("oCuaderno"));
		item("oQuinque").click("leftClick");
		// A left click on the disabled oQuinque must leave the system idle, meaning it queues
		// nothing.
		Assert.True(escena.isSistemIdle());
	}

	[Fact]
	public void S2d_Sound()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "sound", "Heroe", "Varios/Campo/FXCampo_tos1", true);
		cola("Heroe", "changeMusic", "MusicRod2");
		cola("Heroe", "changeAmbient", "AmbientNoise");
		cola("Heroe", "tweenSound", "AmbientNoise", "1", "0.25");
		frames(2);
		Assert.Equal("FXCampo_tos1", fuente("Heroe").clip.name);
		Assert.True(fuente("Heroe").isPlaying);
		segundos(0.3f);
		// At 0.3 s the old music track is still the current one; the switch to MusicRod2 is only
		// required within the following second.
		Assert.Same(sonido("Music"), musica);
		Assert.True(hasta(() => musica == sonido("MusicRod2"), 1));
		Assert.False(fuente("Heroe").isPlaying);
		Assert.True(hasta(escena.isSistemIdle, 1));
		frames(1);
		Assert.False(fuente("Music").isPlaying);
		Assert.True(fuente("MusicRod2").isPlaying);
		Assert.Same(sonido("AmbientNoise"), ambiente);
		// The tween to "0.25" must leave the ambient source at exactly that volume once the queue
		// is idle.
		Assert.Equal(0.25f, fuente("AmbientNoise").volume);
	}

	[Fact]
	public void S2e_Flow()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "startCutscene");
		cola("Heroe", "setVar", "", "visto", true);
		cola("Heroe", "setVar", "", "inicioJuego", "unset");
		cola("Heroe", "cursor", "look");
		cola("Heroe", "hideMouse");
		cola("Heroe", "playVideo", 0);
		cola("Heroe", "doZoom", "2", false);
		cola("Heroe", "executeScript", "Fondo", "cHabitacionCaravana", "ponerZapatos");
		cola("Heroe", "callScript", "Fondo", "cHabitacionCaravana", "quitarLoop");
		cola("Heroe", "showMouse");
		cola("Heroe", "fadeOut");
		cola("Heroe", "endCutscene");
		cola("Heroe", "startConversation", 1, 0);
		frames(2);
		Assert.Equal(GameStatus.CutScene, AppObject.gameStatus);
		Assert.True(hasta(() => !AppObject.cursorVisible, 1));
		Assert.Equal(true, AppObject.getVar("visto"));
		Assert.Null(AppObject.getVar("inicioJuego"));
		Assert.Equal("look", AppObject.selectedCursor);
		segundos(4.5f);
		// 384 is twice the final 192, so the camera is caught mid-zoom before settling at half the
		// orthographic size.
		Assert.Equal(384f, Camera.main.orthographicSize);
		Assert.True(hasta(() => Camera.main.orthographicSize == 192f, 2));
		Assert.True(hasta(() => AppObject.gameStatus == GameStatus.Conversation, 5));
		// The 0.9 scale and the loop flag being off are both left by the two cHabitacionCaravana
		// script calls queued earlier.
		Assert.Equal(0.9f, actor("Heroe").escala);
		Assert.False(musica.getSound().loop);
		Assert.True(AppObject.cursorVisible);
		Assert.True(activo("BackgroundFade"));
		// The fade layer must be active and fully opaque once the conversation starts.
		Assert.True(objeto("BackgroundFade").renderer.material.color.a >= 1);
	}

	[Fact]
	public void S2e_ChangeSceneFadesTheLightSavesAndLoadsTheLevel()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "changeScene", "ExplanadaCaravana", true);
		frames(4);
		// Four frames into the change, the light is expected to sit partway through its fade,
		// between 0.2 and 0.45.
		Assert.InRange(luz, 0.2f, 0.45f);
		Assert.True(hasta(() => Application.loadedLevelName == "ExplanadaCaravana", 1));
		// Both the saved level and lastScene hold the scene being left, not the one loaded.
		Assert.Equal("HabitacionCaravana", AppObject.getSaveVars()["level"]);
		Assert.Equal("HabitacionCaravana", AppObject.getVar("lastScene"));
		frames(1);
		// On arrival the Heroe stands at the same x as entradaCaravana.
		Assert.Equal(enPantalla("entradaCaravana").x, enPantalla("Heroe").x);
	}

	[Fact]
	public void S3_PointerOverAHotspotAndClicksOnIt()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		raton(60, 620);
		// Hovering over (60, 620) switches the shown cursor to look but leaves the selected cursor
		// unchanged.
		Assert.True(AppObject.hoverHotspot);
		Assert.Equal("look", AppObject.cursor);
		Assert.Equal("standard", AppObject.selectedCursor);
		raton(600, 400);
		Assert.False(AppObject.hoverHotspot);
		Assert.Equal("standard", AppObject.cursor);
		// The third argument picks the action: 1 produces the lamp description, and 0 produces the
		// line about lighting it.
		raton(60, 620, 1);
		Assert.True(hasta(() => dice("Heroe") == "Un quinqué viejo.", 1));
		Assert.True(hasta(() => escena.isSistemIdle() && dice("Heroe") == null, 5));
		raton(60, 620, 0);
		Assert.True(hasta(() => dice("Heroe") == "Voy a encenderlo.", 1));
	}

	[Fact]
	public void S3_AClickWhileAScriptIsPendingIsIgnored()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "wait", 1);
		cola("Heroe", "say", "Espera", 1, "Default", true, 0);
		frames(1);
		// The click lands while the wait and say entries are still pending, so it must leave no
		// trace. quinqueEncendido stays unset even after the system goes idle.
		raton(60, 620, 0);
		Assert.True(hasta(() => dice("Heroe") == "Espera", 2));
		Assert.True(hasta(() => escena.isSistemIdle() && dice("Heroe") == null, 5));
		Assert.Null(AppObject.getVar("quinqueEncendido"));
	}

	[Fact]
	public void S4_AClickOnTheFloorWalksOnlyWhilePlaying()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "startCutscene");
		cola("Heroe", "wait", 1);
		cola("Heroe", "say", "Hola", 1, "Default", true, 0);
		frames(3);
		raton(300, 100, 0);
		frames(5);
		// During the cutscene the floor click is ignored, and the Heroe stays at x 512.
		Assert.Equal(512f, enPantalla("Heroe").x);
		Assert.True(hasta(() => AppObject.gameStatus == GameStatus.Playing && escena.isSistemIdle() && dice("Heroe") == null));
		cola("Heroe", "wait", 3);
		cola("Heroe", "say", "Nunca", 1, "Default", true, 0);
		frames(2);
		raton(300, 100, 0);
		// While playing, the same click walks the Heroe to exactly (300, 100), even though a wait
		// and a line are still queued.
		Assert.True(hasta(() => enPantalla("Heroe").x == 300f && enPantalla("Heroe").y == 100f, 2));
		Assert.True(escena.isSistemIdle());
		raton(300, 400, 0);
		frames(5);
		// A click at y 400 leaves the Heroe's y at 100.
		Assert.Equal(100f, enPantalla("Heroe").y);
	}

	[Fact]
	public void S5_AClickEndsTheLineButNotTheBeggarsCoughing()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "say", "Una frase larga", 1, "Default", true, 10);
		frames(2);
		raton(700, 300, 0);
		// The line was queued with a duration of 10, yet a click ends it at once.
		Assert.Null(dice("Heroe"));
		nivel("ExplanadaCaravana", "mendigoTosiendo", "PrimeraVezSalidaCaravana");
		Assert.True(hasta(() => dice("Mendigo") != null, 2));
		raton(700, 300, 0);
		// The Mendigo's coughing line survives the same click.
		Assert.NotNull(dice("Mendigo"));
	}

	[Fact]
	public void S6_InventoryOpensAndAnItemIsSelectedAndDropped()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		actor("Heroe").addItem("oCuaderno");
		tecla("space");
		Assert.True(AppObject.gui.isInventoryOpen());
		// The inventory button occupies x 10..74. Pointer x 42 falls inside it, and on a 768-high
		// screen pointer y 726 flips to GUI y 42, also inside it.
		Assert.Contains("Button (10, 10, 64, 64) oCuaderno", GUI.drawn);
		raton(42, 726, 0);
		Assert.Equal("oCuaderno", AppObject.itemSelected);
		Assert.Equal("oCuaderno", AppObject.cursor);
		Assert.False(AppObject.gui.isInventoryOpen());
		// Button 1 over empty space drops the selected item and restores the standard cursor.
		// Button 2 then opens the inventory.
		raton(42, 300, 1);
		Assert.Null(AppObject.itemSelected);
		Assert.Equal("standard", AppObject.cursor);
		raton(42, 300, 2);
		Assert.True(AppObject.gui.isInventoryOpen());
	}

	[Fact]
	public void S7_EscapeDropsTheItemOrTogglesTheMenu()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		tecla("escape");
		Assert.Equal(GameStatus.Menu, AppObject.gameStatus);
		Assert.Contains(GUI.drawn, d => d.EndsWith("Menu"));
		tecla("escape");
		Assert.Equal(GameStatus.Playing, AppObject.gameStatus);
		AppObject.itemSelected = "oCuaderno";
		AppObject.setCursor("oCuaderno");
		// With an item selected, escape only drops it and does not open the menu.
		tecla("escape");
		Assert.Null(AppObject.itemSelected);
		Assert.Equal(GameStatus.Playing, AppObject.gameStatus);
		// In EscenaDemo neither escape nor space has any effect: the status stays Playing and the
		// inventory stays closed.
		Application.loadedLevelName = "EscenaDemo";
		tecla("escape");
		tecla("space");
		Assert.Equal(GameStatus.Playing, AppObject.gameStatus);
		Assert.False(AppObject.gui.isInventoryOpen());
	}

	[Fact]
	public void S8_LoadingPutsTheHeroAtTheSavedPosition()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		objeto("Heroe").transform.position = new Vector3(-200, -300, -1);
		AppObject.saveGame("auto");
		nivel("HabitacionCaravana", "loading");
		Assert.Equal(new Vector3(-200, -300, -1), objeto("Heroe").transform.position);
		// Loading must also reapply the depth scale: the x scale is 80 times the background's
		// getEscala at the saved y of -300, compared to three decimals.
		Assert.Equal(80 * fondo.getEscala(-300), objeto("Heroe").transform.localScale.x, 3);
		Assert.Null(AppObject.getVar("loading"));
	}

	[Fact]
	public void S9_ConversationRunsOptionsUntilTheLast()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		raton(enPantalla("Rod").x, enPantalla("Rod").y, 0);
		Assert.True(hasta(() => AppObject.gameStatus == GameStatus.Conversation, 1));
		// The 984-wide label with a 20 margin on each side spans 1024 pixels.
		Assert.Contains("Label (20, 698, 984, 25) ¿Quién eres?", GUI.drawn);
		raton(100, 58, 0);
		Assert.True(hasta(() => dice("Rod") == "Soy Rod. Esta es mi caravana.", 5));
		Assert.True(hasta(() => escena.isSistemIdle() && dice("Rod") == null, 5));
		Assert.Equal(GameStatus.Conversation, AppObject.gameStatus);
		raton(100, 28, 0);
		// Choosing the option at y 28 ends the conversation, and the ambient track is AmbientNoise
		// afterwards.
		Assert.True(hasta(() => AppObject.gameStatus == GameStatus.Playing, 5));
		Assert.Same(sonido("AmbientNoise"), ambiente);
	}

	[Fact]
	public void S10_OnGUIDrawsLinesAndTheCursor()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		cola("Heroe", "say", "Hola", 1, "Default", true, 0);
		frames(2);
		Assert.Contains(GUI.drawn, d => d.EndsWith("Heroe: Hola"));
		Assert.Contains(GUI.drawn, d => d.EndsWith("cursor standard"));
		cola("Heroe", "hideMouse");
		// Hiding the mouse removes every cursor entry from the draw log.
		Assert.True(hasta(() => !GUI.drawn.Any(d => d.Contains("cursor")), 3));
	}

	[Fact]
	public void S11_AnalyzeSoundMeasuresTheOutput()
	{
		nivel("ExplanadaHospital");
		// The input is 4096 samples of a 1000 Hz sine with amplitude 0.1 at 48000 samples per
		// second. That covers about 85 ms, roughly 85 periods of the tone.
		AudioListener.output = Enumerable.Range(0, 4096).Select(i => 0.1f * (float)Math.Sin(2 * Math.PI * 1000 * i / 48000)).ToArray();
		escena.AnalyzeSound();
		// The RMS of a sine is its amplitude over √2, so 0.1/√2 ≈ 0.0707. Also,
		// 20·log10(0.0707/0.1) ≈ -3.01, which rounds to the expected -3.
		Assert.Equal(0.0707, escena.rmsValue, 3);
		Assert.Equal(-3.0, escena.dbValue, 0);
		Assert.InRange(escena.pitchValue, 985, 1015);
		// Silence must give the -160 dB floor and a pitch of 0 rather than an error.
		AudioListener.output = new float[4096];
		escena.AnalyzeSound();
		Assert.Equal(-160f, escena.dbValue);
		Assert.Equal(0f, escena.pitchValue);
	}
}
