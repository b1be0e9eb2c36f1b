using UnityEngine;
using System;

// Los vídeos se ven en la pantalla del motor; aquí se sabe cuál suena y cuánto dura.
[Serializable]
public class Video : MonoBehaviour
{
	// Segundos de cada vídeo, por su número.
	public float[] duraciones = new float[0];
	private float fin;

	public virtual void play(int video)
	{
		fin = Time.time + duraciones[video];
	}

	public virtual bool isPlaying()
	{
		return Time.time < fin;
	}
}
