using UnityEngine;

/// <summary>
/// A car's banner: keeps its car and the ThreeLiners it is handed.
/// </summary>
[System.Serializable]
public class AutoBanner {
	public AutoController auto;
	public ThreeLiners    threeLiners;

	public void initialize(AutoController ac){
		auto = ac;
	}
	public void handout(ThreeLiners threels){
		threeLiners = threels;
	}
}
