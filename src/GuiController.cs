/*
 * Runs the driving HUD. updateInputs raycasts mouse or touch positions from the GUI camera into
 * tagged icon colliders and sets flags on an AutoActions object. updateDisplay then tints icons
 * from those flags and moves the tachometer and speedometer needles. Dragging on a speedometer
 * scale segment sets a target speed, which is drawn beside the actual speed. GuiMessager is a
 * static two-line message board whose text meshes Start wires up; its updateText must then be
 * called regularly.
 */
using UnityEngine;

public class GuiController : MonoBehaviour {
	public Camera guiCamera;
	public SpriteRenderer arrowLt;
	public SpriteRenderer arrowRt;
	public SpriteRenderer arrowUp;
	public SpriteRenderer arrowDn;
	public SpriteRenderer fillerA;
	public SpriteRenderer fillerN;
	public SpriteRenderer fillerL;
	public SpriteRenderer fillerR;
	public SpriteRenderer fillerC;
	public TextMesh message;
	public TextMesh message2;
	public GameObject[] adaptItems;
	public GuiTachometer tachometer = new GuiTachometer();
	public GuiSpeedometer speedometer = new GuiSpeedometer();

	/// <summary>
	/// initialize creates the helper pivot and stores the camera that setSpeedAim and updateInGui
	/// rely on, so Start must run before any input or display update.
	/// </summary>
	void Start () {
		speedometer.initialize(guiCamera);
		adaptItemsToScreenRatio();
		GuiMessager.tmesh = message;
		GuiMessager.tmesh2 = message2;
	}

	public void clearMotions () {
		// Infinity means no aim: the aim needle is then moved to the world origin instead of onto
		// the scale.
		speedometer.speedAim = Mathf.Infinity;
	}
	
	public void updateDisplay (AutoActions aa, AutoController ac) {
		updateIcons(aa, ac);
		tachometer.updateInGui(ac);
		speedometer.updateInGui();
	}
	
	void updateIcons (AutoActions aa, AutoController ac) {
		Color alpha40 = new Color(1,1,1,0.4f);
		Color alpha100 = new Color(1,1,1,1);
		arrowLt.color = aa.keyLt.down ? alpha100: alpha40;
		arrowRt.color = aa.keyRt.down ? alpha100: alpha40;
		arrowUp.color = aa.keyUp.down ? alpha100: alpha40;
		arrowDn.color = aa.keyDn.down ? alpha100: alpha40;
		fillerA.enabled = aa.keyA.hold | ac.autoCruise;
		fillerN.enabled = aa.keyN.hold;
		fillerL.enabled = aa.keyL.down;
		fillerR.enabled = aa.keyR.down;
		fillerC.enabled = aa.keyC.hold;
	}
	
	public void updateInputs (AutoActions actions) {
		// With touch support only the first two touches count, each as its own hand; otherwise the
		// left mouse button is the one hand. Ended or Canceled touches are neither down nor hold
		// and add nothing.
		bool touchSupport = Game.Controls.touchSupport;

		if (!touchSupport) {
			bool down = Input.GetMouseButtonDown(0);
			bool hold = Input.GetMouseButton(0);
			Vector3 spos = Input.mousePosition;
			addInputsOfOneHand(actions, down, hold, spos);
		}

		if (touchSupport) {
			int touchCount = Mathf.Clamp(Input.touchCount, 0, 2);
			for (int i = 0; i < touchCount; i++) {
				Touch t = Input.touches[i];
				bool down = t.phase == TouchPhase.Began;
				bool hold = t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary;
				Vector3 spos = t.position;
				addInputsOfOneHand(actions, down, hold, spos);
			}
		}
	}

