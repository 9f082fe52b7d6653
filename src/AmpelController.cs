/*
 * Runs a four-phase traffic-light cycle: after an initial delay, each phase lights one or two of
 * the three lamps, moves a shared light source between them and sets how long the phase lasts.
 * Update advances the phase whenever the current duration has run out.
 */
using UnityEngine;

public class AmpelController : MonoBehaviour {
	public int phase;
	public float anlaufzeit;
	public Vector2 phasendauer; // x gelb, y gruen
	private float duration;
	private float timestamp;
	private Light   lquelle;
	private AmpelLicht lrot   = new AmpelLicht();
	private AmpelLicht lgelb  = new AmpelLicht();
	private AmpelLicht lgruen = new AmpelLicht();
	
	void Start(){
    	// Starting at -1 makes the first advance land on phase 0, and the first switch waits
    	// anlaufzeit seconds.
    	phase		= -1;
		duration	= anlaufzeit;
		
		lrot  .setup(1, transform.FindChild("Lichter/Rot") .gameObject);
		lgelb .setup(2, transform.FindChild("Lichter/Gelb").gameObject);
		lgruen.setup(3, transform.FindChild("Lichter/Gruen").gameObject);
		
		lquelle		= transform.FindChild("Lichter/Quelle").gameObject.GetComponent<Light>();
    }
	
	void Update(){
    	if(Time.time - timestamp > duration){
			timestamp = Time.time;
			schaltePhaseNext();
		}
    }
	
	void schaltePhaseNext(){
		// Phases cycle 0 red, 1 red and yellow, 2 green, 3 yellow; x durations go to the two
		// phases that light yellow, y to the other two.
		phase = (phase + 1) % 4;

		switch(phase){		
		case 0: schaltePhase(lrot, lrot  , phasendauer.y);
			break;
		case 1: schaltePhase(lrot, lgelb , phasendauer.x);
			break;
		case 2: schaltePhase(lgruen, lgruen, phasendauer.y);
			break;
		case 3: schaltePhase(lgelb,  lgelb , phasendauer.x);
			break;
		}		
	}
	
	void schaltePhase(AmpelLicht l1, AmpelLicht l2, float dauer){
		// A lamp is bright when either argument is that lamp; the id comparison picks each lamp's
		// colour.
		lrot.mat.color   = l1.id == 1 | l2.id == 1 ? lrot.c1   : lrot.c0;
		lgelb.mat.color  = l1.id == 2 | l2.id == 2 ? lgelb.c1  : lgelb.c0;
		lgruen.mat.color = l1.id == 3 | l2.id == 3 ? lgruen.c1 : lgruen.c0;
		
		// With two different lamps the light source sits midway between them and blends their
		// bright colours.
		lquelle.transform.position = (l1.gob.transform.position + l2.gob.transform.position) * 0.5f;
		lquelle.color = Color.Lerp(l1.c1, l2.c1, 0.5f);

		duration   = dauer;  // Dauer der Phase
	}
}

public class AmpelLicht {
	public 		int      id;
	public		GameObject gob;
	public		Material  mat;
	public		Color        c0;
	public		Color 	     c1;
	
	public void setup(int Id, GameObject Gob){
		id   = Id;
		gob  = Gob;
		mat  = gob.GetComponent<MeshRenderer>().material;
		c0   = mat.color;
		// The lit colour is the material's starting colour scaled by 1.8 per channel, with alpha
		// kept. For example, 0.5 becomes 0.9.
		c1	 = new Color(c0.r * 1.8f ,c0.g * 1.8f, c0.b * 1.8f, c0.a);
	}
}
