/*
 * Drives one car. feedActions gathers key, touch-pointer and auto-cruise input into the shared
 * actions record. executeActions turns those actions into forward and turn speeds held in fore and
 * turn, and moveGameObject applies the speeds to the transform. updateStates probes the ground and
 * bumpers with raycasts and rates the driving style from drift samples. updateZielStrasse picks a
 * road ahead and places a target marker there. The marker's sideways offset from the car feeds
 * drift, which steers auto cruise and sets the style rating.
 */
using UnityEngine;


public class AutoController : MonoBehaviour {
	//// FIELDS START ////
	
	public					GameObject 		gob;
	public					int				id;
	
	public					bool   			autoCruise;
	public					bool  			headLights;
	public					int				weaponChosen;
	
	
	
	private					Light  			headLight;

	public 					AutoShadows		shadows;
	
	//// secret weapon start ////
	public AudioSource carsound;
	public AudioSource carsound1;
	public Shooting[] shoot;
	public GameObject healthBar;
	public GameObject imagetodelet;
	public Pathscript pathsave;
	
	//// secret weapon end ////
	public Movment dinomovment;
	public AudioClip[] sounds;
	public int numberOfKills;
	
	public Pathscript path;
	
	private StrassenKarte	karte;
	
	public	 AutoMotion			fore = new AutoMotion();
	public	 AutoMotion			turn = new AutoMotion();
	public	 AutoPositions		positions = new AutoPositions();
	public	 AutoDirection		direction = new AutoDirection();
	public	 AutoDriving		driving   = new AutoDriving();
	public	 AutoContacts		contacts  = new AutoContacts();
	public	 AutoWheelObjects	wheels    = new AutoWheelObjects();
	public	 AutoZiel			ziel = new AutoZiel();
	public	 AutoActions		actions = new AutoActions();
	/// <summary>
	/// Tracks whether imagetodelet is shown; keyN flips it.
	/// </summary>
	private  bool   seearows = true;
	/// <summary>
	/// The position after the last move, so animateWheels can measure how far the car travelled.
	/// </summary>
	private	 Vector3			position0 = Vector3.zero;
	
	/// <summary>
	/// Collects samples of how far the target marker lies to the car's side, averaged every half
	/// second.
	/// </summary>
	private	 AutoZielDrift		drift = new AutoZielDrift();
	
	public   AutoCenterMass		centerMass = new AutoCenterMass();
	
	public   AutoBanner			banner = new AutoBanner();
	

	//// FIELDS END ////
	
	void Awake(){
		 gob = this.gameObject;
	}
	
	void Start () {
		banner.initialize(this);
		
		position0	= gob.transform.position;
		headLight 	= gob.transform.FindChild("Komplex/LichtQuelle").gameObject.GetComponent<Light>();
		
		if(carsound != null){
			carsound.Play ();
		}
	}
	/// <summary>
	/// Reads the rigidbody's current centre of mass, so repeated calls compound.
	/// </summary>
	public void tweakCenterOfMass(AutoCenterMass cm){
		Rigidbody       rb    = gob.GetComponentInParent<Rigidbody>();
		Vector3         com0  = rb.centerOfMass;
		// Per axis the result is com0 * scale + shift. For example, y 0.5 with scale 0.5 and shift
		// -0.1 gives 0.15.
		Vector3         com1  = new Vector3(	
		                                com0.x * cm.scale.x + cm.shift.x, 
		                                com0.y * cm.scale.y + cm.shift.y, 
		                                com0.z * cm.scale.z + cm.shift.z);
		rb.centerOfMass      = com1;
		
		centerMass.shift     = cm.shift;
		centerMass.scale     = cm.scale;
		centerMass.myOld     = com0.ToString("0.000");
		centerMass.myNew     = com1.ToString("0.000");
	}
	
	
	/// <summary>
	/// Needs an object named "Fahrziele" to parent the marker under.
	/// </summary>
	public void createZiel(GameObject zielPrefab, Color color){
		ziel.marke 		      = Instantiate(zielPrefab) as GameObject;
		ziel.marke.name 	  = gob.name + "Ziel";
		ziel.marke.transform.parent = GameObject.Find("Fahrziele").transform;
		
		// The prefab must contain at least two mesh renderers; only the first two are recoloured.
		MeshRenderer[] mr	  = ziel.marke.GetComponentsInChildren<MeshRenderer>();
		mr[0].material.color  = color; // komplex
		mr[1].material.color  = color;
	}
	
	
	public void handout(StrassenKarte sk, ThreeLiners threels){
		karte	  = sk;
		banner.handout(threels);
	}




