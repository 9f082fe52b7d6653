/*
 * These tests drive a seeded race scene frame by frame and check the countdown, the running place,
 * the finish messages and sounds, the saved stars, and the one-time load of level select. Each
 * test builds its scene through Rennen. It moves cars by putting them on their current waypoint,
 * then reads the GUI text, the places object and MadLevelProfile. MadLevelProfile values outlive a
 * test, so the finish test clears what it saved.
 */
using System.Linq;
using MadLevelManager;
using UnityEngine;
using Xunit;

public class RennenTests {
	static Szene Rennen(bool uphill = false) {
		// A fixed seed makes every Random draw in the scene repeat across runs, so the speed
		// ranges and frame counts below stay stable.
		Random.InitState(3);
		return Hilfe.Start(Szene.Rennen(uphill));
	}

	/// <summary>Drives a car round its lap by putting it on its next waypoint every frame.</summary>
	static void Runde(Szene s, Pathscript p) {
		// The loop ends only if the path moves p.j on and sets raceOver once the car reaches its
		// waypoints; otherwise it never returns.
		while (!p.raceOver) {
			p.car.transform.position = p.way1[p.j].transform.position;
			s.Frames(1);
		}
	}

	static string Text(Szene s) { return s.gui.message.text; }

	[Fact]
	public void CountdownStartsTheOpponentsAtGo() {
		Szene s = Rennen();
		Vector3 start = s.pfade[1].car.transform.position;
		// After 143 frames the countdown reads "1". The opponent has not moved yet, but the player
		// already has.
		s.Frames(143, "IconUp");
		Assert.Equal("1", Text(s));
		Assert.True(s.pfade[1].car.transform.position == start);
		Assert.True(s.spieler.transform.position.z > -14, "the player drives before GO");
		s.Frames(12);
		Assert.Equal("GO!", Text(s));
		s.Frames(30);
		Assert.True(Vector3.Distance(s.pfade[1].car.transform.position, start) > 1);
	}

	[Fact]
	public void PlaceFollowsProgress() {
		Szene s = Rennen();
		// After 600 frames the player's car has not been driven, so it is last of four.
		s.Frames(600);
		Assert.Equal(4, s.places.place);
		Assert.Equal("  PLACE: 4", Text(s));
		Pathscript p = s.pfade[0];
		// Six waypoint jumps on pfade[0], the path whose finish counts as the player's, move it to
		// first.
		for (int i = 0; i < 6; i++) {
			p.car.transform.position = p.way1[p.j].transform.position;
			s.Frames(1);
		}
		Assert.Equal(1, s.places.place);
		Assert.Equal("  PLACE: 1", Text(s));
	}

	[Theory]
	[InlineData(0, 3, "YOU WIN!", 0)]
	[InlineData(1, 2, "GOOD JOB!", 1)]
	[InlineData(2, 1, "NICE!", 1)]
	public void FinishSavesStarsShowsAndLoadsLevelSelectOnce(int vorher, int sterne, string text, int clip) {
		Szene s = Rennen();
		s.Frames(220);
		for (int i = 1; i <= vorher; i++) { Runde(s, s.pfade[i]); }
		Runde(s, s.pfade[0]);
		s.Frames(1);
		Assert.Equal(text, Text(s));
		Assert.Same(s.places.clips[clip], s.places.sound.clip);
		string level = MadLevel.currentLevelName;
		Assert.Equal(sterne, Enumerable.Range(1, 3).Count(n => MadLevelProfile.GetLevelBoolean(level, "star_" + n)));
		Assert.True(MadLevelProfile.IsCompleted(level));
		// Level select loads only after a delay, here between 1 and 126 frames.
		Assert.Null(Application.loadedLevelName);
		s.Frames(125);
		Assert.Equal("Level Group Select", Application.loadedLevelName);
		// Clearing the name and running 300 more frames shows the load is not repeated.
		Application.loadedLevelName = null;
		s.Frames(300);
		Assert.Null(Application.loadedLevelName);
		// Profile values persist, so they are reset here to keep other tests from starting with
		// stars already saved.
		for (int n = 1; n <= 3; n++) { MadLevelProfile.SetLevelBoolean(level, "star_" + n, false); }
		MadLevelProfile.SetCompleted(level, false);
	}

