/*
 * Runs one adventure-game scene. Start fetches the hero, background and camera, binds click
 * handlers on the Scenary hotspots and starts the level's music and ambient sound. Each Update
 * then handles text skipping, drains one entry of a scripted action queue, hover and click
 * raycasts, walking and the menu and inventory keys. Queued entries are name/action/params
 * triples. Many are turned into closures pushed onto the hero's own queue, each returning a done
 * flag. Start must run before Update or AnalyzeSound, because it fills Heroe, backgroundPointer
 * and the sample buffers.
 */
using UnityEngine;
using System.Collections;
using System;
using Array = UnityScript.Lang.Array;


[Serializable]
public class SceneController : MonoBehaviour
{
	/// <summary>
	/// The Background component on "Fondo", set in Start; Update asks it which screen pixels are
	/// walkable, and Start takes the hero's tint from it.
	/// </summary>
	private Background backgroundPointer;
	private GameObject cameraPointer;

	/// <summary>
	/// FIFO of three-element Arrays [actorName, action, params]; addToQueue appends at the end, and
	/// _updateQueue reads index 0 and shifts it after dispatch.
	/// </summary>
	private Array actionQueue = new Array();
	// versión decente de la cola

	//Actores
	private Actor Heroe;

	/// <summary>
	/// When true, OnGUI draws an "X" box over each renderer-less hotspot.
	/// </summary>
	private bool showHotspots = false;

	/// <summary>
	/// Actor whose pending tasks hold back the next entry. Example: queue [A say, B say]. The first
	/// call finds it empty, points at A, sees zero tasks, dispatches and shifts. Later calls still
	/// point at A and return until A's tasks reach zero; only then is B dispatched.
	/// </summary>
	private string _queuePointingTo = string.Empty;

	/// <summary>
	/// Collider name of the last hovered Actionable, so enter fires once per change and exit fires
	/// when the hover is lost.
	/// </summary>
	private string _lastObject;
	/* DEBUG */
	public bool _debugEnabled = false; 

	public string _console = string.Empty;

	/// <summary>
	/// False until the first Update has done its one-off restore of a saved position.
	/// </summary>
	private bool start;

	/// <summary>
	/// Length of both analysis buffers. Unity's GetSpectrumData needs a power of two from 64 to
	/// 8192. The buffers are allocated in Start, so changing this later does not resize them.
	/// </summary>
	public int qSamples = 1024;
	/// <summary>
	/// RMS level that maps to 0 dB. Example: rms 0.01 with 0.1 gives 20*log10(0.1) = -20 dB.
	/// </summary>
	public float refValue = 0.1f;
	/// <summary>
	/// Spectrum bins at or below this value are never chosen as the pitch peak.
	/// </summary>
	public float threshold = 0.02f;
	public float rmsValue;
	public float dbValue;
	public float pitchValue;
	private float[] samples;
	private float[] spectrum;
	private float fSample;
	public GUIText display;

	public virtual void resizePositions(int q)
	{
	}

