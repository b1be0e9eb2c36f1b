/*
 * Arranges the hospital-side square once, on the first Update, from variables read through
 * AppObject.getVar. It places the Heroe by lastScene and activates or hides scene objects to match
 * those flags. It then sets start, so later frames do nothing.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class cExplanadaHospital : MonoBehaviour{
/// <summary>
/// Set after the first Update pass so the setup runs only once.
/// </summary>
public bool start;

public virtual   void Start() {
}

public virtual   void Update() {
    if (!start) {
    var personaje  = RuntimeServices.Coerce(UnityEngine.GameObject.Find("Heroe").GetComponent(typeof(Actor)) , typeof(Actor)) as Actor;
    // Only AvenidaPrincipal and Garden move the hero; other lastScene values leave its position
    // unchanged.
    if (RuntimeServices.EqualityOperator(AppObject.getVar("lastScene"), "AvenidaPrincipal")) {
    personaje.setIn(UnityEngine.GameObject.Find("salidaAvenidaPrincipal"));
    }
    if (RuntimeServices.EqualityOperator(AppObject.getVar("lastScene"), "Garden")) {
    personaje.setIn(UnityEngine.GameObject.Find("salidaParque"));
    }
    // hoyoExcavado keeps exactly one of oTierraHumeda and oHoyo active. oTablonManuscrito can be
    // hidden here through parqueEntrado, or below through oTablonManuscritoCogido.
    if (RuntimeServices.ToBool(AppObject.getVar("hoyoExcavado"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTierraHumeda"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    if (RuntimeServices.ToBool(AppObject.getVar("parqueEntrado"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTablonManuscrito"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oHoyo"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    if (RuntimeServices.ToBool(AppObject.getVar("alcantarillaAbierta"))) {
    // With alcantarillaAbierta, oBocaAlcantarilla is moved to the position of the
    // alcantarillaAbierta object; otherwise the SalidaACloacas exit is disabled.
    var     position = UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(AppObject.getGameObject("alcantarillaAbierta"), "transform"), "position");
    var     boca = AppObject.getGameObject("oBocaAlcantarilla");
    var     bocaTransform = UnityRuntimeServices.GetProperty(boca, "transform");
    RuntimeServices.SetProperty(bocaTransform, "position", position);
    // Position is set through runtime property access on a Vector3, and this call writes the
    // changed transform back to boca.
    UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] {new UnityRuntimeServices.MemberValueTypeChange(boca, "transform", bocaTransform)});
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("SalidaACloacas"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // hospitalEntrado decides which of oCentroMedico and oHospital remains active.
    if (RuntimeServices.ToBool(AppObject.getVar("hospitalEntrado"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oCentroMedico"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oHospital"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    if (RuntimeServices.ToBool(AppObject.getVar("oTablonManuscritoCogido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTablonManuscrito"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    if (RuntimeServices.ToBool(AppObject.getVar("oClavosOxidadosCogido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oClavosOxidados"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // oPecesPodridos stays visible only when pecesEncontrados is set and oLataPecesPodridosCogido
    // is not.
    if (RuntimeServices.ToBool(AppObject.getVar("pecesEncontrados"))) {
    if (RuntimeServices.ToBool(AppObject.getVar("oLataPecesPodridosCogido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oPecesPodridos"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oPecesPodridos"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    start = true;
    }
}

public virtual   void Main() {
}
}
