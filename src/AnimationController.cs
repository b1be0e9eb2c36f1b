using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class AnimationController : MonoBehaviour
{
	// Hoja de animaciones en uso (descalzo, con zapatos...).
	public string hoja = "Default";
	public string animacion;
	// Segundos que dura cada animación de la hoja; una que no tiene arte dura 0.
	public Hashtable duraciones = new Hashtable();
	private float fin;

	public virtual void playAnimation(string nombre)
	{
		animacion = nombre;
		fin = Time.time + Convert.ToSingle(duraciones[nombre] ?? 0f);
	}

	public virtual bool isAnimationComplete()
	{
		return Time.time >= fin;
	}
}