	/// <summary>
	/// Flags are only ever set here, so several hands in one frame combine; clearing them is left
	/// to the caller.
	/// </summary>
	public void addInputsOfOneHand (AutoActions actions, bool down, bool hold, Vector3 spos) {
		if (down || hold) {
			RaycastHit hit;
			Ray ray = guiCamera.ScreenPointToRay(spos);
			bool raycasted = Physics.Raycast(ray, out hit, 10);
			if (!raycasted) { return; }
			Collider col = hit.collider;
			bool X = col.CompareTag("IconX");
			bool UP = col.CompareTag("IconUp");
			bool RT = col.CompareTag("IconRt");
			bool LT = col.CompareTag("IconLt");
			bool DN = col.CompareTag("IconDn");
			bool A = col.CompareTag("IconA");
			bool N = col.CompareTag("IconN");
			bool L = col.CompareTag("IconL");
			bool R = col.CompareTag("IconR");
			bool C = col.CompareTag("IconC");
			bool NAV = col.CompareTag("IconNav");
			bool SCL1 = col.CompareTag("ScalePiv1");
			bool SCL2 = col.CompareTag("ScalePiv2");
			bool SCL3 = col.CompareTag("ScalePiv3");

			if (raycasted) {
				// Scale segments respond on press and while held, so dragging moves the aim.
				// Angles 0, 0 select setSpeedAim's straight mode for the segments from 0 and 70;
				// 90, 10 select its arc mode for 50 to 70.
				if (SCL1) {
					speedometer.setSpeedAim(spos, speedometer.pivots[0], speedometer.pivots[1], 0, 0, 0);
				}
				if (SCL2) {
					speedometer.setSpeedAim(spos, speedometer.pivots[2], speedometer.pivots[3], 50, 90, 10);
				}
				if (SCL3) {
					speedometer.setSpeedAim(spos, speedometer.pivots[4], speedometer.pivots[5], 70, 0, 0);
				}
			}

			// The direction arrows below are set only by hold: a touch reports hold from the frame
			// after Began, while the mouse also reports hold on its press frame.
			if (raycasted && (down)) {
				if (X) { actions.keyEsc.down = true; }
				if (A) { actions.keyA.down = true; }
				if (N) { actions.keyN.down = true; }
				if (L) { actions.keyL.down = true; }
				if (R) { actions.keyR.down = true; }
				if (C) { actions.keyC.down = true; }
				if (NAV) { actions.nav.down = true; actions.nav.spos = spos; }
			}
			
			if (raycasted && (hold)) {
				if (A) { actions.keyA.hold = true; }
				if (N) { actions.keyN.hold = true; }
				if (L) { actions.keyL.down = true; }
				if (R) { actions.keyR.hold = true; }
				if (C) { actions.keyC.hold = true; }
				if (UP) { actions.keyUp.down = true; }
				if (DN) { actions.keyDn.down = true; }
				if (LT) { actions.keyLt.down = true; }
				if (RT) { actions.keyRt.down = true; }
				if (NAV) { actions.nav.hold = true; actions.nav.spos = spos; }
			}
		}
	}

	void adaptItemsToScreenRatio () {
		float ratio = (float)Screen.width / (float)Screen.height;
		// ofs is 0 at 16:9, positive on narrower screens and negative on wider ones, and each item
		// moves toward the centre by ofs. Example: 4:3 gives 1 - 1.333 * 9/16 = 0.25 and ofs
		// 2.225, so x = 5 becomes 2.775; Mathf.Sign(0) is 1, so an item at x = 0 moves to -ofs.
		float ofs = 8.9f * (1 - ratio * 9/16);
		for (int i = 0; i < adaptItems.Length; i++) {
			Vector3 p0 = adaptItems[i].transform.localPosition;
			adaptItems[i].transform.localPosition = 
				new Vector3(p0.x - Mathf.Sign(p0.x) * ofs,
									p0.y, p0.z);
		}
	}
}

[System.Serializable]
public class GuiTachometer {
	public GameObject needle;

	public void updateInGui (AutoController ac) {
		float speedAc = Mathf.Abs(ac.fore.speed);
		// The angle falls 240 degrees per 6 units of absolute speed: 0 gives 210, 3 gives 90, 6
		// gives -30, and reverse reads like forward.
		float rotAc = 210f - speedAc / 6f * 240f;
		Vector3 a = needle.transform.localEulerAngles;
		needle.transform.localEulerAngles = new Vector3(a.x, a.y, rotAc);
	}
}

/// <summary>
/// Needs at least six pivots, forming a straight segment up to 50, an arc from 50 to 70 and a
/// straight segment from 70. sp0, sp1, dir1, dir2 and radius are scratch state that every
/// setSpeedAim and drawing call overwrites.
/// </summary>
[System.Serializable]
public class GuiSpeedometer {
	public GameObject needleAc;
	public GameObject needleAim;
	public GameObject[] pivots;
	[HideInInspector] public GameObject pivot;
	public float speedAc;
	public float speedAim;
	Camera guiCam;
	[HideInInspector] public float radius;
	[HideInInspector] public Vector3 sp0 = Vector3.zero;
	[HideInInspector] public Vector3 sp1 = Vector3.zero;
	[HideInInspector] public Vector3 sp2 = Vector3.zero;
	[HideInInspector] public Vector3 dir0 = Vector3.zero;
	[HideInInspector] public Vector3 dir1 = Vector3.zero;
	[HideInInspector] public Vector3 dir2 = Vector3.zero;
	[HideInInspector] public float speedUnit;

	public void initialize (Camera guiCamera) {
		pivot = new GameObject();
		guiCam = guiCamera;
	}

	/// <summary>
	/// In straight mode the pointer's offset from piv0 is projected on piv0's up axis, and each
	/// screen distance between the pivots counts 10 units: pivots 40 px apart and a 100 px
	/// projection give 25 on SCL1 and 95 on SCL3. In arc mode the angle between piv0's up axis and
	/// the pointer's direction from piv1 maps at 4 degrees per unit; with 90, 10, flip is -1, so 90
	/// degrees gives 50 and 10 gives 70.
	/// </summary>
	public void setSpeedAim (
		Vector3 sp2, GameObject piv0, GameObject piv1, float speedOfs, float ang1, float ang2) {

		sp0 = guiCam.WorldToScreenPoint(piv0.transform.position);
		sp1 = guiCam.WorldToScreenPoint(piv1.transform.position);
		dir1 = sp2 - sp0;
		dir2 = sp2 - sp1;

		float distP = Vector3.Distance(sp0, sp1);
		float prodD1 = Vector3.Dot(piv0.transform.up, dir1);
		float angAm = Vector3.Angle(piv0.transform.up, dir2);
		float flip = Mathf.Sign(ang2 - ang1);
		if (ang1 == ang2) {
			speedAim = speedOfs + prodD1 / distP * (10f);
		} else {
			speedAim = speedOfs + (angAm - ang1) * flip * 0.25f;
		}
	}

