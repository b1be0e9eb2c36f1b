/*
 * Wraps an AudioSource that loops its clip, with optional fades. volumeTween records a fade and
 * Update advances it each frame. endSound fades out if set and then hands the sound to
 * AppObject.soundEnded, whose destroySounds later disables it.
 */
using UnityEngine;
using System;

[Serializable]
public class Sound : MonoBehaviour
{
	public AudioClip clip;
	public float volume = 1;
	public bool startFade;
	public float fadeInTime;
	public bool endFade;
	public float fadeOutTime;

	private bool terminando;
	/// <summary>
	/// A duration of -1 means no fade is in progress.
	/// </summary>
	private float tweenDesde, tweenHasta, tweenInicio, tweenDuracion = -1;

	public virtual AudioSource getSound()
	{
		return (AudioSource)GetComponent(typeof(AudioSource));
	}

	public virtual void setClip(AudioClip nuevo)
	{
		clip = nuevo;
		getSound().clip = nuevo;
	}

	public virtual void play()
	{
		terminando = false;
		AudioSource fuente = getSound();
		fuente.enabled = true;
		fuente.loop = true;
		fuente.clip = clip;
		fuente.volume = volume;
		fuente.Play();
		if (startFade) volumeTween(0, volume);
	}

	// Sube en fadeInTime y baja en fadeOutTime.
	public virtual void volumeTween(float desde, float hasta)
	{
		tweenDesde = desde;
		tweenHasta = hasta;
		tweenInicio = Time.time;
		// Rising fades take fadeInTime and falling ones take fadeOutTime.
		tweenDuracion = hasta > desde ? fadeInTime : fadeOutTime;
		getSound().volume = desde;
	}

	public virtual void endSound()
	{
		terminando = true;
		if (endFade) volumeTween(getSound().volume, 0);
		else AppObject.soundEnded(this);
	}

	public virtual void Update()
	{
		if (tweenDuracion < 0) return;
		// A fade from 1 to 0 over 2 s is at t = 0.25 after 0.5 s, so the volume is 0.75. A zero
		// duration jumps straight to the end.
		float t = tweenDuracion > 0 ? Math.Min(1, (Time.time - tweenInicio) / tweenDuracion) : 1;
		getSound().volume = tweenDesde + (tweenHasta - tweenDesde) * t;
		if (t < 1) return;
		tweenDuracion = -1;
		// Only a sound being ended is reported, and only once its fade is complete.
		if (terminando) AppObject.soundEnded(this);
	}
}