	public void updateShadowSprites(){
		shadows.s1.updateSprite(gob);
		shadows.s2.updateSprite(gob);
	}
	public void initShadowSprites(bool useShadow){
		shadows.s1.initSprite(transform.FindChild("Schatten/S1").gameObject, useShadow);
 		shadows.s2.initSprite(transform.FindChild("Schatten/S2").gameObject, useShadow);
	}

	/// <summary>
	/// Contacts are 1 or 0 flags stored in Vector2s: x is front and y is rear.
	/// </summary>
	public void updateStates(){
		bool	hit;
		Ray     ray;
		RaycastHit	hit0;

		Transform  t   = gob.transform;
		
		// wheels contacts
		ray		= new Ray( 	t.position + t.up * 0.1f + t.forward * positions.wheel.x, -t.up );
		hit = Physics.Raycast(ray, out hit0, 0.30f);
		contacts.wheel.x    = hit ? 1 : 0;

		ray		= new Ray( 	t.position + t.up * 0.1f + t.forward * positions.wheel.y, -t.up );
		hit = Physics.Raycast(ray, out hit0, 0.30f);
		contacts.wheel.y    = hit ? 1 : 0;
		
		// bumper contacts
		ray		= new Ray( 	t.position + t.up * 0.350f, t.forward );
		// Bumper hits count only on layers numbered at or above Layers.Structure.
		hit = Physics.Raycast(ray, out hit0, positions.bumper.x + 0.16f);
		contacts.bumper.x   = hit ? hit0.collider.gameObject.layer >= Layers.Structure ? 1 : 0 : 0;
		
		ray		= new Ray( 	t.position + t.up * 0.350f, -t.forward );
		// The rear offset bumper.y is negated for the ray length, so it is expected to be
		// negative.
		hit = Physics.Raycast(ray, out hit0, -positions.bumper.y + 0.1f);
		contacts.bumper.y   = hit ? hit0.collider.gameObject.layer >= Layers.Structure ? 1 : 0 : 0;

		// shadows
		updateShadowState(shadows.s1, t);
		updateShadowState(shadows.s2, t);
		
		// analyze driving style
		fahrweiseBewerten();
		fahrweiseAnpassen();
		
		// apply other factors
		if(headLights != headLight.enabled){
			headLight.enabled = headLights;
		}
	
	}
	/// <summary>
	/// Also sets the engine pitch here, as speed / 5. For example, speed 5 gives pitch 1.
	/// </summary>
	private void updateShadowState(AutoShadow shadow, Transform t){
		if(carsound != null){
			carsound.pitch = fore.speed/5f;
		}
		Ray			ray;
		RaycastHit	hit0;
		// Casts straight down up to 4 units from the shadow's forward offset; hits on Layers.Car
		// do not count as ground.
		ray			= new Ray( t.position + Vector3.up * 0.1f + t.forward * shadow.pos.z, Vector3.down );
		bool		hit = Physics.Raycast(ray, out hit0, 4.0f);
		shadow.grndHit  = false;

		if(hit){
			shadow.grndHit     =  hit0.collider.gameObject.layer != Layers.Car;
			shadow.grndPoint   =  hit0.point;
			shadow.grndNormal  =  hit0.normal;
		}
	}

