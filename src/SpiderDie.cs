using UnityEngine;

/// <summary>
/// A spider's health; at zero the spider is destroyed and the player's car counts the kill.
/// </summary>
public class SpiderDie : MonoBehaviour {
	public int            health = 100;
	public AutoController player;

	public void TakeDamage (int amount, Vector3 hitPoint) {
		// A spider already at zero waits for its destruction at the end of the frame.
		if(health <= 0){
			return;
		}
		health -= amount;
		if(health <= 0){
			player.numberOfKills += 1;
			Destroy(gameObject);
		}
	}
}
