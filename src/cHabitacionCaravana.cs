/*
 * Sets up the caravan interior scene and runs its lamp flicker. On the first Update it reads
 * global flags from AppObject to choose which scene objects are active, where the hero and Rod
 * stand, how bright the light is and whether an opening XML script runs. After that, whenever
 * brillo is set, it runs a repeating flicker of the "blackLayer" overlay on every frame. The
 * public virtual methods are not called from inside this class: they swap music and ambient clips,
 * queue frame-by-frame steps on the hero Actor, or load an Item and run its first XML event. All
 * of them share state only through AppObject variables and the brillo fields.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
[System.Serializable]
public class cHabitacionCaravana : MonoBehaviour
{
    /// <summary>
    /// Set to true at the end of the first Update, so the scene setup in Update runs only once.
    /// </summary>
    private bool start;
    /// <summary>
    /// While true, Update calls brillar every frame. It is set by the queued step in encenderLuz,
    /// or on the first Update when quinqueEncendido is already true.
    /// </summary>
    private bool brillo;
    
    /// <summary>
    /// Starts empty, and the first flicker step sets it to "bajando". In "bajando" the overlay
    /// alpha grows (darker) and in "subiendo" it shrinks.
    /// </summary>
    private string brilloStatus = string.Empty; //bajando, subiendo
    /// <summary>
    /// Counts the finished darken/lighten cycles in the current burst. When it passes 3, that is
    /// after the fourth cycle, a long pause begins.
    /// </summary>
    private int brilloCount; 
    /// <summary>
    /// The Time.fixedTime at which the current wait began. It is not updated during a burst, so the
    /// wait check in brillar stays passed until the burst ends.
    /// </summary>
    private float brilloTime;
    /// <summary>
    /// The wait in seconds before the next burst. initBrillar replaces the starting 10 before it is
    /// ever read.
    /// </summary>
    private int brilloWaitTime = 10;
    /// <summary>
    /// Keeps initBrillar to a single run.
    /// </summary>
    private bool brilloStatusInit;

    /// <summary>
    /// Turns off looping on the current music source, so the clip ends when it reaches its end.
    /// </summary>
    public virtual void quitarLoop()
    {
        AppObject.getGlobalScript().getMusic().getSound().loop = false;
    }
    
    /// <summary>
    /// Ends the current background sound, starts AmbientNoise as the new background, and then ends
    /// the music.
    /// </summary>
    public virtual void finPrimeraConversacion() {
        
        AppObject.getGlobalScript().getBackground().endSound();
        
        AppObject.getGlobalScript().playBackground(AppObject.getGameObject("AmbientNoise").GetComponent(typeof(Sound)) as Sound);

        AppObject.getGlobalScript().getMusic().endSound();
    }
    

    /// <summary>
    /// Shows the overlay fully transparent (alpha 0, RGB kept) on layer 8. The first wait comes
    /// from the int overload of Random.Range, so it is 0 to 9 seconds.
    /// </summary>
    void initBrillar() {
        GameObject blackLayer = AppObject.getGameObject("blackLayer");
        brilloTime = Time.fixedTime;
        brilloWaitTime = UnityEngine.Random.Range(0, 10);
        blackLayer.renderer.material.color = new Color(blackLayer.renderer.material.color.r, blackLayer.renderer.material.color.g, blackLayer.renderer.material.color.b, 0);
        blackLayer.SetActive(true);
        blackLayer.layer = 8;
        brilloStatusInit = true;
    }
    void brillar() {
        if (brilloStatusInit == false) initBrillar();
        // Nothing happens until the wait has passed. After that, each call moves the alpha by one
        // step.
        if (Time.fixedTime >= brilloTime + brilloWaitTime)
        {
        
            GameObject blackLayer = AppObject.getGameObject("blackLayer");
            if (brilloStatus == string.Empty) brilloStatus = "bajando";
            if (brilloStatus == "bajando")
            {
                // Each call adds 0.01 to alpha, so it takes about ten calls to reach 0.1. There is
                // no else, so on the call that switches to "subiendo" the block below also runs
                // and removes 0.01 straight away: 0.09 goes to 0.1 and then back to 0.09.
                blackLayer.renderer.material.color = new Color(blackLayer.renderer.material.color.r, blackLayer.renderer.material.color.g, blackLayer.renderer.material.color.b, blackLayer.renderer.material.color.a + 0.01f);
                if (blackLayer.renderer.material.color.a >= 0.1f) {
                    brilloStatus = "subiendo";
                }
            }
            if (brilloStatus == "subiendo")
            {
                blackLayer.renderer.material.color = new Color(blackLayer.renderer.material.color.r, blackLayer.renderer.material.color.g, blackLayer.renderer.material.color.b, blackLayer.renderer.material.color.a - 0.01f);
                // Reaching alpha 0 or less ends one cycle. On the fourth cycle the count reaches
                // 4, the alpha is forced back to exactly 0, and a new wait of 15 to 29 seconds
                // starts from now.
                if (blackLayer.renderer.material.color.a <= 0)
                {
                    brilloStatus = "bajando";
                    brilloCount++;
                    if (brilloCount > 3) {
                        brilloWaitTime = UnityEngine.Random.Range(15, 30);
                        brilloCount = 0;
                        blackLayer.renderer.material.color = new Color(blackLayer.renderer.material.color.r, blackLayer.renderer.material.color.g, blackLayer.renderer.material.color.b, 0);
                        brilloTime = Time.fixedTime;
                    }
                }
            }
            
        }
    }
    /// <summary>
    /// Moves the music to the MusicRod2loop clip and copies that Sound's endFade and fadeOutTime.
    /// Playback picks up from the old clip's sample position, shifted back by 17.454 seconds of the
    /// new clip.
    /// </summary>
    public virtual void cambiarMusica()
    {
        AudioSource fuente = AppObject.getGlobalScript().getMusic().getSound();
        AppObject.getGlobalScript().getMusic().endFade = (AppObject.getGameObject("MusicRod2loop").GetComponent(typeof(Sound)) as Sound).endFade;
        AppObject.getGlobalScript().getMusic().fadeOutTime = (AppObject.getGameObject("MusicRod2loop").GetComponent(typeof(Sound)) as Sound).fadeOutTime;
        AudioClip newClip = (AppObject.getGameObject("MusicRod2loop").GetComponent(typeof(Sound)) as Sound).clip;
        // The old position is read before setClip, and the source is fetched again after setClip
        // so the position is applied to the source now returned by getSound.
        int samples = fuente.timeSamples;
        AppObject.getGlobalScript().getMusic().setClip(newClip);
        // samples divided by length gives samples per second. For a 44100 Hz clip the offset is
        // round(44100 × 17.454) = 769721, so an old position of 1000000 starts the new clip at
        // 230279. The result expects more than 17.454 seconds of the old clip to have played.
        int offset = Mathf.RoundToInt(newClip.samples * 17.454f / newClip.length);
        fuente = AppObject.getGlobalScript().getMusic().getSound();
        fuente.timeSamples = samples - offset;
        fuente.Play();
    }

    public virtual void ambientToPlay()
    {
        // An `as bool? == true` test counts a missing or non-bool variable as false. If the boots
        // are on, the Ambient clip is left unchanged.
        if (AppObject.getVar("botasPuestas") as bool? == true) return;
        if (AppObject.getVar("inicioJuego") as bool? == true) {
            (AppObject.getGameObject("Ambient").GetComponent(typeof(Sound)) as Sound).clip = (AppObject.getGameObject("AmbientNoise").GetComponent(typeof(Sound)) as Sound).clip;
        }
    }
    /// <summary>
    /// The cases are checked in order. The Colin room animation takes MusicRod2's settings. A
    /// started game takes MusicNo, unless caravanaMision leaves the clip as it is. Otherwise all of
    /// MusicStart's clip, fade and volume settings are copied.
    /// </summary>
    public virtual void musicToPlay() {
        if (AppObject.getVar("animacionHabitacionColin") as bool? == true) {
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).startFade = false;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).endFade = (AppObject.getGameObject("MusicRod2").GetComponent(typeof(Sound)) as Sound).endFade;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).fadeOutTime = (AppObject.getGameObject("MusicRod2").GetComponent(typeof(Sound)) as Sound).fadeOutTime;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).clip = (AppObject.getGameObject("MusicRod2").GetComponent(typeof(Sound)) as Sound).clip;
        } else if (AppObject.getVar("inicioJuego") as bool? == true)
        {
            if (AppObject.getVar("caravanaMision") as bool? == true) return; //la caravana deja de sonar cuando es la misin
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).clip = (AppObject.getGameObject("MusicNo").GetComponent(typeof(Sound)) as Sound).clip;
        }
        else {
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).clip = (AppObject.getGameObject("MusicStart").GetComponent(typeof(Sound)) as Sound).clip;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).fadeInTime = (AppObject.getGameObject("MusicStart").GetComponent(typeof(Sound)) as Sound).fadeInTime;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).startFade = (AppObject.getGameObject("MusicStart").GetComponent(typeof(Sound)) as Sound).startFade;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).fadeOutTime = (AppObject.getGameObject("MusicStart").GetComponent(typeof(Sound)) as Sound).fadeOutTime;
            (AppObject.getGameObject("Music").GetComponent(typeof(Sound)) as Sound).volume = (AppObject.getGameObject("MusicStart").GetComponent(typeof(Sound)) as Sound).volume;
        }
    }

    /// <summary>
    /// Queues a step that changes the hero to size "Med". Its delegate returns true on its first
    /// call, as the other queued delegates here do once their effect is finished.
    /// </summary>
    public virtual void ponerZapatos() {
        Actor tHeroe = (Actor)GameObject.Find("Heroe").GetComponent(typeof(Actor));
        tHeroe.addToQueue((Func<bool>)delegate() {
            tHeroe.changeSize("Med");
            return true;
        }
        );
    }

    /// <summary>
    /// The camera position and startTime are captured when this method is called. So the one-second
    /// shake window counts from the call, not from when the queued step begins.
    /// </summary>
    public virtual void agitarCaravana() {
        Actor tHeroe = (Actor)GameObject.Find("Heroe").GetComponent(typeof(Actor));
        Vector3 position = AppObject.getGameObject("Camera").transform.position;
        int aux = 0;
        float startTime = Time.time;
        float aux2;
        tHeroe.addToQueue((Func<bool>)delegate() {
            GameObject camara = AppObject.getGameObject("Camera");
            Vector3 camaraPos = camara.transform.position;
            // Once the second has passed, x and y are set to 0 rather than to the captured
            // position, and z is kept.
            if (Time.time - startTime > 1)
            {
                aux = 0;
                camaraPos.x = aux;
                camaraPos.y = aux;
                camara.transform.position = camaraPos;
                return true;
            }
            else
            {
                // The int overload gives 6, 7 or 8. The same offset is added to both x and y, so
                // the camera jumps diagonally on each call.
                aux2 = UnityEngine.Random.RandomRange(6, 9);
                camaraPos.x = position.x + aux2;
                camaraPos.y = position.y + aux2;
                camara.transform.position = camaraPos;
                return false;
            }
        }
        );
    }

    /// <summary>
    /// Switches the lamp item's cursor to "takelook" and shrinks it to 175×215, from the 730×300
    /// set at game start. It then queues a fade-out of the overlay.
    /// </summary>
    public virtual void encenderLuz()
    {
         Actor tHeroe = AppObject.getActor("Heroe");
         GameObject blackLayer = AppObject.getGameObject("blackLayer");
         (AppObject.getGameObject("oQuinque").GetComponent(typeof(ItemInterface)) as ItemInterface).getItem().setMouse("takelook");
         GameObject oQuinque = AppObject.getGameObject("oQuinque");
         oQuinque.transform.localScale = new Vector3(175, 215, 0);
         float alpha;
        tHeroe.addToQueue((Func<bool>)delegate() {
            // Removes 0.01 alpha per call, so an opaque overlay takes about 100 calls to clear. On
            // the next Update brillar runs initBrillar, which shows the overlay again at alpha 0
            // for the flicker.
            alpha = blackLayer.renderer.material.color.a - 0.01f;
            Color auxColor = blackLayer.renderer.material.color;
            auxColor.a = alpha;
            blackLayer.renderer.material.color = auxColor;
            if (blackLayer.renderer.material.color.a <= 0)
            {
                blackLayer.SetActive(false);
                this.brillo = true;
                return true;
            }
            else {
                return false;
            }
        }
        );
    }

    public virtual void ruidoMendigo() {
        Item tItem = new Item(@"01InteriorCaravana/aRuidoMendigo");
        // Runs the first event of the first "object" entry in the item's XML. The chain of casts
        // walks list, hashtable, list and then node.
        tItem.executeScript(((IList)((Hashtable)((IList)tItem.xml["object"])[0])[@"events"])[0] as XMLNode);
    }

    /// <summary>
    /// The general light is turned off before the script runs.
    /// </summary>
    public virtual void caidaAutopistas() {
        GameObject linterna = AppObject.getGameObject("LuzGeneral");
        linterna.light.intensity = 0;
        Debug.Log(@"ENTRO AUTOPISTAS");
        Item tItem = new Item("01InteriorCaravana/aPrimeraAutopistaSubterranea");
        tItem.executeScript(((IList)((Hashtable)((IList)tItem.xml["object"])[0])[@"events"])[0] as XMLNode);
    }

    public virtual void armarioRod() {
        Item tItem = new Item(@"01InteriorCaravana/aArmarioRod");
        tItem.executeScript(((IList)((Hashtable)((IList)tItem.xml["object"])[0])[@"events"])[0] as XMLNode);
        // MonologoQuinque is set only after executeScript returns.
        AppObject.setVar("MonologoQuinque", true);
    }
    public virtual void salidaRod() {
        Item tItem = new Item(@"01InteriorCaravana/aSalidaRod");
        tItem.executeScript(((IList)((Hashtable)((IList)tItem.xml["object"])[0])[@"events"])[0] as XMLNode);
        AppObject.setVar("MonologoQuinque", true);
    }

    // Use this for initialization
    public virtual void Start()
    {

    }
    // Update is called once per frame
    public virtual void Update()
    {
        // The setup is done here instead of in Start and is guarded by start, so it runs on the
        // first frame only.
        if (start == false)
        {
            Item tItem = null;
            Actor tHeroe = (Actor)GameObject.Find("Heroe").GetComponent(typeof(Actor));
            // The hero is barefoot unless botasPuestas is true.
            if (AppObject.getVar("botasPuestas") as bool? != true)  tHeroe.notifyEvent("setBarefoot");
            if (( AppObject.getVar("oTapaOllaCogido") as bool? ) == true) AppObject.getGameObject("oTapaOlla").SetActive(false);
            
            // Only one of the closed and open wardrobe objects stays active.
            if ((AppObject.getVar("guardarropaAbierto") as bool? ) != true)
            {
                AppObject.getGameObject("oGuardarropaAbierto").SetActive(false);
            }
            else
            {
                AppObject.getGameObject("oGuardarropa").SetActive(false);
            }
            // Each item inside the wardrobe is hidden while the wardrobe is closed, or once it has
            // been taken. For the shoes, it is once the boots are worn.
            if ((AppObject.getVar("guardarropaAbierto")  as bool? != true) || AppObject.getVar("oBotellaAlcoholCogido") as bool? == true) AppObject.getGameObject("oBotellaAlcohol").SetActive(false);
            if ((AppObject.getVar("guardarropaAbierto")  as bool? != true) || AppObject.getVar("oFundaAlmohadaCogido") as bool? == true) AppObject.getGameObject("oFundaAlmohada").SetActive(false);
            if ((AppObject.getVar("guardarropaAbierto")  as bool? != true) || AppObject.getVar("oCuadernoCogido") as bool? == true) AppObject.getGameObject("oCuaderno").SetActive(false);
            if ((AppObject.getVar("guardarropaAbierto")  as bool? != true) || AppObject.getVar("botasPuestas") as bool? == true) AppObject.getGameObject("oZapatosAnfitrion").SetActive(false);
            
            if (AppObject.getVar("salienteEncontrado") as bool? == true)
            {
                (AppObject.getGameObject("oSabanaArrugada").GetComponent(typeof(ItemInterface)) as ItemInterface).getItem().changeImage(0);
                (AppObject.getGameObject("oSabanaArrugada").GetComponent(typeof(ItemInterface)) as ItemInterface).getItem().disable();
                AppObject.getGameObject("oSaliente").SetActive(true);
            }
            else
            {
                AppObject.getGameObject("oSaliente").SetActive(false);
            }

            // When the beggar is angry and CIG02 is not set, the door shows image 1 and is
            // disabled, and the room exit keeps its state. In every other case the exit is
            // deactivated.
            if (AppObject.getVar("mendigoEnfadado") as bool? == true && AppObject.getVar("CIG02") as bool? != true)
            {
                (AppObject.getGameObject("oPuertaCerrada").GetComponent(typeof(ItemInterface)) as ItemInterface).getItem().changeImage(1);
                (AppObject.getGameObject("oPuertaCerrada").GetComponent(typeof(ItemInterface)) as ItemInterface).getItem().disable();
                
            }
            else {
                 AppObject.getGameObject("SalidaAHabitacion").SetActive(false);
            }
            if (AppObject.getVar("PrimeraVezSalidaCaravana") as bool? == true) {
                AppObject.getGameObject("capaPuerta").SetActive(false);
            }
            // The spawn point depends on the scene left last. For any other scene the hero keeps
            // his default spot.
            if (((AppObject.getVar("lastScene") as string) == "ExplanadaCaravana")) {
                
                tHeroe.setIn(AppObject.getGameObject("entradaExplanada"));
            }
            if (((AppObject.getVar("lastScene") as string) == "HabitacionCollin"))
            {
                tHeroe.setIn(AppObject.getGameObject("entradaHabitacion"));
            }
            // Before the game has started, the scene begins dark and runs the lamp monologue. The
            // lamp gets a large 730×300 scale and a "take" cursor.
            if (AppObject.getVar("inicioJuego") as bool? != true )
            {
                Debug.Log(@"INIO JUEGO");
                AppObject.getGameObject("LuzGeneral").light.intensity = 0;
                tItem = new Item(@"01InteriorCaravana/aMonologoQuinque");
                tItem.executeScript(((IList)((Hashtable)((IList)tItem.xml["object"])[0])[@"events"])[0] as XMLNode);
                Debug.Log(@"INICIO JUEGO");
                GameObject oQuinque = AppObject.getGameObject("oQuinque");
                oQuinque.transform.localScale = new Vector3(730, 300, 0);
                (AppObject.getGameObject("oQuinque").GetComponent(typeof(ItemInterface)) as ItemInterface).getItem().setMouse("take");
                
            }
            else {
                // Once the game has started, Rod is moved off camera, the light is set to 0.5 and
                // the overlay is hidden.
                AppObject.getActor("Rod").setIn(AppObject.getGameObject("outCamera"));
                AppObject.getGameObject("LuzGeneral").light.intensity = 0.5f;
                AppObject.getGameObject("blackLayer").SetActive(false);
            }
            // This runs after the door and exit logic above and overrides it: the closed door is
            // shown and the exit is hidden.
            if (AppObject.getVar("animacionHabitacionColin") as bool? == true)
            {
                Debug.Log(@"ENTRO AQU*** / /  / // / // /***I");
                AppObject.getGameObject("oPuertaCerrada").SetActive(true);
                 AppObject.getGameObject("SalidaAHabitacion").SetActive(false);
                tItem = new Item(@"01InteriorCaravana/aPrimeraVezHabitacionColinSegunda");
                tItem.executeScript(((IList)((Hashtable)((IList)tItem.xml["object"])[0])[@"events"])[0] as XMLNode);
            
            }
            else
            {
                Debug.Log(@"NO ENTRO AQU*** / /  / // / // /***I");
            }
            // This overrides the outCamera placement above when both apply.
            if (AppObject.getVar("oInformeVacunaCogido") as bool? == true) {
                AppObject.getActor("Rod").setIn(AppObject.getGameObject("irRodInicio"));
            }
            start = true;
            // If the lamp is already lit when the scene loads, the flicker starts again.
            if (AppObject.getVar("quinqueEncendido") as bool? == true) {
                brillo = true;
            }
        }
        // This runs on every frame after setup.
        if (brillo) brillar();
    }

}