	/// <summary>
	/// Runs its body once per half-second window. avg1 is the mean drift of the window, and curving
	/// is that mean and its change from the last window, both times 1000 and rounded.
	/// </summary>
	private void  fahrweiseBewerten(){
		if(Time.time - drift.time >= 0.5f){
			drift.time   = Time.time;
			drift.avg0   = drift.avg1;
			drift.avg1   = drift.count == 0 ? 0 : drift.sum/drift.count;
			drift.sum    = 0f;
			drift.count  = 0;
			
			driving.curving.x  = Mathf.Round(drift.avg1 * 1000);
			driving.curving.y  = Mathf.Round((drift.avg1 - drift.avg0)* 1000);
			
			float	dchange      = Mathf.Abs(driving.curving.y);
			// A change of 50 gives quality 1, and 20 gives 0. A current drift above 0.15 overrides
			// either to 3.
			if(dchange > 100.0f)   driving.quality = 2;
			if(dchange <= 100.0f)  driving.quality = 1;
			if(dchange <=  30.0f)  driving.quality = 0;
			if(drift.now > 0.150f) driving.quality = 3;
			
			switch(driving.quality){
			case 0: driving.qualityInfo = "0 / Ruhige Fahrt";
				break;
			case 1: driving.qualityInfo = "1 / Engere Kurve";
				break;
			case 2: driving.qualityInfo = "2 / Wilde Fahrt";
				break;
			case 3: driving.qualityInfo = "3 / Biege Ab";
				break;
			}
			
			// calmSince grows by 0.5 per window and resets to 0 once the change exceeds 60, so it
			// counts seconds of calm driving.
			driving.calmSince    += 0.5f;
			if(dchange > 60.0f) driving.calmSince  = 0;
			
			if(direction.favored < 0)  direction.favoredInfo = "-1 / < / Tendenz Links";
			if(direction.favored == 0) direction.favoredInfo = "0 / | / Folge Der Strasse";
			if(direction.favored > 0)  direction.favoredInfo = "+1 / > / Tendenz Rechts";
		}
	}
	/// <summary>
	/// After 4 calm seconds, with cruise on and changes allowed, it picks a new favoured turn: left
	/// and right each come up 1 time in 4, and straight 2 times in 4.
	/// </summary>
	private void  fahrweiseAnpassen(){
		if(autoCruise & direction.canChange & driving.calmSince >= 4.0f){
			driving.calmSince = 0;
			int 				irand = Random.Range (0,4);
			
			if(irand == 0) direction.favored = -1;
			if(irand == 1) direction.favored =  0;
			if(irand == 2) direction.favored =  0;
			if(irand == 3) direction.favored =  1;
		}
	}
	
	
	/// <summary>
	/// Only the car whose id matches id_selected takes key and pointer input. Any car with
	/// autoCruise also steers itself, on top of that input.
	/// </summary>
	public void feedActions(int id_selected, AutoActions aa, AutoPointer ap, Camera mainCam, Camera guiCam, GuiSpeedometer sm){
		// Starts each frame from cleared actions, so the key flags below are ORed into fresh
		// values.
		actions.clear();
		
		updateZielAbweichung();
		
		clearMotions(ap);
		
		if(id == id_selected){
			feedKeyInputActions(aa);
			updatePointerPos(ap, aa, mainCam, guiCam);
			addPointerActions(ap, mainCam, guiCam);
			synchronizeForeSpeeds(ap, sm);
		}
		
		if(autoCruise){
			feedAutoCruiseActions();
		}
	}
	
	
	/// <summary>
	/// PositiveInfinity means "no speed aim". Clearing agile lets dampMotion slow the car unless
	/// some input sets agile again this frame.
	/// </summary>
	private void clearMotions(AutoPointer ap){
		fore.speedAim = float.PositiveInfinity;
		fore.agile    = false; 
		ap.speedAim   = float.PositiveInfinity;
		turn.agile    = false; 
	}
	
	private void updateZielAbweichung(){
		if(ziel.strasse == null){
			return;
		}
		Vector3 vctZiel   = ziel.marke.transform.position - gob.transform.position;
		// The dot of the car's right axis with the unit direction to the marker lies between -1
		// and 1, and is positive when the marker is to the right.
		float	drift0 	  = Vector3.Dot(gob.transform.right, vctZiel.normalized);
		drift.now         = drift0;
		drift.sum		 += drift0;
		drift.count		 += 1;
	}


	private void feedKeyInputActions(AutoActions aa){
		actions.keyUp.down  = actions.keyUp.down | aa.keyUp.down;
		actions.keyDn.down  = actions.keyDn.down | aa.keyDn.down;
		actions.keyLt.down  = actions.keyLt.down | aa.keyLt.down;
		actions.keyRt.down  = actions.keyRt.down | aa.keyRt.down;
		actions.keyA .down  = actions.keyA .down | aa.keyA .down;
		actions.keyL .down  = actions.keyL .down | aa.keyL .down;
		actions.keyR .down  = actions.keyR .down | aa.keyR .down;
		actions.keyC .down  = actions.keyC .down | aa.keyC .down;
		actions.keyN .down  = actions.keyN .down | aa.keyN .down;
	}

	/// <summary>
	/// The car accelerates only while the marker is within roughly 53 degrees of straight ahead
	/// (|drift| &lt; 0.6). The steering added grows with drift. For example, drift 0.1 with
	/// turn.limit.y 90 adds 14.4 to turnAuto.
	/// </summary>
	private void feedAutoCruiseActions(){
		if(ziel.strasse == null) return;
		
		float 	dnow	     = Mathf.Abs(drift.now);
		
		if( dnow < 0.60f)	
			actions.keyUp.down = true;
		if( dnow > 0.00f)	
			actions.turnAuto  += drift.now * turn.limit.y * 1.6f;
	}

