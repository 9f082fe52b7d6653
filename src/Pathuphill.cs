/*
 * Follows and counts waypoints like Pathscript, taking car, way1 and rotationspeed from a
 * Pathscript on the same GameObject and drawing its own movespeed from leveling once in Awake.
 * Unlike Pathscript it stops steering when the race is over and advances on tighter distances.
 */
using UnityEngine;

public class Pathuphill : MonoBehaviour {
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
	public Pathscript path;
	public int leveling;
	
	void Awake(){
		// Every leveling value falls in one branch, from 3 to 5 at 4 or less up to 8 to 13 at 8 or
		// more.
		if(leveling <= 4){
			this.movespeed = Random.Range(3.0f, 5.0f);
		}
		else if(leveling == 5){
			this.movespeed = Random.Range(4.0f, 7.0f);
		}
		else if(leveling == 6){
			this.movespeed = Random.Range(5.0f, 9.0f);
		}
		else if(leveling == 7){
			this.movespeed = Random.Range(6.0f, 10.0f);
		}
		else if(leveling >= 8){
			this.movespeed = Random.Range(8.0f, 13.0f);
		}
		// A Pathscript must be on this GameObject; the three copies below read from it.
		path = GetComponent<Pathscript>();
		
		this.numberOfRounds = 1;
		this.roundNumber = 0;
		this.raceOver = false;
		this.rotationspeed = path.rotationspeed;
		this.way1 = path.way1;
		this.car = path.car;
	}

	void Update () {
		Way1(way1[j]);
	}

	public void GoHome () {
		GameObject waypoint = way1[j];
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
		if(j == way1.Length-2){
			this.speedChanged = true;
		}
		if(j == way1.Length-1){
			j = 1;
			roundNumber += 1;
			if(roundsound != null){
				roundsound.Play();
			}
			if(speedChanged == false){
				this.speedChanged = true;
			}
		}
		if(j == 1 && roundNumber == numberOfRounds){
			raceOver = true;
			// Clearing automate halts the car where it finishes.
			this.automate = false;
		}
		
		waypoint = way1[j];
		distance = Vector3.Distance(car.transform.position, waypoint.transform.position);
		addrand = Random.Range(0f, 5f);
		if(automate == true){
			car.transform.rotation = Quaternion.Slerp(car.transform.rotation, Quaternion.LookRotation(waypoint.transform.position - car.transform.position), rotationspeed * Time.deltaTime);
			Debug.DrawLine(waypoint.transform.position, car.transform.position, Color.green);
			car.transform.position += car.transform.forward * movespeed * Time.deltaTime;
		}
		// From index Length-3 on, the car advances within 1 to 6 units; elsewhere distance plus
		// slack must be under 4, so at distance 2 it advances only when the slack is below 2, a
		// 40% chance per frame.
		if(j >= (way1.Length-3)){
			if(distance+addrand < 6){
				j = j + 1;
				i = (roundNumber * 100000) + (j * 1000);
				
			}
		}
		else{		
			if(distance+addrand < 4){
				j = j + 1;
				i = (roundNumber * 100000) + (j * 1000);
				
			}
		}
		
	}
	
}
