using System.Collections;
using System.Xml;
using System;

// Un nodo XML como tabla: las etiquetas hijas en listas bajo su nombre, los atributos bajo
// "@nombre" y el texto bajo "_text".
[Serializable]
public class XMLNode : Hashtable
{
	public XMLNode(XmlNode nodo)
	{
		string texto = string.Empty;
		foreach (XmlAttribute atributo in (IEnumerable)nodo.Attributes ?? new ArrayList()) this["@" + atributo.Name] = atributo.Value;
		foreach (XmlNode hijo in nodo.ChildNodes)
		{
			if (hijo is XmlText || hijo is XmlCDataSection) texto += hijo.Value;
			if (!(hijo is XmlElement)) continue;
			if (this[hijo.Name] == null) this[hijo.Name] = new ArrayList();
			((IList)this[hijo.Name]).Add(new XMLNode(hijo));
		}
		this["_text"] = texto.Trim();
	}
}