	[Fact]
	public void LostWhenTheThreeOpponentsFinishFirst() {
		Szene s = Rennen();
		s.Frames(220);
		for (int i = 1; i <= 3; i++) { Runde(s, s.pfade[i]); }
		s.Frames(1);
		Assert.Equal("YOU LOST!", Text(s));
		Assert.Same(s.places.clips[2], s.places.sound.clip);
		Assert.False(MadLevelProfile.GetLevelBoolean(MadLevel.currentLevelName, "star_1"));
		Assert.False(MadLevelProfile.IsCompleted(MadLevel.currentLevelName));
		s.Frames(125);
		Assert.Equal("Level Group Select", Application.loadedLevelName);
		Application.loadedLevelName = null;
		s.Frames(300);
		Assert.Null(Application.loadedLevelName);
	}

	[Fact]
	public void UphillSpeedsReachAndLastLap() {
		Szene s = Rennen(true);
		Pathuphill[] u = s.bergpfade;
		Assert.InRange(u[0].movespeed, 3f, 5f);
		Assert.InRange(u[1].movespeed, 4f, 7f);
		Assert.InRange(u[2].movespeed, 5f, 9f);
		Assert.InRange(u[3].movespeed, 6f, 10f);

		// Five units from the waypoint: too far for the reach of 4, within the wider 6 near the end of the lap.
		Pathuphill p = u[0];
		s.Frames(10);
		p.j = 2;
		p.car.transform.position = p.way1[2].transform.position + new Vector3(5, 0, 0);
		s.Frames(60);
		Assert.Equal(2, p.j);
		// Three waypoints from the end, the same 5-unit offset counts as reached, so j moves on by
		// exactly one.
		p.j = p.way1.Length - 3;
		p.car.transform.position = p.way1[p.j].transform.position + new Vector3(5, 0, 0);
		s.Frames(60);
		Assert.Equal(p.way1.Length - 2, p.j);

		// An opponent that has done its last lap stops steering itself.
		s.Frames(2400);
		Assert.True(u[3].raceOver);
		Assert.False(u[3].automate);
		// Once automate is off the car must stay exactly where it stopped.
		Vector3 halt = u[3].car.transform.position;
		s.Frames(60);
		Assert.True(u[3].car.transform.position == halt);
		// Placesup has shown the loss and loaded level select.
		Assert.Equal("Level Group Select", Application.loadedLevelName);
	}

	[Fact]
	public void GoHomeAndLevelSelect() {
		Szene s = Rennen(true);
		Pathscript p = s.pfade[2];
		p.car.transform.position = new Vector3(30, 0, 30);
		p.GoHome();
		// GoHome brings a distant car to within 2.1 units of its current waypoint.
		Assert.True(Vector3.Distance(p.car.transform.position, p.way1[p.j].transform.position) <= 2.1f);
		Pathuphill u = s.bergpfade[3];
		u.car.transform.position = new Vector3(-30, 0, 30);
		u.GoHome();
		Assert.True(Vector3.Distance(u.car.transform.position, u.way1[u.j].transform.position) <= 2.1f);
		// A car beside its waypoint with a low turn rate circles it: GoHome gives up and returns.
		Vector3 w = p.way1[p.j].transform.position;
		Hilfe.Stelle(p.car.transform, w.x + 8, 0, w.z, 0);
		p.rotationspeed = 0.5f;
		// For p only the return of GoHome is checked; u's check below shows the car stays more
		// than 2 units away.
		p.GoHome();
		w = u.way1[u.j].transform.position;
		Hilfe.Stelle(u.car.transform, w.x + 8, 0, w.z, 0);
		u.rotationspeed = 0.5f;
		u.GoHome();
		Assert.True(Vector3.Distance(u.car.transform.position, u.way1[u.j].transform.position) > 2);

		// LoadScene(3) loads the level named "3".
		new GameObject("Auswahl").AddComponent<Levelsselect>().LoadScene(3);
		Assert.Equal("3", Application.loadedLevelName);
	}
}
