using UnityEngine;

/// <summary>
/// Fires a shot from this transform along its forward; a spider hit within range takes damage.
/// </summary>
public class Shooting : MonoBehaviour {
	public float range = 50f;
	public int   damagePerShot = 20;

	public void Shoot () {
		RaycastHit hit;
		Ray        ray = new Ray(transform.position, transform.forward);
		if(Physics.Raycast(ray, out hit, range) && hit.collider.CompareTag("Largespider")){
			hit.collider.GetComponent<SpiderDie>().TakeDamage(damagePerShot, hit.point);
		}
	}
}