	/// <summary>
	/// Builds the on-screen joystick. ap.car holds the car's screen point plus two marker points,
	/// and ap.joy holds the anchor (s0), the touch point (s1) and the arrow (s2).
	/// </summary>
	private void updatePointerPos(AutoPointer ap, AutoActions aa, Camera mainCam, Camera guiCam){
		
		ap.down     = aa.nav.down;
		ap.hold     = aa.nav.hold;
		ap.show     = aa.nav.down | aa.nav.hold;
		
		if(ap.show){
			Vector3	t  = gob.transform.position + Vector3.up * 0.25f; 
			Vector3 vt = mainCam.WorldToScreenPoint(t);
						
			Vector3	vx, vy;
			// Uses the camera-local x and z of the car's forward as a screen direction vx. vy is
			// vx turned a quarter turn clockwise.
			Vector3 forward0 = mainCam.transform.worldToLocalMatrix.MultiplyVector(gob.transform.forward);
			vx		= new Vector3(forward0.x,   forward0.z,  0f).normalized;
			vy		= new Vector3(forward0.z,  -forward0.x,  0f).normalized;

			ap.car.s0 = vt;
			// The marker points sit 5% of the screen height away from the car's screen point.
			ap.car.s1 = vt + vx * Screen.height * 0.05f;
			ap.car.s2 = vt + vy * Screen.height * 0.05f;
			
			if(ap.down){
				ap.down   = false;
				// On press, the anchor is placed range pixels from the touch point along vx.
				ap.joy.s0 = aa.nav.spos + vx * ap.range;
				ap.joy.s2 = aa.nav.spos + vx * ap.range;
			}
			if(ap.hold){
				ap.joy.s1 = aa.nav.spos;
				// fixPointerPos must run before the arrow angle, which is measured from the
				// clamped anchor.
				fixPointerPos(ap, mainCam, guiCam);
				
				// gui-arrow
				float	vdx  = (ap.joy.s1.x - ap.joy.s0.x);
				float	vdy  = (ap.joy.s1.y - ap.joy.s0.y);
				// Atan2 gives the screen angle of the touch relative to the anchor; the extra 90
				// degrees aligns the arrow sprite.
				float	vr   = Mathf.Atan2(vdy, vdx) * 180 / Mathf.PI + 90;
				ap.joy.g2.transform.eulerAngles = new Vector3(0, 0, vr);
			}
		}
		
		// When the pointer is hidden, every marker goes to the world origin.
		ap.joy.g0.transform.position = ap.show ? screenPosToGui(ap.joy.s0, mainCam, guiCam) : Vector3.zero;
		ap.joy.g1.transform.position = ap.show ? screenPosToGui(ap.joy.s1, mainCam, guiCam) : Vector3.zero;
		ap.joy.g2.transform.position = ap.show ? screenPosToGui(ap.joy.s2, mainCam, guiCam) : Vector3.zero;
		ap.car.g0.transform.position = ap.show ? screenPosToGui(ap.car.s0, mainCam, guiCam) : Vector3.zero;
		ap.car.g1.transform.position = ap.show ? screenPosToGui(ap.car.s1, mainCam, guiCam) : Vector3.zero;
		ap.car.g2.transform.position = ap.show ? screenPosToGui(ap.car.s2, mainCam, guiCam) : Vector3.zero;

		
	}
	/// <summary>
	/// Keeps the anchor between vc and vf pixels from the touch point, moving it along the same
	/// line. For example, range 100 and scale 1 give vc ≈ 47.1 and vf ≈ 219.0, so a 20-pixel drag
	/// pushes the anchor out to 47.1.
	/// </summary>
	private void fixPointerPos(AutoPointer ap, Camera mainCam, Camera guiCam){		
		Vector3   	vn = (ap.joy.s0 - ap.joy.s1).normalized;
		float    	vd = Vector3.Distance(ap.joy.s0, ap.joy.s1);
		float       vc = ap.range/(ap.scale * 0.68f) - ap.range;
		float       vf = ap.range + ap.range/(ap.scale * 0.84f);
		if(vd < vc){
			ap.joy.s0 = ap.joy.s1 + vn * vc;
			ap.joy.s2 = ap.joy.s0;
		}
		if(vd > vf){
			ap.joy.s0 = ap.joy.s1 + vn * vf;
			ap.joy.s2 = ap.joy.s0;
		}
		
	}
	
