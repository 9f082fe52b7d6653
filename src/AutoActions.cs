/*
 * Game clears one AutoActions at the start of each frame, lets the GUI fill it from input, then
 * hands it to every car's feedActions, so each frame starts from reset flags.
 */
using UnityEngine;

/// <summary>
/// One frame's input: the keys, the touch joystick (nav) and the auto-cruise turn; clear() resets
/// them all.
/// </summary>
[System.Serializable]
public class AutoActions {
	public AutoKey keyUp  = new AutoKey();
	public AutoKey keyDn  = new AutoKey();
	public AutoKey keyLt  = new AutoKey();
	public AutoKey keyRt  = new AutoKey();
	public AutoKey keyA   = new AutoKey();
	public AutoKey keyN   = new AutoKey();
	public AutoKey keyL   = new AutoKey();
	public AutoKey keyR   = new AutoKey();
	public AutoKey keyC   = new AutoKey();
	public AutoKey keyEsc = new AutoKey();
	public AutoNav nav    = new AutoNav();
	public float   turnAuto;

	public void clear(){
		// nav is an AutoNav, a subclass of AutoKey, so the loop also resets its down and hold; its
		// spos is reset separately.
		AutoKey[] keys = {keyUp, keyDn, keyLt, keyRt, keyA, keyN, keyL, keyR, keyC, keyEsc, nav};
		foreach(AutoKey k in keys){
			k.down = false;
			k.hold = false;
		}
		nav.spos = Vector3.zero;
		turnAuto = 0f;
	}
}

[System.Serializable]
public class AutoKey {
	public bool down;
	public bool hold;
}

[System.Serializable]
public class AutoNav : AutoKey {
	public Vector3 spos;
}
