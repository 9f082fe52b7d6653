using UnityEngine;

/// <summary>
/// The touch joystick: the car's and the finger's screen points (s0..s2) with their sprites
/// (g0..g2), the speed it aims at, and range and scale of the drag.
/// </summary>
[System.Serializable]
public class AutoPointer {
	public bool   down;
	public bool   hold;
	public bool   show;
	public float  speedAim;
	public float  range = 100f;
	public float  scale = 1f;
	public AutoPointerMarken car = new AutoPointerMarken();
	public AutoPointerMarken joy = new AutoPointerMarken();
}

[System.Serializable]
public class AutoPointerMarken {
	public Vector3    s0, s1, s2;
	public GameObject g0, g1, g2;
}