	private Vector3 screenPosToGui(Vector3 spos, Camera mainCam, Camera guiCam){
		Vector3 t;
		t = mainCam.ScreenToViewportPoint(spos);
		// A z of 1 places the point one unit in front of the GUI camera.
		t.z     = 1;
		t = guiCam.ViewportToWorldPoint(t);
		return t;		
	}
	
	/// <summary>
	/// vdir points from the touch to the anchor. Its component along the car's sideways screen
	/// direction adds steering, and its length sets a speed aim.
	/// </summary>
	public void addPointerActions(AutoPointer ap, Camera mainCam, Camera guiCam){
		if(ap.hold){
			ap.hold			   = false;	
			Vector2		vdir   = -(ap.joy.s1 - ap.joy.s0);
			
			Vector2		v1	   = ap.car.s2 - ap.car.s0;
			float		d	   = Vector3.Dot(v1.normalized, vdir.normalized);
			float		da	   = Mathf.Abs(d);
			if(da > 0.0){
				actions.turnAuto += d * turn.limit.y * 1.0f;
				turn.agile = true;
			}
			
			if(Game.Controls.fingersUsed == 1){
				float  vma     = vdir.magnitude;
				// vari compares the drag length with 24% of the screen height. Within 5% of that
				// length no aim is set. For example, at height 1000 a length of 180 gives vari
				// 0.75, so the aim is 0.6 of the forward limit; shorter drags aim faster, capped
				// at the full limit.
				float  vr      = Screen.height  * 0.24f;
				float  vari    = vma / vr;
				float  ptagres = 0f;
				if(Mathf.Abs(vari - 1f) >= 0.05f){
					if(vari < 1f){
						ptagres  = Mathf.Clamp01((1f - vari) * 2.4f);
						ap.speedAim = fore.limit.y * ptagres;
					}
					else {
						// Drags longer than the reference aim backwards, scaled from limit.x.
						ptagres  = Mathf.Clamp01((vari - 1f) * 2.4f);
						ap.speedAim = fore.limit.x * ptagres;
					}
				} 					
			}
		}		
	}
	
	
	
	/// <summary>
	/// A pointer aim takes precedence over the speedometer aim. The speedometer works in units ten
	/// times fore.speed, so fore.speedAim 3 shows as 30.
	/// </summary>
	public void synchronizeForeSpeeds(AutoPointer ap, GuiSpeedometer sm){
		bool  tp  = ap.speedAim != float.PositiveInfinity;
		bool  ts  = sm.speedAim != float.PositiveInfinity;
		
		Game.Controls.fingersUsed = 1;
		
		if(Game.Controls.fingersUsed == 1){
			if( tp){
				fore.speedAim = ap.speedAim;
				fore.agile    = true;
				sm.speedAim   = fore.speedAim * 10f;
			}
			if(!tp &  ts){
				fore.speedAim = sm.speedAim  / 10f;
				fore.agile    = true;
			}
		}
		if(Game.Controls.fingersUsed == 2){
			if(ts){
				fore.speedAim = sm.speedAim  / 10f;
				fore.agile    = true;
			}
		}
		sm.speedAc     = fore.speed * 10f;
	}
	
	
	public void updateBanner(Camera mcam){
	}
		
	
	
	/////////////////////////////////////
	////// ACTIONS
	/////////////////////////////////////
	
	
	private float	accelerate(float speed, float spmax, float delta){
		// Returns the speed increment for one call, scaled to a 60 fps frame. With the same sign,
		// the relative gap is capped at 0.4. For example, speed 2 toward 5.05 with delta 0.04 adds
		// 5.05 × 0.04 × 0.4 ≈ 0.081 per 60 fps frame. With opposite signs (Mathf.Sign(0) is 1) the
		// uncapped gap brakes harder: speed 2 toward -3.03 with delta 0.05 adds about -0.25.
		float  vdt   = delta * Time.deltaTime * 60.0f;
		
		bool   vrev  = Mathf.Sign(speed) != Mathf.Sign(spmax); // direction versus target speed
		float  vsabs = (spmax - speed)/spmax; // relative acceleration
		
		float  vfac  = vrev ? vsabs : Mathf.Clamp(vsabs, 0f, 0.4f);
		
		float  vacc  = spmax * vdt * vfac;
		
		return vacc;				
	}
	
