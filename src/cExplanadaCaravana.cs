/*
 * Sets up the caravan-side scene on its first Update from variables read through AppObject.getVar.
 * After that, it keeps queuing the Mendigo's cough sequence while mendigoTosiendo is set. The
 * one-time pass decides which scene objects stay active, where the Heroe actor is placed based on
 * lastScene, and which clip the oBidonEncendido source plays. It may also run an XML event script
 * or set COG31. The other public methods are not called from this class: ambientToPlay and
 * musicToPlay copy Sound settings from a fallback object, endDemo ends music and background, and
 * corte queues a positioned animation on the hero's Actor.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class cExplanadaCaravana : MonoBehaviour{
/// <summary>
/// Set at the end of the first Update so the scene setup runs once; while it stays false, every
/// frame would repeat all the SetActive and setIn calls.
/// </summary>
public bool start;

public virtual   void ambientToPlay() {
    {
    // Only when PrimeraVezSalidaCaravana is falsy does the Ambient Sound take its volume and then
    // its clip from the AmbientNo Sound; otherwise Ambient keeps its own settings.
    if (!RuntimeServices.ToBool(AppObject.getVar("PrimeraVezSalidaCaravana"))){
    RuntimeServices.SetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("Ambient"), "GetComponent", new object[] {typeof(Sound)}, typeof (MonoBehaviour)), "volume", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("AmbientNo"), "GetComponent", new object[] {typeof(Sound)}, typeof (MonoBehaviour)), "volume"));
    RuntimeServices.SetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("Ambient"), "GetComponent", new object[] {typeof(Sound)}, typeof (MonoBehaviour)), "clip", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("AmbientNo"), "GetComponent", new object[] {typeof(Sound)}, typeof (MonoBehaviour)), "clip"));
    } 
    } 
}

public virtual   void endDemo() {
    // Both objects are fetched from the global script and called by name through runtime dispatch,
    // so a missing getMusic, getBackground or endSound method shows up only when this runs.
    UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(AppObject.getGlobalScript(), "getMusic", new object[] {}, typeof (MonoBehaviour)), "endSound", new object[] {}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(AppObject.getGlobalScript(), "getBackground", new object[] {}, typeof (MonoBehaviour)), "endSound", new object[] {}, typeof (MonoBehaviour));
}

public virtual   void musicToPlay() {
    // When CIG02 is falsy the Music Sound takes the MusicNo clip; unlike ambientToPlay, the volume
    // is left as it is.
    if ( !RuntimeServices.ToBool(AppObject.getVar("CIG02"))) {
    RuntimeServices.SetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("Music"), "GetComponent", new object[] {typeof(Sound)}, typeof (MonoBehaviour)), "clip", UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("MusicNo"), "GetComponent", new object[] {typeof(Sound)}, typeof (MonoBehaviour)), "clip"));
    }
}

public virtual   void corte() {
    var a = RuntimeServices.Coerce(UnityRuntimeServices.Invoke(AppObject.getGameObject("Heroe"), "GetComponent", new object[] {typeof(Actor)}, typeof (MonoBehaviour)) , typeof(Actor)) as Actor;
    // The placement is added as a step on the hero's action queue instead of running now, so it
    // reads the hero's position when the Actor runs that step.
    a.addToQueue(new Func<bool>(delegate { 
        UnityEngine.GameObject corte = RuntimeServices.Coerce(AppObject.getGameObject("cortePie") , typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        UnityEngine.GameObject heroe = RuntimeServices.Coerce(AppObject.getGameObject("Heroe") , typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        corte.transform.position = heroe.transform.position;
        // Sets z to 0.
        corte.transform.position = new UnityEngine.Vector3(corte.transform.position.x, corte.transform.position.y, 0);
        // Example: a hero at (100, 50, -2) puts cortePie at (130, 87, 0) after the z reset and the
        // +30 x and +37 y offsets.
        corte.transform.position = new UnityEngine.Vector3(corte.transform.position.x + 30, corte.transform.position.y, corte.transform.position.z);
        corte.transform.position = new UnityEngine.Vector3(corte.transform.position.x, corte.transform.position.y + 37, corte.transform.position.z);
        // The Animator comes from cortePie itself, and Play starts the Corte state directly.
        var animator = RuntimeServices.Coerce(corte.GetComponent(typeof(UnityEngine.Animator))   , typeof(UnityEngine.Animator)) as UnityEngine.Animator;
        animator.Play("Corte");
        return true; } ));
}

public virtual   void mendigoTose() {
    Actor mendigo = RuntimeServices.Coerce(UnityRuntimeServices.Invoke(AppObject.getGameObject("Mendigo"), "GetComponent", new object[] {typeof(Actor)}, typeof (MonoBehaviour)) , typeof(Actor)) as Actor;
    // Update calls this every frame while mendigoTosiendo is set, so this guard queues a new
    // sequence only while the Mendigo's queue is empty instead of stacking one per frame.
    if (mendigo.getQueue().length > 0) return;
    // Random.Range with int arguments excludes the upper bound, so numTos is 0 to 3 and selects
    // one of the first four action entries; FloorToInt leaves that value unchanged.
    int numTos = UnityEngine.Mathf.FloorToInt(UnityEngine.Random.Range(0, 4));
    // Captured by the queued closures below and reset to 1 on each call.
    int vecesToso = 1;
    mendigo.addToQueue(new Func<bool>(delegate { 
        Item item = new Item("04Explanada/aMendigoHumo");
        // Reads object[0].events[0].action[numTos] from the item's parsed XML: _text gives the
        // line and @textID its id.
        string frase = RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(((System.Collections.Hashtable) item.xml)[ "object"], "", new object[]{0}), "", new object[]{"events"}), "", new object[]{0}), "", new object[]{"action"}), "", new object[]{numTos}), "", new object[]{"_text"}).ToString();
        string eventID = RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(((System.Collections.Hashtable) item.xml)[ "object"], "", new object[]{0}), "", new object[]{"events"}), "", new object[]{0}), "", new object[]{"action"}), "", new object[]{numTos}), "", new object[]{"@textID"}).ToString();
        // The id and the XML text both go to getString; the id is also parsed as an integer for
        // say, so a non-numeric textID throws a FormatException.
        string text = AppObject.getString(eventID, frase);

        mendigo.say(text, int.Parse(eventID), "Default", true);
        mendigo.wait(3);
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        // The following steps alternate animation and sound: Tose, cough clip, PreEscupe, first
        // spit clip, Escupe, second spit clip, with each clip followed by a polling step.
        mendigo.getAnimationController().playAnimation("Tose");
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        UnityEngine.AudioSource source = RuntimeServices.Coerce(mendigo.gameObject.GetComponent(typeof(UnityEngine.AudioSource))   , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
        // The AudioSource is enabled before each clip in this sequence, and all three clips play
        // on this same source of the Mendigo, replacing its clip each time.
        source.enabled = true;
        vecesToso += 1;
        // Wraps values above 3 back to 1; since each call starts vecesToso at 1, this step raises
        // it to 2 and loads FXCampo_tos2.
        if (vecesToso > 3)  vecesToso = 1;
        source.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load( ( "Sounds/Varios/Campo/FXCampo_tos" ) + vecesToso );
        UnityEngine.Debug.Log(source.clip);
        source.Play();
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        UnityEngine.AudioSource source = RuntimeServices.Coerce(mendigo.gameObject.GetComponent(typeof(UnityEngine.AudioSource))   , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
        // Returns false while the clip is still playing and true once it has stopped.
        return !source.isPlaying;
    } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        mendigo.getAnimationController().playAnimation("PreEscupe");
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        UnityEngine.AudioSource source = RuntimeServices.Coerce(mendigo.gameObject.GetComponent(typeof(UnityEngine.AudioSource))   , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
        source.enabled = true;
        source.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("Sounds/Varios/Campo/FXCampo_escupitajo 1");
        UnityEngine.Debug.Log(source.clip);
        source.Play();
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        UnityEngine.AudioSource source = RuntimeServices.Coerce(mendigo.gameObject.GetComponent(typeof(UnityEngine.AudioSource))   , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
        return !source.isPlaying;
    } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        mendigo.getAnimationController().playAnimation("Escupe");
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        UnityEngine.AudioSource source = RuntimeServices.Coerce(mendigo.gameObject.GetComponent(typeof(UnityEngine.AudioSource))   , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
        source.enabled = true;
        vecesToso += 1;
        if (vecesToso > 3)  vecesToso = 1;
        source.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("Sounds/Varios/Campo/FXCampo_escupitajo 2");
        UnityEngine.Debug.Log(source.clip);
        source.Play();
        return true; } ));
    mendigo.addToQueue(new Func<bool>(delegate { 
        UnityEngine.AudioSource source = RuntimeServices.Coerce(mendigo.gameObject.GetComponent(typeof(UnityEngine.AudioSource))   , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
        return !source.isPlaying;
    } ));
}

public virtual   void Update() {
    if (!start) {
    // GameObject.Find only finds active objects, so Heroe must be active at the first Update.
    var personaje  = RuntimeServices.Coerce(UnityEngine.GameObject.Find("Heroe").GetComponent(typeof(Actor)) , typeof(Actor)) as Actor;
    if ( !RuntimeServices.ToBool(AppObject.getVar("botasPuestas"))) {
    personaje.notifyEvent("setBarefoot");
    }
    if ( !RuntimeServices.ToBool(AppObject.getVar("PrimeraVezSalidaCaravana"))) {
    Item item  = new Item("04Explanada/aExplanadaCaravana");
    // Executes the first event node of the aExplanadaCaravana item's XML; this happens only while
    // PrimeraVezSalidaCaravana is falsy.
    item.executeScript((XMLNode)RuntimeServices.Coerce(RuntimeServices.GetSlice(RuntimeServices.GetSlice(RuntimeServices.GetSlice(((System.Collections.Hashtable) item.xml)[ "object"], "", new object[]{0}), "", new object[]{"events"}), "", new object[]{0}) , typeof(XMLNode)));
    }
    if (RuntimeServices.ToBool(AppObject.getVar("DIA30")) && !RuntimeServices.ToBool(AppObject.getVar("COG31"))) {
    // COG31 becomes true once DIA30 holds; the COG31 check only skips rewriting a value that is
    // already set.
    AppObject.setVar("COG31", true);
    }
    // Exactly one of the two window exits stays active: SalidaAVentanaCaravana is disabled when
    // oCristalCaravanaRoto is set, and SalidaAVentanaCaravanaRota otherwise.
    if (RuntimeServices.ToBool(AppObject.getVar("oCristalCaravanaRoto"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("SalidaAVentanaCaravana"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("SalidaAVentanaCaravanaRota"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // With mendigoTosiendo set, oTapaSuelo, oLatasDeCervezaVacias, oHumoHogueraGrande and
    // oFuegoHoguera are hidden, and the oHumoHoguera item loops bucle. oBidonEncendido also gets
    // the HogueraTapada clip, which is loaded again and played further down.
    if (RuntimeServices.ToBool(AppObject.getVar("mendigoTosiendo"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTapaSuelo"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oLatasDeCervezaVacias"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oHumoHogueraGrande"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oFuegoHoguera"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(AppObject.getGameObject("oHumoHoguera"), "GetComponent", new object[] {typeof(ItemInterface)}, typeof (MonoBehaviour)), "getItem", new object[] {}, typeof (MonoBehaviour)), "getAnimationController", new object[] {}, typeof (MonoBehaviour)), "playAnimation", new object[] {"bucle"}, typeof (MonoBehaviour));
    RuntimeServices.SetProperty(UnityRuntimeServices.Invoke(AppObject.getGameObject("oBidonEncendido"), "GetComponent", new object[] {typeof(UnityEngine.AudioSource)}, typeof (MonoBehaviour)), "clip", UnityEngine.Resources.Load("Sounds/Varios/Campo/HogueraTapada"));
    } else {
    // Without mendigoTosiendo, botasPuestas decides: with it, oTapaPuesta is hidden and
    // oLatasDeCervezaVacias only once taken. Without it, the cans are hidden and oTapaSuelo stays
    // hidden unless oTarjetaCreditoCogido is set.
    if (RuntimeServices.ToBool(AppObject.getVar("botasPuestas"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTapaPuesta"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    if (RuntimeServices.ToBool(AppObject.getVar("oLatasDeCervezaVaciasCogido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oLatasDeCervezaVacias"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oLatasDeCervezaVacias"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    if ( !RuntimeServices.ToBool(AppObject.getVar("oTarjetaCreditoCogido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTapaSuelo"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    }
    }
    // This runs after every branch above, so oTapaPuesta is also hidden whenever tapaPuesta is
    // falsy.
    if ( !RuntimeServices.ToBool(AppObject.getVar("tapaPuesta"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oTapaPuesta"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // lastScene picks the spawn point; the four checks are independent but at most one can match,
    // and any other value leaves the hero untouched.
    if (RuntimeServices.EqualityOperator(AppObject.getVar("lastScene"), "HabitacionCaravana")) {
    personaje.setIn(UnityEngine.GameObject.Find("entradaCaravana"));
    }
    if (RuntimeServices.EqualityOperator(AppObject.getVar("lastScene"), "ExplanadaRose")) {
    personaje.setIn(UnityEngine.GameObject.Find("entradaExplanadaRose"));
    }
    if (RuntimeServices.EqualityOperator(AppObject.getVar("lastScene"), "VistaCampo")) {
    personaje.setIn(UnityEngine.GameObject.Find("entradaVistaCampo"));
    }
    if (RuntimeServices.EqualityOperator(AppObject.getVar("lastScene"), "VentanaCaravana")) {
    personaje.setIn(UnityEngine.GameObject.Find("mirarVentana"));
    }
    // Sets exactly one of the two seat objects active from asientoConductorMovido.
    if (RuntimeServices.ToBool(AppObject.getVar("asientoConductorMovido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAsientoConductor"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAsientoConductorMovido"), "SetActive", new object[] {true}, typeof (MonoBehaviour));
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAsientoConductor"), "SetActive", new object[] {true}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAsientoConductorMovido"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // Runs after the block above: when asientoConductorMovido is falsy it deactivates
    // oAsientoConductor again, so neither seat object ends active. When it is set,
    // oPuertaAutomovil is hidden as well.
    if ( !RuntimeServices.ToBool(AppObject.getVar("asientoConductorMovido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAsientoConductor"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oPuertaAutomovil"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // Without CIG14, oMunecoQuemado, oAscuas and oHoguera are all hidden. With CIG14 and
    // hogueraApagada, only oHoguera goes, and oMunecoQuemado only if oMunecoQuemadoCogido. With
    // CIG14 alone, oHoguera stays and the other two are hidden.
    if (RuntimeServices.ToBool(AppObject.getVar("CIG14"))) {
    if (RuntimeServices.ToBool(AppObject.getVar("hogueraApagada"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oHoguera"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    if (RuntimeServices.ToBool(AppObject.getVar("oMunecoQuemadoCogido"))) {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oMunecoQuemado"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oMunecoQuemado"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAscuas"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    } else {
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oMunecoQuemado"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oAscuas"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    UnityRuntimeServices.Invoke(AppObject.getGameObject("oHoguera"), "SetActive", new object[] {false}, typeof (MonoBehaviour));
    }
    // oBidonEncendido plays its current clip only when PrimeraVezSalidaCaravana is set; with
    // mendigoTosiendo it loads HogueraTapada and plays it regardless.
    if ( !RuntimeServices.ToBool(AppObject.getVar("mendigoTosiendo"))) {
    if (RuntimeServices.ToBool(AppObject.getVar("PrimeraVezSalidaCaravana"))) {
    UnityRuntimeServices.Invoke(UnityRuntimeServices.Invoke(AppObject.getGameObject("oBidonEncendido"), "GetComponent", new object[] {typeof(UnityEngine.AudioSource)}, typeof (MonoBehaviour)), "Play", new object[] {}, typeof (MonoBehaviour));
    }
    } else {
    var source  = RuntimeServices.Coerce(UnityRuntimeServices.Invoke(AppObject.getGameObject("oBidonEncendido"), "GetComponent", new object[] {typeof(UnityEngine.AudioSource)}, typeof (MonoBehaviour)) , typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
    source.clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load("Sounds/Varios/Campo/HogueraTapada");
    source.Play();
    }
    start = true;
    } else {
    // After setup, this is the only per-frame work, and the queue-length guard in mendigoTose
    // keeps it from piling up sequences.
    if (RuntimeServices.ToBool(AppObject.getVar("mendigoTosiendo"))) {
    mendigoTose();
    }
    }
}

public virtual   void Start() {
}

public virtual   void Main() {
}
}
