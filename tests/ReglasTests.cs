/*
 * Checks, in a loaded HabitacionCaravana level, the order in which an actor's task queue runs, how
 * Actionable classes clicks, and how a Sound fades in and out.
 */
using UnityEngine;
using Xunit;

public class ReglasTests : Juego
{
	[Fact]
	public void ActorQueue_FalseKeepsTheTaskAndTasksAddedByATaskRunNext()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		Actor rod = actor("Rod");
		List<string> orden = new List<string>();
		bool listo = false;
		rod.addToQueue(() => { orden.Add("a"); rod.addToQueue(() => { orden.Add("dentro"); return true; }); return true; });
		rod.addToQueue(() => { orden.Add("b"); return listo; });
		rod.addToQueue(() => { orden.Add("c"); return true; });
		// A task added by a running task runs next, ahead of b; b returns false, so it stays at
		// the head and runs again each frame, leaving b and c queued.
		frames(4);
		Assert.Equal(new[] { "a", "dentro", "b", "b" }, orden);
		Assert.Equal(2, rod.getQueue().length);
		listo = true;
		frames(3);
		Assert.Equal(new[] { "a", "dentro", "b", "b", "b", "c" }, orden);
		Assert.Equal(0, rod.totalTasks());
	}

	[Fact]
	public void Actionable_TwoQuickLeftClicksAreADoubleClickAndRightIsRight()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		Actionable quinque = (Actionable)objeto("oQuinque").GetComponent(typeof(Actionable));
		List<string> eventos = new List<string>();
		// Each lambda captures its own e, because a foreach variable is new on each pass.
		foreach (string e in new[] { "leftClick", "rightClick", "doubleClick" }) quinque.setFunction(e, i => eventos.Add(e));
		quinque.EventOnMouseOver();
		frames(3);
		quinque.EventOnMouseOver();
		quinque.EventOnMouseOver();
		frames(10);
		Input.buttonsDown.Add(1);
		quinque.EventOnMouseOver();
		Assert.Equal(new[] { "leftClick", "doubleClick", "leftClick", "rightClick" }, eventos);
	}

	[Fact]
	public void Sound_FadesInOverFadeInTimeAndEndsAfterFadingOut()
	{
		nivel("HabitacionCaravana", "inicioJuego");
		Sound rod = sonido("MusicRod2");
		rod.startFade = rod.endFade = true;
		rod.fadeInTime = rod.fadeOutTime = 1;
		rod.volume = 0.8f;
		AppObject.getGlobalScript().playMusic(rod);
		segundos(0.5f);
		// Halfway through the one-second fade-in toward 0.8, the volume must be about 0.4, within
		// the 0.35 to 0.45 range.
		Assert.InRange(fuente("MusicRod2").volume, 0.35f, 0.45f);
		segundos(0.6f);
		Assert.Equal(0.8f, fuente("MusicRod2").volume);
		rod.endSound();
		segundos(0.5f);
		Assert.InRange(fuente("MusicRod2").volume, 0.35f, 0.45f);
		Assert.True(fuente("MusicRod2").isPlaying);
		segundos(0.6f);
		// Once the one-second fade-out is over, the source must have stopped.
		Assert.False(fuente("MusicRod2").isPlaying);
	}
}