	/// <summary>
	/// Order matters: the GUI and cursor are set first, then the hero, background and camera are
	/// cached for Update, and the status becomes Playing, which _checkHit requires.
	/// </summary>
	public virtual void Start()
	{
		AppObject.gui.ownInit();
		AppObject.setCursor ("standard");
		Screen.showCursor = false;
		samples = new float[qSamples];
		spectrum = new float[qSamples];
		fSample = AudioSettings.outputSampleRate;
		
		AppObject.setVar("prueba", "Soy una prueba");


		//**HEROE ES UN ACTOR ESPECIAL QUE CONTROLA EL CURSOR Y MUEVE EL MUNDO**

		Heroe = AppObject.getActor("Heroe");
		// A null variable passes the cast; an object of another type makes it throw.
		Heroe.setInventory( (Inventory)AppObject.getVar("HeroeInv"));
		
		//**  FONDO  **
		backgroundPointer = (Background)AppObject.getGameObject("Fondo").GetComponent(typeof(Background));
		//CAMARA
		cameraPointer  = AppObject.getGameObject("Camera");
		AppObject.setGameStatus (GameStatus.Playing);
		// Chequeo los hotspot
		GameObject Scenary = AppObject.getGameObject("Scenary");
		// Enumerating a Transform visits only direct children, so hotspots nested deeper get no
		// handlers here.
		foreach(Transform child in Scenary.transform)
		{
			Debug.Log("Cargando "  + child.name);

			// Unity's Object-to-bool conversion makes a missing component false, so such children
			// are skipped.
			if (!child.gameObject.GetComponent(typeof(ItemInterface))) {
				continue;
			}

			ItemInterface tmpItem = (ItemInterface) child.gameObject.GetComponent(typeof(ItemInterface));

			if (tmpItem.getItem() == null) {
				Debug.Log("Objecto no encontrado " + tmpItem.name);
			} else { 
				Actionable actInt = (Actionable) tmpItem.GetComponent(typeof(Actionable));
				// si no existe el actionInterface no está activo o es un item
				if (!actInt) continue;
				// Each handler forwards its event name to click on whatever Item the Actionable
				// passes in.
				actInt.setFunction("leftClick", (Action<Item>)delegate(Item @object) { @object.click("leftClick"); });
				actInt.setFunction("rightClick", (Action<Item>)delegate(Item @object) { @object.click("rightClick"); });
				actInt.setFunction("doubleClick", (Action<Item>)delegate(Item @object) { @object.click("doubleClick"); });
			}
		}
		/* Cargando música */
		MonoBehaviour backgroundScript = null;
		// Looks for a component on "Fondo" named "c" plus the level name; for a level "Plaza" that
		// is "cPlaza".
		if (GameObject.Find("Fondo")) backgroundScript = (MonoBehaviour)GameObject.Find("Fondo").GetComponent("c" + Application.loadedLevelName);
		
		// Stays null when no such component exists; the && checks below stop before it is used.
		Type scriptType = backgroundScript != null ? backgroundScript.GetType() : null;
		
		if (isTrue(AppObject.getGameObject("Music")))
		{
		 	// GetMethod(string) finds only public methods. The hook runs with no arguments before
		 	// the Music Sound is read, so it can adjust that object first.
		 	if (backgroundScript && scriptType.GetMethod("musicToPlay") != null) scriptType.GetMethod("musicToPlay").Invoke(backgroundScript, null);
			Sound tmpSound = (Sound)AppObject.getGameObject("Music").GetComponent(typeof(Sound));
			AppObject.getGlobalObject().SendMessage("playMusic",tmpSound);
		}
		if (isTrue(AppObject.getGameObject("Ambient")))
		{
			if (backgroundScript && scriptType.GetMethod("ambientToPlay") != null) scriptType.GetMethod("ambientToPlay").Invoke(backgroundScript, null);
			Sound tmpSound = (Sound)AppObject.getGameObject("Ambient").GetComponent(typeof(Sound));
			AppObject.getGlobalObject().SendMessage("playBackground",tmpSound);
		}
		
		GameObject actor = AppObject.getGameObject("Heroe");
		// The tint is applied only when the hero object has a renderer.
		if (actor.renderer) ((Actor)actor.GetComponent(typeof(Actor))).setColor(backgroundPointer.actorColor);
	}
	
	/// <summary>
	/// Unity can call OnGUI several times per frame, so gui.update must tolerate repeated calls.
	/// </summary>
	public virtual void OnGUI()
	{
		AppObject.gui.update(this);

		if (showHotspots)
		{
			// Chequeo los hotspot
			Component[] hotspotsList =  AppObject.getGameObject("Scenary").GetComponentsInChildren(typeof(ItemInterface));
			foreach (Component hotspotComponent in hotspotsList)
			{
				GameObject myHotspot = hotspotComponent.gameObject;
				// Only hotspots without a renderer, which are otherwise invisible, get a box.
				if (myHotspot.renderer) continue;
				
				Vector3 point = myHotspot.transform.position;
				// Moves left by half the x scale, then 25 right. Example: x 300 with scale 100
				// gives 275.
				point.x = point.x - ( myHotspot.transform.localScale.x/2 )+25;

				Vector3 pos = AppObject.getCamera().camera.WorldToScreenPoint(point);
				// Muy importante!
				pos.y = (Screen.height - pos.y);
				Vector2 guiPos = GUIUtility.ScreenToGUIPoint(pos);
				
				GUI.Box(new Rect(guiPos.x, guiPos.y, 50, 50),"X");
			}
		}
	}
	/*** ACTORS ACCIONES PUBLICAS LLAMADAS DESDE DG ***/
	public virtual void addToQueue(string actorName, string action, Array @params)
	{
		// The params Array is stored by reference; closures built later read it after the entry is
		// shifted.
		Array    newAction = new Array(new object[] {actorName, action, @params}); 
		actionQueue.push(newAction); // Introducirla en la cola actionQueue.
	}
	