	/// <summary>
	/// Each hit shrinks the bar by 0.04, and heal grows it by 1. Position moves 0.32 per unit of
	/// scale in both, so scale and shift stay proportional.
	/// </summary>
	public void takehit(){
		if(healthBar.transform.localScale.x > 0){
			healthBar.transform.localScale += new Vector3(-0.04f,0,0);
			healthBar.transform.position += new Vector3(-0.0128f,0,0);
		}
		else if (healthBar.transform.localScale.x <= 0){
			GuiMessager.setText(2.0f,"YOU LOST!");
			MadLevelManager.MadLevel.LoadLevelByName("menu");
		}
	}
	public void heal(){
		// The cap is checked before adding, so the scale can end up to 1 above 14.
		if(healthBar.transform.localScale.x < 14.0f){
			healthBar.transform.localScale += new Vector3(1.0f,0,0);
			healthBar.transform.position += new Vector3(0.32f,0,0);
		}
	}
	public void executeActions(){
		// Forward and reverse need at least one wheel touching ground; steering does not.
		bool	wheelsOnGround =  contacts.wheel.x + contacts.wheel.y > 0;
		
		if(wheelsOnGround){
			
			if(actions.keyUp.down){
				// Targets are 1% beyond the limits, and dampMotion later clamps speed back to the
				// limits.
				fore.speed += accelerate(fore.speed, fore.limit.y * 1.01f, 0.04f);
				fore.agile = true;
			}
			if(actions.keyDn.down){
				fore.speed += accelerate(fore.speed, fore.limit.x * 1.01f, 0.05f);
				fore.agile = true;
			}
		}
		
		if(actions.keyLt.down){
			// Steering keys aim at half the turn limit.
			turn.speed += accelerate(turn.speed, turn.limit.x * 0.50f, 0.06f);
			turn.agile = true;
		}
		if(actions.keyRt.down){
			turn.speed += accelerate(turn.speed, turn.limit.y * 0.50f, 0.06f);
			turn.agile = true;
		}
		
		if(actions.keyA.down){
			 shoot[0].Shoot();
			GuiMessager.setText2(2.0f, "TOTAL KILLS: " + numberOfKills);
		}
		
		if(actions.keyN.down){

			if(seearows)
			{
				imagetodelet.SetActive(false);
				GuiMessager.setText2(2.0f,"tuach screen to drive");
				seearows = false;
				
			}
			else {
				
			imagetodelet.SetActive(true);
				seearows= true;

			}
		}
		actions.keyL.down = true;
		
		
		if(actions.keyR.down){
			rescueMe();

		}

			addTouchForeSpeed();
			dampMotion(fore, 1.00f, 0.25f, 0.02f, 0.05f, 0.010f);
		
		dampMotion(turn, 1.00f, 0.4f, 0.06f, 0.05f, 0.03f);

		
		// Each call with a blocked bumper in the direction of travel removes a quarter of the
		// speed.
		if(contacts.bumper.x > 0   &  fore.speed > 0){ fore.speed *= 0.75f;}
		if(contacts.bumper.y > 0   &  fore.speed < 0){ fore.speed *= 0.75f;}
	}
	
	
	
	/// <summary>
	/// Moves speed toward the aim by 0.06 per 60 fps frame, or 0.15 when the aim has the opposite
	/// sign.
	/// </summary>
	private void addTouchForeSpeed(){
		if(fore.speedAim != float.PositiveInfinity){
			float 	vd   = Time.deltaTime * 60.0f;
			bool  	vrev = Mathf.Sign(fore.speed) != Mathf.Sign(fore.speedAim); // direction versus target speed
			float	vsr  = vrev ? 0.15f : 0.06f;
			fore.speed = Mathf.MoveTowards(fore.speed, fore.speedAim, vsr * vd);
		}		
	}
	
	
	/// <summary>
	/// Motion with agile set keeps its speed, times f0. Otherwise, speed above limit.y × p1 decays
	/// by a fraction, speed above limit.y × p2 drops linearly, and anything lower snaps to 0. For
	/// example, limit 5 at 60 fps: speed 3 becomes 2.985, 1 becomes 0.9875, and 0.2 becomes 0.
	/// </summary>
	private void dampMotion(AutoMotion motion, float f0, float p1, float f1, float p2, float f2){
		float   vd    = Time.deltaTime * 15.0f;
		float   vs    = motion.speed;
		float   vav   = Mathf.Abs(motion.speed);
		float   vu    = motion.limit.x;
		float   vl    = motion.limit.y;
		
		if(motion.agile){
			vs = vs * f0;
		}
		else if(vav > vl * p1){
			vs = vs * (1f - (f1 * vd));
		}
		else if(vav > vl * p2){
			vs = vs - (Mathf.Sign(vs) * vl * (f2 * vd));
		}
		else{
			vs = 0;
		}
		
		// limit.x is the lower (reverse) bound and limit.y the upper bound.
		motion.speed = Mathf.Clamp(vs, vu, vl);
	}
	
	
	//////  actions end //////
	
	
	
