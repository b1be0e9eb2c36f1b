/*
 * Zooms an orthographic camera. putZoom sets a target view size, and Update moves orthographicSize
 * towards it at `velocidad` per second. isZooming stays true until the target is reached.
 */
using UnityEngine;
using System.Globalization;
using System;

[Serializable]
public class OwnCamera : MonoBehaviour
{
	// Cuánto cambia el tamaño de la vista por segundo al hacer zoom.
	public float velocidad = 200;
	private float objetivo = Screen.height / 2f;

	public virtual void putZoom(object zoom, bool inmediato)
	{
		// On a 768 px high screen, a zoom of 2 gives a target of 192.
		objetivo = Screen.height / 2f / Convert.ToSingle(zoom, CultureInfo.InvariantCulture);
		if (inmediato) camera.orthographicSize = objetivo;
	}

	public virtual bool isZooming()
	{
		return camera.orthographicSize != objetivo;
	}

	public virtual void Update()
	{
		float paso = velocidad * Time.deltaTime;
		float resto = objetivo - camera.orthographicSize;
		// Within one step of the target, the size lands on it exactly.
		camera.orthographicSize = Math.Abs(resto) <= paso ? objetivo : camera.orthographicSize + Math.Sign(resto) * paso;
	}
}