	public void updateInGui () {
		updateSpeedInGui(needleAc, speedAc, true);
		updateSpeedInGui(needleAim, speedAim, false);
	}

	void updateSpeedInGui (GameObject needle, float speed, bool flip) {
		if (speed != Mathf.Infinity) {
			// speedUnit, the screen distance between the first two pivots, is the length of 10
			// units on both straight segments: with 40 px, speed 20 sits 80 px along the helper's
			// up axis.
			float clamped = Mathf.Clamp(speed, -25f, 75f);
			loadRangeUnit(pivots[0], pivots[1]);
	
			if (clamped < 50f)	{
				loadPivots(pivots[0], pivots[1], 0f);
				sp2 = sp0 + dir1 * clamped * speedUnit / 10f;
			}
	
			if (clamped >= 50f & clamped < 70f) {
				// On the arc the helper turns (50 - speed) * 4 degrees, so 60 turns it -40, and
				// the needle sits radius from the second pivot along the helper's negative right
				// axis.
				loadPivots(pivots[2], pivots[3], 50f - clamped);
				sp2 = sp1 + dir2 * radius;
			}
	
			if (clamped >= 70f) {
				loadPivots(pivots[4], pivots[5], 0f);
				sp2 = sp0 + dir1 * (clamped - 70f) * speedUnit / 10f;
			}
			
			needle.transform.position = guiCam.ScreenToWorldPoint(sp2);
			needle.transform.rotation = pivot.transform.rotation;
			if (flip) {
				needle.transform.Rotate(0, 0, 180f);
			}
		} else {
			needle.transform.position = Vector3.zero;
		}
	}

	void loadPivots (GameObject piv0, GameObject piv1, float speedRot) {
		pivot.transform.position = piv1.transform.position;
		pivot.transform.rotation = piv1.transform.rotation;
		pivot.transform.Rotate(0, 0, speedRot * 4);
	
		sp0 = guiCam.WorldToScreenPoint(piv0.transform.position);
		sp1 = guiCam.WorldToScreenPoint(piv1.transform.position);
		radius = Vector3.Distance(sp0, sp1);
		dir1 = pivot.transform.up;
		dir2 = -pivot.transform.right;
	}

	void loadRangeUnit (GameObject piv0, GameObject piv1) {
		sp0 = guiCam.WorldToScreenPoint(piv0.transform.position);
		sp1 = guiCam.WorldToScreenPoint(piv1.transform.position);
		speedUnit = Vector3.Distance(sp0, sp1);
	}
}

/// <summary>
/// Static so any script can post; both lines share one show flag, so setText or setText2 rewrites
/// both meshes, but each line has its own timer and hide flag.
/// </summary>
[System.Serializable]
public class GuiMessager {
	public static string text;
	public static string text2;

	public static TextMesh tmesh;
	public static TextMesh tmesh2;

	static float timeStart;
	static float timeStart2;
	static float timeDelta;
	static float timeDelta2;
	static bool eventShow;
	/// <summary>
	/// Starts true so the first updateText clears the first line.
	/// </summary>
	static bool eventHide = true;
	static bool eventHide2;
	static bool timerEnabled;
	static bool timerEnabled2;

	public static void setText (float Duration, string Text) {
		text = Text;
		timeDelta = Duration;
		timeStart = Time.time;
		timerEnabled = true;
		eventShow = true;
	}

	public static void setText2 (float Duration, string Text) {
		text2 = Text;
		timeDelta2 = Duration;
		timeStart2 = Time.time;
		timerEnabled2 = true;
		eventShow = true;
	}

	/// <summary>
	/// An expiring timer only raises its hide flag, so the mesh clears on the following call; a
	/// duration of 0 leaves text visible for one call.
	/// </summary>
	public static void updateText () {
		if (eventShow) { 
			eventShow = false;
			tmesh.text = text; 
			tmesh2.text = text2; 
		}

		if (eventHide) { 
			eventHide = false; 
			tmesh.text = string.Empty; 
		}

		if (eventHide2) { 
			eventHide2 = false; 
			tmesh2.text = string.Empty; 
		}

		// Each line has its own duration and timer; an expired line's text is dropped, so that a
		// later show event of the other line leaves it cleared.
		if (timerEnabled && Time.time - timeStart >= timeDelta) { 
			timerEnabled = false;
			eventHide = true;
			text = string.Empty;
		}
		if (timerEnabled2 && Time.time - timeStart2 >= timeDelta2) { 
			timerEnabled2 = false;
			eventHide2 = true;
			text2 = string.Empty;
		}
	}
}
