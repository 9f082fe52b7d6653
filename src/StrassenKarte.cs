using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The road map: a grid of square fields over the road pieces; each field lists the pieces that
/// stand in it and in the fields around it, so that a point near a road finds it.
/// </summary>
public class StrassenKarte {
	public float feldGroesse;
	private Vector3 ursprung;
	private KartenFeld[,] felder;

	public StrassenKarte(Transform strassen, float groesse = 6f){
		feldGroesse = groesse;
		Vector3 min = new Vector3(float.MaxValue, 0, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, 0, float.MinValue);
		for(int i=0;i<strassen.childCount;i++){
			Vector3 p = strassen.GetChild(i).position;
			min = new Vector3(Mathf.Min(min.x, p.x), 0, Mathf.Min(min.z, p.z));
			max = new Vector3(Mathf.Max(max.x, p.x), 0, Mathf.Max(max.z, p.z));
		}
		// A field and a half of margin: the fields around the outer pieces belong to the map.
		ursprung = min - new Vector3(groesse, 0, groesse) * 1.5f;
		felder   = new KartenFeld[Mathf.Max(0, index(max.x, ursprung.x) + 2), Mathf.Max(0, index(max.z, ursprung.z) + 2)];
		for(int x=0;x<felder.GetLength(0);x++){
			for(int z=0;z<felder.GetLength(1);z++){
				felder[x,z] = new KartenFeld();
			}
		}
		for(int i=0;i<strassen.childCount;i++){
			Transform t = strassen.GetChild(i);
			for(int dx=-1;dx<=1;dx++){
				for(int dz=-1;dz<=1;dz++){
					findeFeldAt(t.position + new Vector3(dx, 0, dz) * groesse).strassen.Add(t.gameObject);
				}
			}
		}
	}

	private int index(float v, float v0){
		return Mathf.FloorToInt((v - v0) / feldGroesse);
	}

	/// <summary>The field that holds the position, or null off the map.</summary>
	public KartenFeld findeFeldAt(Vector3 pos){
		int x = index(pos.x, ursprung.x);
		int z = index(pos.z, ursprung.z);
		if(x < 0 || z < 0 || x >= felder.GetLength(0) || z >= felder.GetLength(1)){
			return null;
		}
		return felder[x,z];
	}
}

public class KartenFeld {
	public List<GameObject> strassen = new List<GameObject>();
}