	public void moveGameObject(){
		// Moves along forward by fore.speed and yaws by turn.speed plus turnAuto, both per second.
		Transform 	t    = gob.transform;
		float      vdt  = Time.deltaTime;
		
		gob.transform.position += t.forward * fore.speed * vdt;
		gob.transform.Rotate(0, (turn.speed + actions.turnAuto) * vdt, 0);
		
		animateWheels();
		
		// Updated after animateWheels, which needs the old value to measure this move.
		position0    = gob.transform.position;
	}
	
	
	
	
	public void animateWheels(){
		Transform  	t  		= gob.transform;
		
		// Roll is 240 degrees per unit travelled forward. Steer angle is turn.speed relative to
		// limit.y times 30, so full right lock is 30 degrees.
		Vector3    	vr      = t.position - position0;
		Vector3    	vpg     = Vector3.Project(vr, t.forward);
		
		// roll wheels
		float      	vgs     = Vector3.Dot(vpg, t.forward) * 240;
		
		// turn wheels
		float      	vta     = turn.speed / turn.limit.y  * 30;
	
		// roll wheels
		for(int i=0;i<wheels.roll.Length;i++){
			wheels.roll[i].transform.Rotate(0,vgs,0);
		}
		
		// turn wheels
		for(int i=0;i<wheels.turn.Length;i++){
			Vector3    v  = wheels.turn[i].transform.localEulerAngles;
			v.y = vta;
			wheels.turn[i].transform.localEulerAngles = v;
		}		
	}
	
	
	
	
	public void updateZielStrasse(){
		// The candidates are indexed 0 left, 1 centre, 2 right; the favoured direction picks one
		// when it is present, and otherwise the current road stays.
		findStrassenAhead();
		GameObject vs     = ziel.strasse;
		GameObject vn;
		vn     = ziel.strassen[0];
		if(direction.favored < 0 & vn != null){
			vs     = vn;
		}
		vn     = ziel.strassen[1];
		if(direction.favored == 0 & vn != null){
			vs     = vn;
		}
		vn     = ziel.strassen[2];
		if(direction.favored > 0 & vn != null){
			vs     = vn;
		}
		
		// The marker moves only when forced by ziel.update or when the road changes.
		if((ziel.update | vs != ziel.strasse) && vs != null){
			float  	vdot  = Vector3.Dot(gob.transform.forward, vs.transform.forward);
			float 	vrl   = Mathf.Sign(vdot);
			// The marker sits 0.45 to the road's right, or to its left when the road faces against
			// the car, and is turned 180 degrees to match travel.
			ziel.marke.transform.position = vs.transform.position + vs.transform.right*0.45f * vrl + Vector3.up * 0.1f;
			ziel.marke.transform.rotation = vs.transform.rotation;
			if(vrl < 0){
				ziel.marke.transform.Rotate(0,180,0);
			}
			ziel.update = false;
			ziel.strasse = vs;
		}
	}
	
	private void findStrassenAhead(){
		Transform t = gob.transform;
		// Probes 5 units ahead, at points 1.25 left, centre and 1.25 right, keeping the nearest
		// road to each point within the map field found there.
		Vector3 vpos = t.position + t.forward * 5f;
		KartenFeld  vkf = karte.findeFeldAt(vpos);
		if(vkf != null){
			Vector3   vtl = vpos - t.right  * 1.25f;
			Vector3   vtc = vpos;
			Vector3   vtr = vpos + t.right  * 1.25f;
			Vector3   vd  = Vector3.zero;
			Vector3   vmd = new Vector3(1000,1000,1000);
			// Only the side slots are reset. With no field found, or an empty field, the centre
			// slot keeps its previous road.
			ziel.strassen[0] = null;
			ziel.strassen[2] = null;
			for(int i=0;i<vkf.strassen.Count;i++){
				GameObject vgo = vkf.strassen[i];
				vd.x = Vector3.Distance(vtl, vgo.transform.position);
				vd.y = Vector3.Distance(vtc, vgo.transform.position);
				vd.z = Vector3.Distance(vtr, vgo.transform.position);
				if(vd.x < vmd.x){
					vmd.x = vd.x;
					ziel.strassen[0] = vgo;
				}				
				if(vd.y < vmd.y){
					vmd.y = vd.y;
					ziel.strassen[1] = vgo;
				}
				if(vd.z < vmd.z){
					vmd.z = vd.z;
					ziel.strassen[2] = vgo;
				}
			}
		}
	}
	
