/*
 * Referees a four-car race: each frame it ranks car1 against car2 to car4 by progress score, shows
 * car1's place through GuiMessager, and runs a countdown that lets the other three drive. When
 * car1 finishes it plays a clip, records stars and completion for the current level through
 * MadLevelManager and loads the level group select scene; if the other three all finish first it
 * plays the losing clip instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Places : MonoBehaviour {
	public AudioSource sound;
	public AudioClip[] clips;
	public Pathscript car1;
	public Pathscript car2;
	public Pathscript car3;
	public Pathscript car4;
	public bool finish;
	public string text;
	public int place;
	public float car11;
		public float car12;
		public float car13;
		public float car14;
	public float time2;
	public List<float> iList = new List<float>();

	void Start () {
		this.finish = false;
		time2 = 0;
		car1.automate = false;
		car2.automate = false;
		car3.automate = false;
		car4.automate = false;
	}

	void Update () {
		// Score is round and waypoint progress minus distance to the next waypoint: round 0, j = 4
		// at 12 units gives 4000 - 12 = 3988.
		car11 = car1.i - car1.distance;
		car12 = car2.i - car2.distance;
		car13 = car3.i - car3.distance;
		car14 = car4.i - car4.distance;
		
		iList.Add(car11);
		iList.Add(car12);
		iList.Add(car13);
		iList.Add(car14);
		// Sorting descending puts the leader first, and car1's place is its index + 1: scores
		// 3000, 5000, 2000, 1000 give place 2. On a tie IndexOf finds the first match, giving car1
		// the better place.
		iList.Sort();
		iList.Reverse();
		place = iList.IndexOf(car11) + 1;
		text = "PLACE: " + place;
		if(car1.roundNumber+1 == 1){
			if(!finish){
				// Posted every frame for 2 seconds, so the timer keeps restarting and the place
				// stays shown until finish is set.
				GuiMessager.setText(2.0f, "  PLACE: " + place);
			}
		}
		else if(car1.roundNumber+1 < 1){
			if(!finish){
				GuiMessager.setText(2.0f, "ROUND: " + (car1.roundNumber+1) + "  PLACE: " + place);
			}
		}
		// Removing four entries returns the list to its starting length for the next frame.
		iList.RemoveAt(0);
		iList.RemoveAt(0);
		iList.RemoveAt(0);
		iList.RemoveAt(0);
		
		time2 += Time.deltaTime;
		// Shows 3, 2, 1 a second apart and enables car2 to car4 on GO! from 2.5 s; car1's automate
		// is never set here.
		if(time2 < 3.5){
			if(time2 > 0 && time2 < 0.5){
				GuiMessager.setText(1.0f, "3");
			}
			else if(time2 > 0.5 && time2 < 1.5){
				GuiMessager.setText(1.0f, "2");
			}
			else if(time2 > 1.5 && time2 < 2.5){
				GuiMessager.setText(1.0f, "1");
			}
			else if(time2 > 2.5 && time2 < 3.5){
				GuiMessager.setText(2.0f, "GO!");
				car2.automate = true;
				car3.automate = true;
				car4.automate = true;
			}
		}
		else if(car2.raceOver && car3.raceOver && car4.raceOver && !car1.raceOver){
			StartCoroutine(LoseRace());
		}
		else if(car1.raceOver || car2.raceOver || car3.raceOver || car4.raceOver){
			if(car1.raceOver){
				 StartCoroutine(FinishRace());
			}
		}
	}
		
	IEnumerator FinishRace() {
		if(!this.finish){
			this.finish = true;
			// Place 1 sets three star flags, 2 sets two and 3 sets one; each marks the level
			// completed and loads the level group select scene after 2 seconds.
			if(this.place == 1){
				sound.clip = clips[0];
				this.sound.Play();
				MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
				MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", true);
				MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_3", true);
				GuiMessager.setText(2.0f, "YOU WIN!");
				MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
        		yield return new WaitForSeconds(2);
        		MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
			}
			else if(this.place == 2){
				sound.clip = clips[1];
				this.sound.Play();
				MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
				MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", true);
				GuiMessager.setText(2.0f, "GOOD JOB!");
				MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
        		yield return new WaitForSeconds(2);
        		MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
			}
			else if(this.place == 3){
				sound.clip = clips[1];
				this.sound.Play();
				MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
				GuiMessager.setText(2.0f, "NICE!");
				MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
        		yield return new WaitForSeconds(2);
        		MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
			}
		}
	}
	
	IEnumerator LoseRace() {
		if(!this.finish){
			this.finish = true;
			this.sound.clip = clips[2];
			this.sound.Play();
			GuiMessager.setText(2.0f, "YOU LOST!");
    		yield return new WaitForSeconds(2);
    		MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
		}
	}
}
