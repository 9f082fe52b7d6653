/*
 * Ranks the player's car (car1) against three other cars each frame, shows its place and a start
 * countdown through GuiMessager, and ends the race once the countdown is over. Update does the
 * ranking and countdown, then starts FinishRace or LoseRace. Both coroutines share the finish
 * flag, so whichever runs first plays a sound, records the result through MadLevelManager and
 * loads the level select scene two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Placesup : MonoBehaviour {
    public AudioSource sound;
    public AudioClip[] clips;
    /// <summary>
    /// Scratch list for ranking. Update fills it and empties it again in the same call, so it
    /// should start empty.
    /// </summary>
    public List<float> iList = new List<float>();
    public Pathuphill car1;
    public Pathuphill car2;
    public Pathuphill car3;
    public Pathuphill car4;
    /// <summary>
    /// Set by whichever of FinishRace or LoseRace runs first. After that the place text stops
    /// updating, and later starts of either coroutine do nothing.
    /// </summary>
    public bool finish;
    public string text;
    public int place;
    public float car11;
    public float car12;
    public float car13;
    public float car14;
    /// <summary>
    /// Seconds since Start, which drive the countdown. Everything after 3.5 s counts as race time.
    /// </summary>
    public float time2;
    void Start () {
        finish = false;
            time2 = 0;
        // The player's car is switched off as well; only car2 to car4 are switched on at "GO!".
        car1.automate = false;
        car2.automate = false;
        car3.automate = false;
        car4.automate = false;
    }
	
	void Update () {

        // Progress of each car is i minus distance; a larger value ranks higher.
        car11 = car1.i - (car1.distance);
        car12 = car2.i - (car2.distance);
        car13 = car3.i - (car3.distance);
        car14 = car4.i - (car4.distance);
        iList.Add(car11);
        iList.Add(car12);
        iList.Add(car13);
        iList.Add(car14);
        // Sorting and then reversing gives descending order, so index 0 is the leader. For
        // example, 5, 9, 2, 7 becomes 9, 7, 5, 2, and car11 = 5 gives place 3. On a tie, IndexOf
        // finds the first equal value, so the player gets the better place.
        iList.Sort();
        iList.Reverse();
        place = iList.IndexOf(car11) + 1;
        text = "PLACE: " + place;
        // When roundNumber is 0, only the place is shown in slot 2.
        if (car1.roundNumber + 1 == 1)
        {

            if (!finish)
            {
                GuiMessager.setText(2, "  PLACE: "+ place );
            }
        }
        else if (car1.roundNumber + 1 < 1 && !finish)
        {
            GuiMessager.setText(2, "ROUND: "+ (car1.roundNumber + 1) + "  PLACE: " + place);
        }
        // Removes the four values just added, leaving the list empty for the next frame.
        iList.RemoveAt(0);
        iList.RemoveAt(0);
        iList.RemoveAt(0);
        iList.RemoveAt(0);
        time2 += Time.deltaTime;
        if (time2 < 3.5)
        {
            // "3" shows for half a second, and "2", "1" and "GO!" for one second each. "GO!" is
            // written to slot 2 after the place text in the same frame, so it replaces that text
            // until 3.5 s.
            if (time2 > 0 && time2 < .5)
            {
                GuiMessager.setText(1, "3");
            }
            else if (time2 > .5 && time2 < 1.5)
            {
                GuiMessager.setText(1, "2");
            }
            else if (time2 > 1.5 && time2 < 2.5)
            {
                GuiMessager.setText(1, "1");
            }
            else if (time2 > 2.5 && time2 < 3.5)
            {
                GuiMessager.setText(2, "GO!");
                car2.automate = true;
                car3.automate = true;
                car4.automate = true;

            }
        }
        else
        {
            // These checks run every frame, so the coroutines are started again and again. The
            // finish check at their start makes only the first one act.
            if (car2.raceOver && car3.raceOver && car4.raceOver && !car1.raceOver)
            {
                StartCoroutine(LoseRace());
            }
            else if (car1.raceOver || car2.raceOver || car3.raceOver || car4.raceOver)
            {
                

                if (car1.raceOver)
                    StartCoroutine(FinishRace());
            }
        }
    }
    IEnumerator FinishRace()
    {
        if (!finish)
        {
            finish = true;

            // Stars earned are three for first, two for second and one for third. For fourth place
            // only finish is set, so no sound, stars or scene change follow.
            if (place == 1)
            {
                sound.clip = clips[0];
                sound.Play();
                MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
                MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", true);
                MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_3", true);
                GuiMessager.setText(2, "YOU WIN!"); 
                MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
                yield return new WaitForSeconds(2);
                MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
            }
            else if (place == 2)
            {
                // Second and third place share clips[1].
                sound.clip = clips[1];
                sound.Play();
                MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
                MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", true);
                GuiMessager.setText(2, "GOOD JOB!");
                MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
                yield return new WaitForSeconds(2);
                MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
            }
            else if (place == 3)
            {
                sound.clip = clips[1];
                sound.Play();
                MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
                GuiMessager.setText(2, "NICE!");
                MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
                yield return new WaitForSeconds(2);
                MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
            }
             
        }
    }
    IEnumerator LoseRace()
    {
        if (!finish)
        {
            finish = true;
            // A loss uses clips[2] and saves no stars or completion.
            sound.clip = clips[2];
            sound.Play();
            GuiMessager.setText(2, "YOU LOST!");
            yield return new WaitForSeconds(2);
            MadLevelManager.MadLevel.LoadLevelByName("Level Group Select");
        }
    }
}