	private void rescueMe(){
		RaycastHit    hit;
		
		Transform   t = gob.transform;
		// Casts from height 500 straight down, up to 1000 units, at the car's x and z.
		Ray         ray  = new Ray( new Vector3(t.position.x,500,t.position.z), Vector3.down);
		bool		hit0 = Physics.Raycast(ray, out hit, 1000.0f);
		
		if(hit0){
			// Looking along the flattened forward removes pitch and roll before the car is placed
			// on the hit point.
			Vector3 vn = new Vector3(t.forward.x, 0, t.forward.z).normalized;
			gob.transform.LookAt(t.position + vn);
			gob.transform.position = hit.point;
		}
	}
}

/*
 * Hilfs-Klassen
 */

[System.Serializable]
public class AutoZiel {
	public	GameObject		marke;
	public	GameObject		strasse;
	
	/// <summary>
	/// Holds the left, centre and right road candidates.
	/// </summary>
	public	GameObject[]	strassen	= new GameObject[3];
	
	/// <summary>
	/// True at start, so the first updateZielStrasse places the marker.
	/// </summary>
	public 	   bool			update = true;
}

[System.Serializable]
public class AutoZielDrift {
	public	float			time;
	
	/// <summary>
	/// now is the latest drift sample; sum and count build the half-second mean.
	/// </summary>
	public	float			now;
	public	float			sum;
	public	float			count;
	
	public	float			avg0,avg1;
}


[System.Serializable]
public class AutoContacts{
	public   Vector2 	wheel;
	public   Vector2    bumper;	
}


[System.Serializable]
public class AutoCenterMass{
	/// <summary>
	/// Applied per axis as scale, then shift; myOld and myNew keep the before and after values as
	/// text with three decimals.
	/// </summary>
	public	Vector3			shift;
	public	Vector3			scale;
	
	public  string			myOld;
	public  string			myNew;
}

[System.Serializable]
public class AutoWheelObjects {
	public				GameObject[] turn;	
	public				GameObject[] roll;	
}

[System.Serializable]
public class AutoMotion {
	public float   speed  = 0f;
	/// <summary>
	/// x is the reverse (lower) limit and y the forward (upper) limit.
	/// </summary>
	public Vector2 limit  = Vector2.zero; // x- back
	public bool    agile = false;
	
	
	/// <summary>
	/// PositiveInfinity stands for no aim.
	/// </summary>
	public float   speedAim;
}
[System.Serializable]
public class AutoPositions {
	public Vector2 wheel;
	public Vector2 bumper;
}
[System.Serializable]
public class AutoDirection {
	/// <summary>
	/// Auto cruise may change the favoured direction only while this is set.
	/// </summary>
	public	bool 	  canChange;
	[HideInInspector] 
	public	int  	  favored;
	public	string	  favoredInfo;
}
[System.Serializable]
public class AutoDriving{
	[HideInInspector]
	public	int		quality;
	public	float   calmSince;
	/// <summary>
	/// x is the mean drift times 1000, and y its change from the last window.
	/// </summary>
	public	Vector2	curving;
	public	string	qualityInfo = string.Empty;
}


[System.Serializable]
public class AutoShadows{
	public	AutoShadow	s1 = new AutoShadow();
	public	AutoShadow	s2 = new AutoShadow();
}
[System.Serializable]
public class AutoShadow{
	public	GameObject	gob;
	[HideInInspector]
	public	SpriteRenderer	render;

	public  bool        enabled;
	
	public	Vector3		pos;
	
	public  bool        grndHit;
	public	Vector3     grndPoint;
	public	Vector3     grndNormal;

	
	/// <summary>
	/// With a null object nothing is set, and render stays unassigned.
	/// </summary>
	public void initSprite(GameObject gobject, bool use){
		gob 	    = gobject;
		if(gob != null){
			render  = gob.GetComponent<SpriteRenderer>();
			render.enabled = use;
			enabled    = use;
		}
	}
	/// <summary>
	/// The sprite shows only when shadows are enabled and the ground ray hit.
	/// </summary>
	public void updateSprite(GameObject autoGob){
		render.enabled = enabled & grndHit;
		if(render.enabled){
			// It is lifted 0.01 along the ground normal, faces along the normal and is oriented by
			// the car's forward.
			gob.transform.position = grndPoint + grndNormal * 0.01f;
			gob.transform.rotation = Quaternion.LookRotation(grndNormal, autoGob.transform.forward);
		}
	}
}