	/// <summary>
	/// True only when the scene queue is empty and the hero has no tasks; other actors' tasks are
	/// not counted.
	/// </summary>
	public virtual bool isSistemIdle()
	{
		Actor actor = AppObject.getActor("Heroe");
		bool ok = actionQueue.Count == 0;
		if (ok) ok = actor.totalTasks() == 0;
		return ok; 

	}

	/// <summary>
	/// Dispatches at most one entry per call. Every path returns false except a fadeOut without
	/// "BackgroundFade", and Update ignores the result. An entry whose action matches no branch is
	/// still shifted, so it is dropped silently.
	/// </summary>
	public virtual bool _updateQueue()
	{
		// Tratamiento de la lista que ordena los actores a lanzar scripts.
		if (actionQueue.Count == 0) {
			// A cutscene therefore lasts until the queue drains.
			if (AppObject.gameStatus == GameStatus.CutScene) Heroe.endCutScence();
			return false;
		}
		
		if (_queuePointingTo == string.Empty)
		{
			_queuePointingTo = (string)((Array) actionQueue[0])[0];
		}
		
		Actor currentActor = AppObject.getActor(_queuePointingTo);
		
		if (currentActor.totalTasks() > 0) return false;
		
		// Encima de la pila está la próxima acción del siguiente actor en la lista.
		Array currItem = (Array)actionQueue[0];
		_queuePointingTo = (string)currItem[0];
		currentActor = AppObject.getActor(_queuePointingTo);
		// Params layout differs per action; each branch below reads its own indexes.
		Array itemParams = (Array)currItem[2];
		
		/***  Lanza las acciones  ***/

		if ((string)currItem[1]	== "sayOff") {
			currentActor.sayOff(
							(string)itemParams[0],
							Convert.ToInt32(itemParams[1]),
							(string)itemParams[2],
			                    Convert.ToBoolean(itemParams[3]));
		}
		
		
		// The text goes through ToString, so non-string values are accepted; index 4 is converted
		// to float.
		if ((string)currItem[1]	== "say") {
			currentActor.say(
							itemParams[0].ToString(),
							Convert.ToInt32(itemParams[1]),
							(string)itemParams[2],
							Convert.ToBoolean(itemParams[3]),
							Convert.ToSingle(itemParams[4])
			                 );
		}
		
		if ((string)currItem[1]	== "take") {
			currentActor.take(
							(ItemInterface)itemParams[0],
							itemParams[1],
							(string)itemParams[2]
							);
		}
		
		// Two hero steps: hide the inventory and start the zoom, then stay unfinished while
		// isZooming is truthy.
		if ((string)currItem[1]	== "doZoom") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				if (AppObject.gui.isInventoryOpen()) AppObject.gui.hideInventory(); 
				if (isTrue(itemParams[1])) ((OwnCamera)AppObject.getCamera().GetComponent("OwnCamera")).putZoom(itemParams[0],Convert.ToBoolean(itemParams[1]));
				else ((OwnCamera)AppObject.getCamera().GetComponent("OwnCamera")).putZoom(itemParams[0],false);
				return true;});
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				return  (!isTrue(((OwnCamera)AppObject.getCamera().GetComponent("OwnCamera")).isZooming()));});
		}
		if ((string)currItem[1]	== "startConversation") {
			Heroe.initConversation(Convert.ToInt32(itemParams[0]),Convert.ToInt32(itemParams[1]));
		}
		// Reads only indexes 1 (name) and 2 (value). The `as string` test means only the exact
		// string "unset" clears the variable; any other value is stored as given.
		if ((string)currItem[1]	== "setVar") {
			Debug.Log("Setting var " + itemParams[1]);
			Heroe.addToQueue(
				(Func<bool>)delegate(){ if(itemParams[2] as string == "unset")
					AppObject.setVar((string)itemParams[1],null);
				else 
					AppObject.setVar((string)itemParams[1],itemParams[2]);
				return true;}); }
		// Same call as setState below.
		if ((string)currItem[1]	== "changeSheet") {
				currentActor.changeAnimationSheet((string)itemParams[0],Convert.ToBoolean(itemParams[1]));
		}
		// Starts the clip, then blocks the hero queue until it stops.
		if ((string)currItem[1]	== "playVideo") {
			Video theVideo = AppObject.getVideo();
			Heroe.addToQueue(
				(Func<bool>)delegate(){ theVideo.play(Convert.ToInt32(itemParams[0])); return true;}
				);
			Heroe.addToQueue(
				(Func<bool>)delegate(){ return !theVideo.isPlaying();} 
				);
		}
		if ((string)currItem[1]	== "fadeOut") {
			GameObject tmpBg = AppObject.getGameObject("BackgroundFade");
			// If this return is reached, the entry is never shifted and is seen again on every
			// later frame.
			if (!tmpBg) return true;
			// The object is made fully transparent before SetActive, so it appears at zero
			// opacity.
			float alpha = 0;
			Color itemColor = tmpBg.renderer.material.color;
			itemColor.a = alpha;
			tmpBg.renderer.material.color = itemColor;
			tmpBg.SetActive(true);
			
			// alpha is captured by the closure and grows by 0.05 per call. It reaches 1 after
			// about 20 calls; float rounding in the sum may need a 21st.
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				alpha  += 0.05f;
				itemColor = tmpBg.renderer.material.color;
				itemColor.a = alpha;
				tmpBg.renderer.material.color = itemColor;
				Debug.Log("f " + alpha);
				return (alpha >= 1);
				}
				);
		}
		

		// Deferred through the hero's queue, but it acts on the entry's own actor.
		if ((string)currItem[1]	== "setDirection") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ currentActor.setDirection(itemParams[0],Convert.ToBoolean(itemParams[1])); return true;}
				);
		}
		if ((string)currItem[1]	== "setState") {
				currentActor.changeAnimationSheet((string)itemParams[0],Convert.ToBoolean(itemParams[1]));
		}
		if ((string)currItem[1]	== "look") {
				currentActor.look((string)itemParams[0],Convert.ToBoolean(itemParams[1]));
		}
		if ((string)currItem[1]	== "drop") {
				currentActor.drop((string)itemParams[0]);
		}
		if ((string)currItem[1]	== "goto") {
				// goTo is looked up by name at run time and given the single parameter.
				UnityScript.Lang.UnityRuntimeServices.Invoke(currentActor, "goTo", new object[] { itemParams[0] }, typeof(MonoBehaviour));
		}
		if ((string)currItem[1]	== "setIn") {
				UnityScript.Lang.UnityRuntimeServices.Invoke(currentActor, "setIn", new object[] { itemParams[0] }, typeof(MonoBehaviour));
		}
		
		if ((string)currItem[1]	== "addItem") {
				currentActor.addItem((string)itemParams[0]);
		}
		// Index 0 is the event name, index 1 the Item to click.
		if ((string)currItem[1]	== "doEvent") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				((Item)itemParams[1]).click((string)(itemParams[0]));
				return true;
				}
			);
		}
		
		
		
		// The volumes come as strings; a failed TryParse leaves 0. The name "Music" selects the
		// global music track; any other name is a GameObject with a Sound.
		if ((string)currItem[1]	== "tweenSound") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				float fromVol = 0;
				float toVol = 0;
				float.TryParse((string)itemParams[1],out fromVol);
				float.TryParse((string)itemParams[2],out toVol);
				if ((string)itemParams[0] == "Music")
					AppObject.getGlobalScript().getMusic().volumeTween(fromVol,toVol);
				else
					((Sound)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(Sound))).volumeTween(fromVol,toVol);
				return true; });
		}
		if ((string)currItem[1]	== "wait") {
			currentActor.wait(Convert.ToInt32(itemParams[0]));
		}
		// Split into two steps so the current track ends before the named object's Sound starts.
		if ((string)currItem[1]	== "changeMusic") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				AppObject.getGlobalScript().getMusic().endSound();
				return true; });
			
			
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				GameObject tmpGO = AppObject.getGameObject((string)itemParams[0]);
				Debug.Log("***" + itemParams[0]);
				Debug.Log("***" + tmpGO);
				AppObject.getGlobalScript().playMusic((Sound)tmpGO.GetComponent(typeof(Sound)));
				return true; });
		}
		
		if ((string)currItem[1]	== "changeAmbient") {
			
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				AppObject.getGlobalScript().getBackground().endSound();
				return true; });

			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
					GameObject tmpGO = AppObject.getGameObject((string)itemParams[0]);
					Debug.Log("***" + itemParams[0]);
					Debug.Log("***" + tmpGO);
					AppObject.getGlobalScript().playBackground((Sound)tmpGO.GetComponent(typeof(Sound)));
					return true; });
		}
		
		// Same call as callScript, but deferred through the hero's queue instead of run at once.
		if ((string)currItem[1]	== "executeScript") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				AppObject.getGameObject((string)itemParams[0]).GetComponent((string)itemParams[1]).SendMessage((string)itemParams[2]);
				return true;}
				);
		}
		
		if ((string)currItem[1]	== "cursor") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ AppObject.setCursor((string)itemParams[0]); return true;}
				);
		}
		
		if ((string)currItem[1]	== "setIcon") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
					((ItemInterface)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(ItemInterface))).getItem().setMouse((string)itemParams[1]); return true;}
				);
		}
		
		// Index 0 is the object name, 1 the animation, 2 the idle-reset flag and 3 the blocking
		// flag. Actor is tried before ItemInterface; when neither exists, the step returns false
		// and stays unfinished.
		if ((string)currItem[1]	== "animation") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ 
				Debug.Log("Busco " + itemParams[0]);
				if (AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(Actor)))
				{
					Debug.Log("Entro en Actor ");
					((Actor)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(Actor))).getAnimationController().playAnimation((string)itemParams[1]);
					Debug.Log("Devuelvo true");
					return true; 
				}
				
				if (AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(ItemInterface)))
				{
					Debug.Log("Entro en Item");
					((ItemInterface)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(ItemInterface))).getItem().getAnimationController().playAnimation((string)itemParams[1]);
					return true;
				}
				
				return false;
				}
				);
			
			//Bloquea hasta el final de la animación
			if (isTrue(itemParams[3]))
			{
				Heroe.addToQueue(
					(Func<bool>)delegate(){ 
					if (AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(Actor)))
					{
						return ((Actor)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(Actor))).getAnimationController().isAnimationComplete() ;
					}
					else if (AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(ItemInterface)))
					{
						return ((ItemInterface)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(ItemInterface))).getItem().getAnimationController().isAnimationComplete() ;
					}
					return false;}
					);
				// reinicio el actor a idle si hace falta para devolver el control en el punto original.
				if (Equals(itemParams[2], true))
				{
					Heroe.addToQueue(
						(Func<bool>)delegate(){ 					
						GameObject theHeroe = AppObject.getGameObject((string)itemParams[0]);
						((Actor)theHeroe.GetComponent(typeof(Actor))).setIdle();
						return true;}
						);
				}
			}
		}
		
		if ((string)currItem[1]	== "changeImage") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ ((ItemInterface)((GameObject)itemParams[0]).GetComponent(typeof(ItemInterface))).getItem().changeImage((string)itemParams[1]); return true;}
				);
		}
		
		if ((string)currItem[1]	== "sound") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				Debug.Log("Cargando sonido " + "Sounds/" + itemParams[1] + " (" + itemParams[0] + ")");
				AudioSource theSound = (AudioSource)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(AudioSource));
				theSound.enabled = true;
				theSound.clip = (AudioClip)Resources.Load("Sounds/" + itemParams[1]);
				Debug.Log(theSound.clip);
				theSound.Play();
				return true;}
				);
			// Index 1 is loaded from Resources "Sounds/"; "door" would load Sounds/door. Only a
			// boxed true at index 2 adds the wait-until-silent step.
			if (Equals(itemParams[2], true))
			{
				Heroe.addToQueue(
					(Func<bool>)delegate(){ 
					
					AudioSource theSound = (AudioSource)AppObject.getGameObject((string)itemParams[0]).GetComponent(typeof(AudioSource));
					if (!theSound.isPlaying) return true; else return false; }
					);
			}
		}
		
		if ((string)currItem[1]	== "startCutscene") {
			Heroe.startCutScence();
		}
		
		if ((string)currItem[1]	== "enableWaypoints") {
			Heroe.enableWaypoints((string)itemParams[0]);
		}
		
		if ((string)currItem[1]	== "disableWaypoints") {
			Heroe.disableWaypoints((string)itemParams[0]);
		}
		
		if ((string)currItem[1]	== "callScript") {
			Debug.Log(itemParams[0]);
			Debug.Log(itemParams[1]);
			Debug.Log(itemParams[2]);
			AppObject.getGameObject((string)itemParams[0]).GetComponent((string)itemParams[1]).SendMessage((string)itemParams[2]);
		}
		
		if ((string)currItem[1]	== "endCutscene") {
			Heroe.endCutScence();
		}
		
		if ((string)currItem[1]	== "redim") {
			Heroe.redim((string)itemParams[0],Convert.ToInt32(itemParams[1]));
		}
		
		// The optional fade lowers LuzGeneral by 0.05 per call, about 20 calls from 1.0. The auto
		// save is queued before the scene change so it records the current scene.
		if ((string)currItem[1]	== "changeScene") {
			//SI ES FADEOUT.
			if (isTrue(itemParams[1]))
				Heroe.addToQueue(
					(Func<bool>)delegate(){ 
					
					float theLight = ((Light)AppObject.getGameObject("LuzGeneral").GetComponent(typeof(Light))).intensity;
					
					if (theLight > 0)
					{
						((Light)AppObject.getGameObject("LuzGeneral").GetComponent(typeof(Light))).intensity = theLight-0.05f; 
						return false; 
					}
					return true;}
					);
			
			
			Heroe.addToQueue(
				(Func<bool>)delegate(){ AppObject.saveGame("auto"); return true;}
				);
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				AppObject.ChangeScene((string)itemParams[0]);
				return true;}
				);
		}
		
		// Sets z to -200 along with the flag; activeResize below clears only the flag and leaves
		// z.
		if ((string)currItem[1]	== "ignoreResize") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				int z = -200;
				Actor theActor = AppObject.getActor((string)itemParams[0]);
				Vector3 position = theActor.transform.position;
				position.z = z;
				theActor.transform.position = position;
				theActor.ignoreResize = true;
				return true; }
				);
		}
		
		if ((string)currItem[1]	== "activeResize") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){ AppObject.getActor((string)itemParams[0]).ignoreResize = false; return true;}
				);
		}
		
		if ((string)currItem[1]	== "hide") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				GameObject somethig = AppObject.getGameObject((string)itemParams[0]);
				// A missing object counts as done rather than holding the queue.
				if (!somethig) return true;
				somethig.SetActive(false);
				
				return true;}
				);
			
		}
		
		if ((string)currItem[1]	== "disable") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){
				GameObject something = AppObject.getGameObject((string)itemParams[0]);
				((ItemInterface)something.GetComponent(typeof(ItemInterface))).getItem().disable();
				return true;}
				);
		}
		if ((string)currItem[1]	== "hideMouse") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){AppObject.showCursor(false);return true;}
			);
		}
		// The selected cursor is restored in a later step than the one that shows the cursor.
		if ((string)currItem[1]	== "showMouse") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){Debug.Log("SHOW CURSRO"); AppObject.showCursor(true);return true;}
			);
			Heroe.addToQueue(
				(Func<bool>)delegate(){Debug.Log("SHOW CURSRO 2"); AppObject.setCursor(AppObject.selectedCursor); return true;}
				);
		}		

		
		if ((string)currItem[1]	== "show") {
			Heroe.addToQueue(
				(Func<bool>)delegate(){

						// Enumerating the transform also visits inactive children, so hidden
						// objects can be found. With no match the step returns false and stays
						// unfinished.
						foreach (Transform @object in AppObject.getGameObject("Scenary").transform)
						{
							if (@object.name == (string)itemParams[0]) {
								@object.gameObject.SetActive (true);
								return true;
							}
						}
					

				return false;
				
			}
				);
		}
	
		// Only the head is removed, after its actions are started or queued.
		actionQueue.Shift();
			
		return false;

	}
	
	/// <summary>
	/// Clears only the scene queue; the hero's queue and _queuePointingTo are left as they are.
	/// </summary>
	public virtual void emptyQueue()
	{
		actionQueue.Clear();
	}
	

	/// <summary>
	/// Does nothing when nothing was hovered. Otherwise it sends exit to the last object's
	/// Actionable, or the default exit when that object or component is gone, and forgets it.
	/// </summary>
	public virtual void _noHitDetected()
	{
		if (!string.IsNullOrEmpty(_lastObject))
		{
			if (isTrue(AppObject.getGameObject(_lastObject))) 
				if (AppObject.getGameObject(_lastObject).GetComponent(typeof(Actionable))) ((Actionable)AppObject.getGameObject(_lastObject).GetComponent(typeof(Actionable))).EventOnMouseExit();
				else Actionable.DefaultEventOnMouseExit();
			else Actionable.DefaultEventOnMouseExit();
			_lastObject = null;
		}
	}
	
	public virtual void _checkHit()
	{
		// Hover and click work only while Playing, so menus, conversations and cutscenes block
		// them.
		if (AppObject.gameStatus != GameStatus.Playing) return;
		
		RaycastHit hit;
		hit = new RaycastHit();
		// 1<<8 = 256; inverting it makes the ray hit every layer except layer 8.
		int layerMask = 1 << 8;
		layerMask = ~layerMask;
		
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity,layerMask)) 
		{
			if (hit.transform.GetComponent(typeof(Actionable)))
			{
				if (hit.collider.name != _lastObject) ((Actionable)hit.transform.GetComponent(typeof(Actionable))).EventOnMouseEnter();
				
				if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
				{
					// Clicks on hotspots are accepted only when no scripted action is pending; the
					// hero's queue is then cleared before the over event runs.
					if (actionQueue.Count == 0)
					{
						emptyQueue();
						AppObject.getActor("Heroe").emptyQueue();
						((Actionable)hit.transform.GetComponent(typeof(Actionable))).EventOnMouseOver();
					}
				}
				_lastObject = hit.collider.name;
			}
			else _noHitDetected();
			
		} else {
			_noHitDetected();
		}
	}
	
	/*** ANALISIS DE FRECUENCIA ***/
	public virtual void AnalyzeSound()
	{
		// samples, spectrum and fSample are set in Start.
		AudioListener.GetOutputData(samples, 0); // Capturo el output
		
		int i;
		i = 0;
		float sum= 0; // Suma del RMS
		// 2 valores: 1 - Nivel de ganancia; 2 - suma de sample * sample
		// RMS
		for (;i<qSamples;i++) sum = sum + samples[i]*samples[i]; // raiz cuadrada de la suma / samples = rms
		
		// Example: every sample at 0.1 gives rms 0.1, which is 0 dB with refValue 0.1.
		rmsValue = Mathf.Sqrt(sum/qSamples);
		dbValue = 20*Mathf.Log10(rmsValue / refValue);
		// Silence gives log10(0), minus infinity, so the value is floored at -160.
		if (dbValue < -160) dbValue = -160;
		
		// FFT Pitch
		AudioListener.GetSpectrumData(spectrum,0,FFTWindow.BlackmanHarris);
		
		float maxV = 0;
		int maxN = 0;
		i = 0;
		for (;i<qSamples;i++)
		{
			// Keeps the largest bin above threshold; if none qualifies, maxN stays 0 and the pitch
			// is 0.
			if (spectrum[i] <= maxV || spectrum[i] <= threshold) continue;
			maxV = spectrum[i];
			maxN = i;
		}
		
		float freqN = maxN; // encontrar el pitch exacto
		// Refines the peak with its neighbours' ratios; skipped at either edge, where a neighbour
		// is missing.
		if ((maxN > 0) && (maxN < (qSamples-1)))
		{
			float dL = spectrum[maxN-1]/spectrum[maxN];
			float dR = spectrum[maxN+1]/spectrum[maxN];
			freqN = freqN + 0.5f*(dR*dR-dL*dL);
		}
		
		// Each bin spans (rate/2)/qSamples Hz. At 48000 Hz with 1024 bins that is 23.4375 Hz, so
		// bin 10 is 234.375 Hz.
		pitchValue = freqN * (fSample/2) / qSamples;  // convertir a pitch
		
		
		Debug.Log("RMS: " + rmsValue.ToString("F2")+ " (" + dbValue.ToString("F1") + " dB)\n"+"Pitch: " + pitchValue.ToString("F0") + " Hz");
	}
	public virtual void Update()
	{			
		AppObject.destroySounds();
		// Runs once. When a load is pending, it clears the "loading" flag, places the hero at the
		// saved position and rescales it for the background.
		if (!start) // Solo al principio
		{
			// Situo
			if (isTrue(AppObject.getVar("loading"))) 
			{
				AppObject.setVar("loading",null);
				GameObject tmpActor = AppObject.getGameObject("Heroe");
				Hashtable actorsPosition = AppObject.getSaveVars();
				tmpActor.transform.position = (Vector3)actorsPosition["actorPosition"];
				((Actor)tmpActor.GetComponent(typeof(Actor)))._redimByBackground();
			}
			start = true;
		}
		// A click while any actor talks with skipText on ends the text and returns, so that click
		// does nothing else this frame. The "Mendigo" actor in "ExplanadaCaravana" is skipped
		// while "mendigoTosiendo" is set.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
		{
			Actor[] actors = FindObjectsOfType(typeof(Actor)) as Actor[];
			foreach (Actor theActor in actors)
			{
				if (theActor.gameObject.name == "Mendigo"
				    && isTrue(AppObject.getVar("mendigoTosiendo"))
				    && Application.loadedLevelName == "ExplanadaCaravana")
					continue;
				
				if (theActor.getStatus() == ActorStatus.Talking && AppObject.skipText)
				{
					theActor.forceTextEnd();
					return;
				}
			}
		}
		// Salir del inventario con botón derecho del ratón
		if (Input.GetMouseButtonDown(1) && AppObject.itemSelected != null)
		{
			AppObject.unselectItem();
		}
		else 
		{
			// Queue first, then hover and click, then conversation, then walking; a hotspot click
			// sets hoverHotspot and keeps the walk below from firing.
			_updateQueue();
			_checkHit();
			
			if (AppObject.gameStatus == GameStatus.Conversation)
			{
				AppObject.conversation.update();
			}
			
			if (Input.GetMouseButtonDown(0) && !AppObject.hoverHotspot)
			{
				// Walking needs Playing and a walkable pixel. It clears both queues so the walk
				// replaces any pending script. The red line shows for 5 seconds in the Scene view.
				if (backgroundPointer.isWalkable((int)Input.mousePosition.x,(int)Input.mousePosition.y) 
				    && AppObject.gameStatus == GameStatus.Playing)
				{
					emptyQueue();
					Heroe.emptyQueue();
					Debug.DrawLine (new Vector3(Heroe.transform.position.x, Heroe.transform.position.y,0), 
					                Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,Camera.main.nearClipPlane)),
					                Color.red,5,false);
					Heroe.goTo((int)Input.mousePosition.x,(int)Input.mousePosition.y);
				}
			}
			
			// ***** VOLVER AL MENÚ
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				// Escape is ignored in these two levels. With a non-standard cursor it only drops
				// the item. Otherwise it toggles between Menu and Playing and leaves other
				// statuses unchanged.
				if (Application.loadedLevelName == "Start") return;

				if (Application.loadedLevelName == "EscenaDemo") return;

				if (AppObject.selectedCursor != "standard") {
					AppObject.unselectItem();
					return;
				}

				if (AppObject.gameStatus == GameStatus.Menu)
				{
					AppObject.setGameStatus(GameStatus.Playing);
				}
				else if (AppObject.gameStatus == GameStatus.Playing)
				{
					AppObject.setGameStatus(GameStatus.Menu);
				}
			}
			
			// Middle button or space toggles the inventory, only while Playing and never in
			// "EscenaDemo".
			if (Input.GetMouseButtonDown(2) || Input.GetKeyDown("space")){
				if (AppObject.gameStatus == GameStatus.Playing)
				{
					if (Application.loadedLevelName == "EscenaDemo") return;
					
					if (AppObject.gui.isInventoryOpen()) AppObject.gui.hideInventory(); else AppObject.gui.showInventory();
				}
			}
		}

	}
	
	public virtual void Main()
	{
	}

	/// <summary>
	/// Truthiness for loosely typed values. Null is false, a bool is itself, a Unity object uses
	/// Unity's bool conversion (a destroyed object is false), and a string is true when non-empty;
	/// anything else, even 0, is true.
	/// </summary>
	private static bool isTrue(object value)
	{
		if (value == null) return false;
		if (value is bool) return (bool)value;
		if (value is UnityEngine.Object) return (UnityEngine.Object)value;
		if (value is string) return ((string)value).Length > 0;
		return true;
	}
}
