/*
 * Holds the current music and background Sound; each play call replaces the stored one and starts
 * it.
 */
using UnityEngine;
using System;

[Serializable]
public class GlobalObject : MonoBehaviour
{
	private Sound music;
	private Sound background;

	public virtual void playMusic(Sound sonido)
	{
		music = sonido;
		music.play();
	}

	public virtual void playBackground(Sound sonido)
	{
		background = sonido;
		background.play();
	}

	public virtual Sound getMusic()
	{
		return music;
	}

	public virtual Sound getBackground()
	{
		return background;
	}
}
