/*
 * Loads a scene by build index when LoadScene is called.
 */
using UnityEngine;
using MadLevelManager;

public class Levelsselect : MonoBehaviour {

	public void LoadScene(int level){
		Application.LoadLevel(level);
	}
}
