/*
 * Steers one car toward waypoint way1[j] each frame while automate is set. Whether or not it
 * steers, j advances once the car comes near the waypoint, so progress is tracked either way; i
 * and distance publish that progress for Places. Laps wrap j back to 1, count rounds, and for
 * leveling 4 to 9 redraw movespeed.
 */
using UnityEngine;

public class Pathscript : MonoBehaviour {
	public GameObject car;
	public GameObject[] way1;
	public float distance;
	public float i;
	public int j;
	public AudioSource roundsound;
	public float time;
	public float rotationspeed;
	public float movespeed;
	public int randomnumber;
	public bool automate = false;
	public int numberOfRounds;
	public int roundNumber;
	public bool raceOver;
	bool speedChanged;
	public Pathscript car1;
	public Pathscript car2;
	public Pathscript car3;
	public Pathscript car4;
	float addrand;
	public bool newRound;
	public int leveling;
	
	void Start () {
		// leveling values below 4 keep the inspector's movespeed; numberOfRounds is fixed at 1
		// regardless of the inspector.
		if(leveling == 4){
			this.movespeed = Random.Range(6.0f, 8.0f);
		}
		else if(leveling >= 5){
			this.movespeed = Random.Range(7.0f, 8.0f);
		}
		this.numberOfRounds = 1;
		this.roundNumber = 0;
		this.raceOver = false;
	}

	void Update () {
		Way1(way1[j]);
	}

	public void GoHome () {
		GameObject waypoint = way1[j];
		// GoHome steps the car within one frame until it is near the waypoint, with random slack
		// added; a car that circles its waypoint stops after 10000 steps.
		for(int steps = 0; steps < 10000; steps++){
			distance = Vector3.Distance(car.transform.position, waypoint.transform.position);
			addrand = Random.Range(0f, 5f);
			if(distance+addrand <= 2){
				break;
			}
			car.transform.rotation = Quaternion.Slerp(car.transform.rotation, Quaternion.LookRotation(waypoint.transform.position - car.transform.position), rotationspeed * Time.deltaTime);
			Debug.DrawLine(waypoint.transform.position, car.transform.position, Color.green);
			car.transform.position += car.transform.forward * movespeed * Time.deltaTime;
		}
	}
	
	public void Way1(GameObject waypoint){
		// speedChanged is cleared one waypoint before the wrap, so the wrap draws a new speed
		// exactly once per lap.
		if(j == way1.Length-2){
			this.speedChanged = false;
		}
		if(j == way1.Length-1){
			j = 1;
			roundNumber += 1;
			if(roundsound != null){
				roundsound.Play();
			}
			if(speedChanged == false){
				if(leveling == 4){
					this.movespeed = Random.Range(6.0f, 8.0f);
				}
				else if(leveling == 5){
					this.movespeed = Random.Range(5.0f, 8.0f);
				}
				else if(leveling == 6){
					this.movespeed = Random.Range(7.0f, 8.0f);
				}
				else if(leveling == 7){
					this.movespeed = Random.Range(6.0f, 9.0f);
				}
				else if(leveling == 8){
					this.movespeed = Random.Range(6.0f, 10.0f);
				}
				else if(leveling == 9){
					this.movespeed = Random.Range(8.0f, 10.0f);
				}
				this.speedChanged = true;
			}
		}
		// With one round, the first wrap leaves j = 1 and roundNumber = 1, so raceOver turns on
		// and nothing here turns it off.
		if(j == 1 && roundNumber == numberOfRounds){
			raceOver = true;
		}
		
		waypoint = way1[j];
		distance = Vector3.Distance(car.transform.position, waypoint.transform.position);
		addrand = Random.Range(0f, 5f);
		if(automate == true){
			car.transform.rotation = Quaternion.Slerp(car.transform.rotation, Quaternion.LookRotation(waypoint.transform.position - car.transform.position), rotationspeed * Time.deltaTime);
			Debug.DrawLine(waypoint.transform.position, car.transform.position, Color.green);
			car.transform.position += car.transform.forward * movespeed * Time.deltaTime;
		}
		// The 0 to 5 slack makes the car advance between 3 and 8 units from the waypoint: always
		// within 3, never beyond 8.
		if(distance+addrand < 8){
			j = j + 1;
			// Each round is worth 100000 and each waypoint 1000, so a later round outranks any
			// waypoint count while j stays below 100.
			i = (roundNumber * 100000) + (j * 1000);
			
		}
		
	}
	
}
