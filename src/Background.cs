using UnityEngine;
using System;

[Serializable]
public class Background : MonoBehaviour
{
	public Color actorColor = Color.white;
	// El suelo por el que se camina, en coordenadas del mundo.
	public Rect suelo = new Rect(-512, -384, 1024, 250);
	// Escala de los actores al fondo del suelo; delante es 1.
	public float escalaFondo = 0.6f;

	public virtual bool isWalkable(int x, int y)
	{
		Vector3 punto = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
		return suelo.Contains(punto);
	}

	public virtual float getEscala(float y)
	{
		float fondo = Math.Clamp((y - suelo.y) / suelo.height, 0, 1);
		return 1 + (escalaFondo - 1) * fondo;
	}
}
