/*
 * Hilfe builds a fresh driving scene for each test and fixes the static state it depends on:
 * screen size, touch support and the random seed. The tests then run frames while naming the
 * on-screen controls to hold, or giving four numbers as a press point and a drag point in pixels.
 * After that they check the car, the dashboard and the computer-driven car.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Hilfe {
	public static Szene Start(Szene s) {
		// Clears any level name left by an earlier test, such as "menu" from a lost game, before
		// the first frame runs.
		Application.loadedLevelName = null;
		s.Frames(1);
		return s;
	}
	public static Szene Fahrt(int breite = 1280, int hoehe = 720, bool touch = false) {
		Screen.width = breite;
		Screen.height = hoehe;
		Input.touchSupported = touch;
		// A fixed seed repeats the same random draws on every run.
		Random.InitState(7);
		return Start(Szene.Fahrt());
	}
	/// <summary>
	/// Puts the component's object at a world point facing richtung degrees about y, with pitch and
	/// roll set to zero.
	/// </summary>
	public static void Stelle(Component c, float x, float y, float z, float richtung) {
		c.transform.position = new Vector3(x, y, z);
		c.transform.rotation = Quaternion.Euler(0, richtung, 0);
	}
}

public class FahrtTests {
	[Fact]
	public void ArrowsAccelerateOnTheGroundBrakeReverseAndTurn() {
		Szene s = Hilfe.Fahrt();
		AutoController p = s.spieler;
		// 60 frames, one second, holding the up arrow.
		s.Frames(60, "IconUp");
		Assert.True(p.fore.speed > 4, "speed " + p.fore.speed);
		Assert.True(p.transform.position.z > -14);
		// The engine sound's pitch follows speed / 5 to one decimal; for example, a speed of 5
		// gives pitch 1.
		Assert.Equal(p.fore.speed / 5f, p.carsound.pitch, 1);
		Assert.NotEqual(0f, p.wheels.roll[3].transform.localEulerAngles.y, 1);

		s.Frames(30, "IconRt");
		Assert.InRange(p.transform.eulerAngles.y, 2f, 90f);
		// The front wheel's steer angle is turn.speed / 90 * 30 degrees; for example, a turn speed
		// of 45 gives 15 degrees.
		Assert.Equal(p.turn.speed / 90f * 30f, p.wheels.turn[0].transform.localEulerAngles.y, 2);

		s.Frames(90, "IconDn");
		Assert.True(p.fore.speed < 0, "braked and reversing: " + p.fore.speed);

		// No wheel on the ground: Up does nothing.
		p.fore.speed = 0;
		// Two units up puts every wheel off the ground.
		p.transform.position += Vector3.up * 2;
		s.Frames(30, "IconUp");
		Assert.Equal(0f, p.fore.speed);
	}

	[Fact]
	public void DrivingIntoTheWallCutsTheSpeed() {
		Szene s = Hilfe.Fahrt();
		AutoController p = s.spieler;
		// Near x = -23, facing 270 degrees (toward -x), so one second of throttle runs into the
		// wall.
		Hilfe.Stelle(p, -23, 0, -10, 270);
		s.Frames(60, "IconUp");
		Assert.Equal(1f, p.contacts.bumper.x);
		Assert.True(p.fore.speed < 0.5f, "speed " + p.fore.speed);
	}

	[Fact]
	public void JoystickDragSteersAndSetsASpeedAim() {
		Szene s = Hilfe.Fahrt();
		AutoController p = s.spieler;
		// Pressed on the drive area, then dragged 100 pixels left: the car turns right and aims at a part of its top speed.
		s.Frames(30, "640", "360", "540", "360");
		Assert.InRange(p.transform.eulerAngles.y, 5f, 60f);
		Assert.InRange(p.fore.speedAim, 1f, 5f);
		Assert.True(p.fore.speed > 1);
		// The joystick's handle has been placed somewhere away from the origin.
		Assert.True(s.game.pointer.joy.g1.transform.position != Vector3.zero);
	}

	[Fact]
	public void SpeedometerScaleSetsTheTargetSpeed() {
		Szene s = Hilfe.Fahrt();
		s.Frames(60, "ScalePiv1");
		// ScalePiv1 stands for 25 on the scale, and after one second the car's speed has reached
		// 2.5 to two decimals.
		Assert.Equal(25f, s.gui.speedometer.speedAim, 1);
		Assert.Equal(2.5f, s.spieler.fore.speed, 2);
		Assert.True(s.gui.speedometer.needleAim.transform.position != Vector3.zero);
		s.Frames(1, "ScalePiv3");
		Assert.True(s.gui.speedometer.speedAim >= 70f);
	}

	[Fact]
	public void DashboardFollowsSpeedsAndInput() {
		Szene s = Hilfe.Fahrt();
		GuiController gui = s.gui;
		GameObject piv0 = gui.speedometer.pivots[0];
		Assert.True(gui.speedometer.needleAc.transform.position == piv0.transform.position);
		Assert.True(gui.speedometer.needleAim.transform.position == Vector3.zero);

		s.Frames(20, "IconUp");
		float speed = s.spieler.fore.speed;
		// The needle angle is 210 - speed / 6 * 240, wrapped into 0..360: speed 3 gives 90, speed
		// 6 gives -30 and so 330.
		Assert.Equal((210f - speed / 6f * 240f + 360f) % 360f, gui.tachometer.needle.transform.localEulerAngles.z, 0);
		// Ten speed units of the scale are the half unit from pivot 0 to pivot 1.
		Assert.InRange(gui.speedometer.needleAc.transform.position.y - piv0.transform.position.y, speed * 0.5f - 0.1f, speed * 0.5f);
		// A held arrow shows at full alpha and an idle one at 0.4.
		Assert.Equal(1f, gui.arrowUp.color.a);
		Assert.Equal(0.4f, gui.arrowDn.color.a);
		s.Frames(1, "IconA");
		Assert.True(gui.fillerA.enabled);
		Assert.False(gui.fillerN.enabled);

		// 4:3 pulls the side items 2.225 toward the centre; two touches work where touch is supported.
		s = Hilfe.Fahrt(1024, 768, true);
		Assert.Equal(-3.775f, s.gui.adaptItems[0].transform.localPosition.x, 3);
		s.Frames(30, "IconUp", "IconLt");
		Assert.Equal(1f, s.gui.arrowUp.color.a);
		Assert.Equal(1f, s.gui.arrowLt.color.a);
		Assert.True(s.spieler.fore.speed > 2);
		Assert.InRange(s.spieler.transform.eulerAngles.y, 270f, 355f);
		// These statics outlive the test; a scene made with Szene.Fahrt directly, as at the end of
		// the next tests, would inherit the 1024 by 768 touch settings.
		Input.touchSupported = false;
		Screen.width = 1280;
		Screen.height = 720;
	}

	[Fact]
	public void AutoCruiseFollowsTheRoadsAndTurns() {
		Szene s = Hilfe.Fahrt();
		AutoController k = s.kreuzer;
		Transform strassen = GameObject.Find("Strassen").transform;
		// World positions of the road pieces, used as the yardstick for staying on the road.
		Vector3[] stuecke = Enumerable.Range(0, strassen.childCount).Select(i => strassen.GetChild(i).position).ToArray();
		var qualities = new System.Collections.Generic.HashSet<string>();
		var favored = new System.Collections.Generic.HashSet<string>();
		bool kreuzung = false;
		// 180 checks, 10 frames apart, make 1800 frames, or 30 seconds of driving.
		for (int i = 0; i < 180; i++) {
			s.Frames(10);
			Vector3 pos = k.transform.position;
			// Each sample must lie within 3 units of some road piece's centre.
			Assert.True(stuecke.Min(p => Vector3.Distance(p, pos)) < 3f, "off the road at " + pos);
			// Coming within 3 units of the origin on both x and z counts as crossing the middle.
			kreuzung |= Mathf.Abs(pos.x) < 3 && Mathf.Abs(pos.z) < 3;
			qualities.Add(k.driving.qualityInfo);
			favored.Add(k.direction.favoredInfo);
		}
		Assert.True(kreuzung, "never crossed the middle");
		// Both the quality and the favored direction show more than one value over the drive, so
		// neither stays fixed.
		Assert.True(qualities.Count > 1);
		Assert.True(favored.Count > 1);
	}

	[Fact]
	public void KeysNAndRShadowsLightAndCentreOfMass() {
		Szene s = Hilfe.Fahrt();
		AutoController p = s.spieler;
		// Comparing three-decimal strings absorbs float error in -0.2.
		Assert.Equal(new Vector3(0, -0.2f, 0).ToString("F3"), p.GetComponent<Rigidbody>().centerOfMass.ToString("F3"));
		// Each car's target has a colour of its own; the prefab keeps its own.
		Assert.Equal(new Color(1, 0, 0).ToString(), p.ziel.marke.GetComponentsInChildren<MeshRenderer>()[1].material.color.ToString());
		Assert.Equal(new Color(0, 0, 1).ToString(), s.kreuzer.ziel.marke.GetComponentsInChildren<MeshRenderer>()[0].material.color.ToString());
		// The prefab's shared material is still white, so the per-car colours went to copies made
		// through material.
		Assert.Equal(new Color(1, 1, 1).ToString(), s.game.zielPrefab.GetComponentsInChildren<MeshRenderer>()[0].sharedMaterial.color.ToString());

		// N toggles the image off and shows the touch hint; a second N turns the image back on.
		s.Frames(1, "IconN");
		Assert.False(p.imagetodelet.activeSelf);
		Assert.Equal("tuach screen to drive", s.gui.message2.text);
		s.Frames(1, "IconN");
		Assert.True(p.imagetodelet.activeSelf);

		// Sunk and tilted: R puts it back on the ground with a level heading.
		p.transform.position = new Vector3(-20, -1, -16);
		p.transform.rotation = Quaternion.Euler(30, 90, 10);
		s.Frames(1, "IconR");
		Assert.Equal(0f, p.transform.position.y, 3);
		Vector3 e = p.transform.eulerAngles;
		Assert.Equal(0f, e.x, 2);
		Assert.Equal(90f, e.y, 2);
		Assert.Equal(0f, e.z, 2);
		// One more frame lets the shadows update for the new pose.
		s.Frames(1);

		SpriteRenderer s1 = p.transform.FindChild("Schatten/S1").GetComponent<SpriteRenderer>();
		Assert.True(s1.enabled);
		// The shadow lies 0.01 above the ground.
		Assert.Equal(0.01f, s1.transform.position.y, 3);
		// Parked over the other car at height 1, where the shadow's ground test should fail.
		Hilfe.Stelle(p, s.kreuzer.transform.position.x, 1, s.kreuzer.transform.position.z, 180);
		s.Frames(1);
		Assert.False(s1.enabled);

		p.headLights = false;
		s.Frames(1);
		Assert.False(p.transform.FindChild("Komplex/LichtQuelle").GetComponent<Light>().enabled);

		s = Szene.Fahrt();
		// Set before the first frame, since Hilfe.Start runs that frame; this scene skips
		// Hilfe.Fahrt, so screen, touch and seed are whatever the statics hold.
		s.game.useShadows = false;
		Hilfe.Start(s);
		Assert.False(s.spieler.transform.FindChild("Schatten/S2").GetComponent<SpriteRenderer>().enabled);
	}
}
