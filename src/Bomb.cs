/*
 * Plays the first sound clip when placed. On touching an object tagged Player, it spawns an
 * explosion and destroys itself. On touching one tagged Largespider, it also deals 40 damage at
 * the bomb's position.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	public GameObject exploation;
	public AudioSource Putbomb;
	public  AudioClip[] sounds;
	
	void Start(){
		Putbomb.clip = sounds [0];
		Putbomb.Play ();
		
	}
	
	// wenn bombe zerspringt und spieler beruehrt wird
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			Instantiate(exploation, transform.position, Quaternion.identity);
			Destroy(this.gameObject);
		} 
		
		else if(other.tag == "Largespider"){
			Instantiate(exploation, transform.position, Quaternion.identity);
			// The Largespider object must carry a SpiderDie component.
			SpiderDie sd = other.GetComponent<SpiderDie>();
			sd.TakeDamage(40, transform.position);
			Destroy(this.gameObject);
		}
		

	}
}
