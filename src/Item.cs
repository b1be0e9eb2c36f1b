using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using Array = UnityScript.Lang.Array;

// Un objeto del juego y sus guiones, leídos de un XML de Resources.
[Serializable]
public class Item
{
	public XMLNode xml;
	// El hotspot del objeto, si lo tiene.
	public ItemInterface interfaz;
	// El cursor que se ve sobre él.
	public string mouse;
	private bool deshabilitado;

	public Item(string ruta)
	{
		TextAsset texto = Resources.Load(ruta) as TextAsset;
		if (texto == null) return;
		XmlDocument documento = new XmlDocument();
		documento.LoadXml(texto.text);
		xml = new XMLNode(documento);
		mouse = (string)((XMLNode)((IList)xml["object"])[0])["@mouse"];
	}

	// Pone en la cola de la escena cada acción de los eventos.
	public virtual void executeScript(XMLNode events)
	{
		SceneController escena = (SceneController)UnityEngine.Object.FindObjectOfType(typeof(SceneController));
		foreach (XMLNode accion in (IList)events["action"] ?? new ArrayList())
		{
			string tipo = (string)accion["@type"];
			ArrayList parametros = new ArrayList();
			if (accion["@textID"] != null) parametros.AddRange(new object[] { AppObject.getString((string)accion["@textID"], (string)accion["_text"]), accion["@textID"] });
			foreach (XMLNode p in (IList)accion["p"] ?? new ArrayList())
			{
				string valor = (string)p["_text"];
				parametros.Add(valor == "true" || valor == "false" ? bool.Parse(valor) : valor);
			}
			if (tipo == "take") parametros.Insert(0, interfaz);
			if (tipo == "changeImage") parametros.Insert(0, interfaz.gameObject);
			if (tipo == "doEvent") parametros.Add(this);
			escena.addToQueue((string)accion["@actor"] ?? "Heroe", tipo, new Array(parametros.ToArray()));
		}
	}

	public virtual void click(string evento)
	{
		if (deshabilitado) return;
		foreach (XMLNode events in (IList)((XMLNode)((IList)xml["object"])[0])["events"] ?? new ArrayList())
		{
			if ((string)events["@name"] == evento) executeScript(events);
		}
	}

	public virtual void setMouse(string cursor)
	{
		mouse = cursor;
	}

	// Cada imagen es un fotograma de las animaciones del objeto.
	public virtual void changeImage(int imagen)
	{
		changeImage(imagen.ToString());
	}

	public virtual void changeImage(string imagen)
	{
		getAnimationController().playAnimation(imagen);
	}

	public virtual void disable()
	{
		deshabilitado = true;
	}

	public virtual AnimationController getAnimationController()
	{
		return (AnimationController)interfaz.GetComponent(typeof(AnimationController));
	}
}
