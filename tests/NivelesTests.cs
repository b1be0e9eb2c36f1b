/*
 * Plays the ExplanadaCaravana, ExplanadaHospital and HabitacionCaravana levels through the Juego
 * helpers and checks that each level's script sets up objects, sounds and dialogue from the flags
 * given to nivel. The named scripts, sent to the Fondo object through script, are run and their
 * effects are checked over later frames. Assertions look at active objects, screen positions,
 * audio clips and what the actors are saying. Since nivel only adds flags, clearing them is left
 * to nuevaPartida: H1 and R1 call it between loads, while C2 and R2 let the flags pile up.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class NivelesTests : Juego
{
	[Fact]
	public void C1_ExplanadaCaravanaSetsUpFromTheFlags()
	{
		// Bare names become true, while lastScene=HabitacionCaravana is split by nivel into the
		// flag lastScene with the string value HabitacionCaravana.
		nivel("ExplanadaCaravana", "DIA30", "oCristalCaravanaRoto", "asientoConductorMovido", "CIG14", "hogueraApagada", "mendigoTosiendo", "lastScene=HabitacionCaravana");
		Assert.Equal("Descalzo", anim("Heroe").hoja);
		Assert.Equal(true, AppObject.getVar("COG31"));
		Assert.False(activo("SalidaAVentanaCaravana"));
		Assert.True(activo("SalidaAVentanaCaravanaRota"));
		Assert.False(activo("oFuegoHoguera") || activo("oTapaSuelo") || activo("oTapaPuesta"));
		Assert.Equal("bucle", anim("oHumoHoguera").animacion);
		Assert.Equal("HogueraTapada", fuente("oBidonEncendido").clip.name);
		Assert.True(fuente("oBidonEncendido").isPlaying);
		// Only the screen x is compared, so the hero is checked to start level with the entrance
		// marker, whatever its height.
		Assert.Equal(enPantalla("entradaCaravana").x, enPantalla("Heroe").x);
		Assert.False(activo("oAsientoConductor") || activo("oPuertaAutomovil") || activo("oHoguera"));
		Assert.True(activo("oAsientoConductorMovido") && activo("oAscuas") && activo("oMunecoQuemado"));
		Assert.True(hasta(() => dice("Heroe") == "Por fin fuera de la caravana.", 1));
		Assert.Equal(GameStatus.CutScene, AppObject.gameStatus);
	}

	[Fact]
	public void C2_ExplanadaCaravanaMusicAndAmbientBeforeTheFlags()
	{
		nivel("ExplanadaCaravana");
		Assert.Equal("MusicNo", musica.getSound().clip.name);
		Assert.Equal("AmbientNo", ambiente.getSound().clip.name);
		// The volume is set on AmbientNo before ambientToPlay runs, and the next assertion expects
		// that volume to reach Ambient.
		sonido("AmbientNo").volume = 0.3f;
		script("ambientToPlay");
		Assert.Equal(0.3f, sonido("Ambient").volume);
		// The flags of this second load are added to those of the first, since nuevaPartida is not
		// called in between.
		nivel("ExplanadaCaravana", "CIG02", "PrimeraVezSalidaCaravana");
		Assert.Equal("Music", musica.getSound().clip.name);
		Assert.Equal("Ambient", ambiente.getSound().clip.name);
	}

	[Fact]
	public void C3_TheBeggarSaysALineCoughsAndSpitsAgainAndAgain()
	{
		nivel("ExplanadaCaravana", "mendigoTosiendo", "PrimeraVezSalidaCaravana");
		// Digs the action list out of the item's XML as xml["object"][0]["events"][0]["action"],
		// so that every line the beggar says can be matched against one of the actions' _text
		// values.
		IList acciones = (IList)((XMLNode)((IList)((XMLNode)((IList)new Item("04Explanada/aMendigoHumo").xml["object"])[0])["events"])[0])["action"];
		List<string> visto = new List<string>();
		// The loop runs 13 / Motor.frame times, which is 13 seconds of frames.
		for (int i = 0; i < 13 / Motor.frame; i++)
		{
			frames(1);
			// The beggar's task count must stay between 0 and 11 on every frame, so repeating the
			// routine does not pile up tasks.
			Assert.InRange(actor("Mendigo").totalTasks(), 0, 11);
			// Each frame is classed as say when the beggar is talking, otherwise as the name of
			// the clip he is playing, otherwise as null.
			string ahora = dice("Mendigo") != null ? "say" : fuente("Mendigo").isPlaying ? fuente("Mendigo").clip.name : null;
			if (ahora == "say") Assert.Contains(acciones.Cast<XMLNode>(), a => (string)a["_text"] == actor("Mendigo").texto);
			// Only changes are recorded, and nulls are skipped; for example, say, say, null,
			// FXCampo_tos2, FXCampo_tos2 gives say, FXCampo_tos2.
			if (ahora != null && (visto.Count == 0 || visto.Last() != ahora)) visto.Add(ahora);
		}
		// The second say after the spit sounds shows that the routine starts over.
		Assert.Equal(new[] { "say", "FXCampo_tos2", "FXCampo_escupitajo 1", "FXCampo_escupitajo 2", "say" }, visto.Take(5));
	}

	[Fact]
	public void C4_CorteStandsBesideTheHeroAndPlays()
	{
		nivel("ExplanadaCaravana", "PrimeraVezSalidaCaravana");
		script("corte");
		frames(1);
		Vector3 heroe = objeto("Heroe").transform.position;
		// Assert.Equal on this struct falls back to field-by-field equality, so cortePie must sit
		// exactly 30 right of and 37 above the hero, at z 0.
		Assert.Equal(new Vector3(heroe.x + 30, heroe.y + 37, 0), objeto("cortePie").transform.position);
		// The Animator records only the name of the last state played, which is what this check
		// reads.
		Assert.Equal("Corte", ((Animator)objeto("cortePie").GetComponent(typeof(Animator))).state);
	}

	[Fact]
	public void C5_EndDemoEndsMusicAndAmbient()
	{
		nivel("ExplanadaCaravana", "PrimeraVezSalidaCaravana");
		script("endDemo");
		frames(1);
		// One frame after endDemo, neither the music nor the ambient sound may still be playing.
		Assert.False(musica.getSound().isPlaying || ambiente.getSound().isPlaying);
	}

	[Fact]
	public void H1_ExplanadaHospitalSetsUpFromTheFlags()
	{
		nivel("ExplanadaHospital", "lastScene=AvenidaPrincipal", "hoyoExcavado", "parqueEntrado", "alcantarillaAbierta", "hospitalEntrado", "oClavosOxidadosCogido", "pecesEncontrados");
		// Arriving from AvenidaPrincipal, the hero must start level in x with its exit marker.
		Assert.Equal(enPantalla("salidaAvenidaPrincipal").x, enPantalla("Heroe").x);
		Assert.False(activo("oTierraHumeda") || activo("oTablonManuscrito") || activo("oCentroMedico") || activo("oClavosOxidados"));
		Assert.True(activo("oHoyo") && activo("SalidaACloacas") && activo("oHospital") && activo("oPecesPodridos"));
		// The opened manhole cover must stand exactly where the alcantarillaAbierta marker is.
		Assert.Equal(objeto("alcantarillaAbierta").transform.position, objeto("oBocaAlcantarilla").transform.position);
		// Clears the first setup's flags, so hoyoExcavado and the others do not still hold for the
		// second load.
		nuevaPartida();
		nivel("ExplanadaHospital", "lastScene=Garden", "pecesEncontrados", "oLataPecesPodridosCogido", "oTablonManuscritoCogido");
		Assert.Equal(enPantalla("salidaParque").x, enPantalla("Heroe").x);
		Assert.False(activo("oHoyo") || activo("SalidaACloacas") || activo("oHospital") || activo("oPecesPodridos") || activo("oTablonManuscrito"));
		Assert.True(activo("oTierraHumeda") && activo("oCentroMedico") && activo("oClavosOxidados"));
	}

	[Fact]
	public void R1_HabitacionCaravanaSetsUpANewGameOrNot()
	{
		nivel("HabitacionCaravana", "lastScene=ExplanadaCaravana", "PrimeraVezSalidaCaravana", "salienteEncontrado", "mendigoEnfadado");
		Assert.Equal("Descalzo", anim("Heroe").hoja);
		Assert.Equal(0f, luz);
		// The lamp's scale is compared field by field, so it must be exactly 730 by 300.
		Assert.Equal(new Vector3(730, 300, 0), objeto("oQuinque").transform.localScale);
		Assert.Equal("take", item("oQuinque").mouse);
		Assert.True(activo("blackLayer") && activo("oGuardarropa") && activo("oSaliente") && activo("SalidaAHabitacion"));
		Assert.False(activo("oGuardarropaAbierto") || activo("oBotellaAlcohol") || activo("oCuaderno") || activo("capaPuerta"));
		Assert.Equal("0", anim("oSabanaArrugada").animacion);
		Assert.Equal("1", anim("oPuertaCerrada").animacion);
		Assert.Equal(enPantalla("entradaExplanada").x, enPantalla("Heroe").x);
		Assert.True(hasta(() => dice("Heroe") == "Qué oscuro está esto...", 1));
		nuevaPartida();
		nivel("HabitacionCaravana", "inicioJuego", "animacionHabitacionColin", "oInformeVacunaCogido", "quinqueEncendido", "botasPuestas", "guardarropaAbierto");
		Assert.Equal("Default", anim("Heroe").hoja);
		Assert.Equal(0.5f, luz);
		Assert.Equal(enPantalla("irRodInicio").x, enPantalla("Rod").x);
		Assert.True(activo("oPuertaCerrada") && activo("oGuardarropaAbierto") && activo("oCuaderno"));
		Assert.False(activo("SalidaAHabitacion") || activo("oGuardarropa") || activo("oZapatosAnfitrion"));
		Assert.Equal(8, objeto("blackLayer").layer);
		Assert.True(hasta(() => dice("Rod") == "Ya estás despierto.", 1));
		// The dark layer must start to show within 10 seconds, its alpha rising above 0.
		Assert.True(hasta(() => objeto("blackLayer").renderer.material.color.a > 0, 10));
	}

	[Fact]
	public void R2_HabitacionCaravanaMusicAndAmbientByTheFlags()
	{
		nivel("HabitacionCaravana");
		// With no flags set, the room must choose MusicStart and Ambient.
		Assert.Equal(new[] { "MusicStart", "Ambient" }, new[] { musica.getSound().clip.name, ambiente.getSound().clip.name });
		nivel("HabitacionCaravana", "inicioJuego");
		Assert.Equal(new[] { "MusicNo", "AmbientNoise" }, new[] { musica.getSound().clip.name, ambiente.getSound().clip.name });
		// inicioJuego is still set from the previous load, so this load runs with all three flags.
		nivel("HabitacionCaravana", "caravanaMision", "botasPuestas");
		Assert.Equal(new[] { "Music", "Ambient" }, new[] { musica.getSound().clip.name, ambiente.getSound().clip.name });
		nivel("HabitacionCaravana", "animacionHabitacionColin");
		Assert.Equal("MusicRod2", musica.getSound().clip.name);
	}

	[Fact]
	public void R3_EncenderLuzFadesTheDarkThenTheRoomFlickers()
	{
		nivel("HabitacionCaravana");
		script("encenderLuz");
		Assert.Equal("takelook", item("oQuinque").mouse);
		frames(50);
		// Fifty frames into the fade, the dark layer's alpha must be between 0.4 and 0.6.
		Assert.InRange(objeto("blackLayer").renderer.material.color.a, 0.4f, 0.6f);
		// Within 3 seconds the layer must move to 8 with its alpha near 0, after which the flicker
		// must raise it above 0.05 within 10 seconds.
		Assert.True(hasta(() => objeto("blackLayer").layer == 8, 3));
		Assert.InRange(objeto("blackLayer").renderer.material.color.a, 0f, 0.01f);
		Assert.True(hasta(() => objeto("blackLayer").renderer.material.color.a > 0.05f, 10));
	}

	[Fact]
	public void R4_CambiarMusicaGoesOnInTheLoop17SecondsEarlier()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		segundos(30);
		script("cambiarMusica");
		Assert.Equal("MusicRod2loop", musica.getSound().clip.name);
		// The window is 50 samples either side of 17.454 seconds behind Time.time at 44100 per
		// second; at Time.time 30 that centres on about 553279.
		Assert.InRange(musica.getSound().timeSamples, (Time.time - 17.454f) * 44100 - 50, (Time.time - 17.454f) * 44100 + 50);
		Assert.True(musica.getSound().isPlaying);
	}

	[Fact]
	public void R5_QuitarLoopAndFinPrimeraConversacion()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		script("quitarLoop");
		Assert.False(musica.getSound().loop);
		script("finPrimeraConversacion");
		frames(1);
		// Assert.Same requires the ambient to be the AmbientNoise Sound instance itself, not an
		// equal one.
		Assert.Same(sonido("AmbientNoise"), ambiente);
		Assert.True(fuente("AmbientNoise").isPlaying);
		Assert.False(fuente("Ambient").isPlaying || fuente("Music").isPlaying);
	}

	[Fact]
	public void R6_PonerZapatosAndAgitarCaravana()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		script("ponerZapatos");
		script("agitarCaravana");
		frames(2);
		// The precision of 3 rounds both values to three decimal places before comparing them.
		Assert.Equal(80 * 0.9f * fondo.getEscala(objeto("Heroe").transform.position.y), objeto("Heroe").transform.localScale.x, 3);
		// Two frames into the shake, the camera must be between 6 and 8 in x; 1.1 seconds later it
		// must be back at (0, 0, -10).
		Assert.InRange(objeto("Camera").transform.position.x, 6, 8);
		segundos(1.1f);
		Assert.Equal(new Vector3(0, 0, -10), objeto("Camera").transform.position);
	}

	[Fact]
	public void R7_ScriptsOfTheRoom()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		script("ruidoMendigo");
		Assert.True(hasta(() => fuente("Heroe").isPlaying && fuente("Heroe").clip.name == "FXCampo_tos1", 1));
		Assert.True(hasta(() => dice("Heroe") == "¿Quién tose ahí fuera?", 2));
		script("caidaAutopistas");
		Assert.Equal(0f, luz);
		Assert.True(hasta(() => dice("Heroe") == "¿Qué ha sido eso? Se ha ido la luz.", 5));
		script("armarioRod");
		Assert.Equal(true, AppObject.getVar("MonologoQuinque"));
		Assert.True(hasta(() => dice("Rod") == "No toques mi armario.", 10));
		// Resetting the flag here shows that salidaRod sets it again on its own.
		AppObject.setVar("MonologoQuinque", null);
		script("salidaRod");
		Assert.Equal(true, AppObject.getVar("MonologoQuinque"));
		Assert.True(hasta(() => dice("Rod") == "Me voy a dar una vuelta.", 10));
		// The exact screen x match means Rod must reach the outCamera marker itself within 10
		// seconds.
		Assert.True(hasta(() => enPantalla("Rod").x == enPantalla("outCamera").x, 10));
	}
}
