/*
 * Each test builds the driving scene through Hilfe.Fahrt and advances it frame by frame, then
 * checks timed behaviour at 60 frames per second. The first test checks the traffic light's phase
 * sequence, its lamp colours and where its light source sits. The second checks that the two GUI
 * message lines each clear after their own duration, independently of each other. Colours are
 * compared through ToString, so differences finer than two decimals do not fail a test.
 */
using UnityEngine;
using Xunit;

public class AmpelTests {
	/// <summary>
	/// The expected colour of a lit lamp: rgb times 1.8 with alpha kept, for example red 0.5
	/// becomes 0.9.
	/// </summary>
	static Color Hell(Color c) { return new Color(c.r * 1.8f, c.g * 1.8f, c.b * 1.8f, c.a); }

	[Fact]
	public void TrafficLightCyclesRedRedYellowGreenYellow() {
		Szene s = Hilfe.Fahrt();
		Transform l = s.ampel.transform.FindChild("Lichter");
		Material rot = l.FindChild("Rot").GetComponent<MeshRenderer>().material;
		Material gelb = l.FindChild("Gelb").GetComponent<MeshRenderer>().material;
		Material gruen = l.FindChild("Gruen").GetComponent<MeshRenderer>().material;
		Light quelle = l.FindChild("Quelle").GetComponent<Light>();
		// Read before any phase begins, these are the unlit colours that the later checks brighten
		// or expect back.
		Color r = rot.color, y = gelb.color, g = gruen.color;
		// anlaufzeit 2 s, green (and red) 3 s, yellow (and red with yellow) 1 s.
		float[] zeiten = { 1.9f, 2.1f, 4.9f, 5.1f, 6.1f, 8.9f, 9.1f, 10.1f };
		// Read with zeiten: -1 before 2 s, 0 from 2 to 5 s (red), 1 from 5 to 6 s (red with
		// yellow), 2 from 6 to 9 s (green), 3 from 9 to 10 s (yellow), then 0 again.
		int[] phasen = { -1, 0, 0, 1, 2, 2, 3, 0 };
		for (int i = 0; i < zeiten.Length; i++) {
			// (int)(t * 60 + 0.5) is the frame number at t seconds, for example 1.9 s gives 114;
			// subtracting Time.frameCount runs only the frames still missing.
			s.Frames((int)(zeiten[i] * 60 + 0.5f) - Time.frameCount);
			Assert.Equal(phasen[i], s.ampel.phase);
			// At 5.1 s, in phase 1: red and yellow are both lit, and the light source sits halfway
			// between them with the mixed colour.
			if (i == 3) {
				Assert.Equal(Hell(r).ToString(), rot.color.ToString());
				Assert.Equal(Hell(y).ToString(), gelb.color.ToString());
				Assert.Equal(g.ToString(), gruen.color.ToString());
				Assert.True(quelle.transform.position == (l.FindChild("Rot").position + l.FindChild("Gelb").position) * 0.5f);
				Assert.Equal(Color.Lerp(Hell(r), Hell(y), 0.5f).ToString(), quelle.color.ToString());
			}
			// At 6.1 s, in phase 2: red is back to its base colour, green is lit, and the light
			// source has moved onto the green lamp.
			if (i == 4) {
				Assert.Equal(r.ToString(), rot.color.ToString());
				Assert.Equal(Hell(g).ToString(), gruen.color.ToString());
				Assert.True(quelle.transform.position == l.FindChild("Gruen").position);
			}
		}
	}

	[Fact]
	public void MessageLinesClearAfterTheirOwnDuration() {
		Szene s = Hilfe.Fahrt();
		// Five seconds of frames let the first line expire before the second line is set.
		GuiMessager.setText(1f, "eins");
		s.Frames(300);
		GuiMessager.setText2(2f, "zwei");
		s.Frames(1);
		Assert.Equal("", s.gui.message.text);
		Assert.Equal("zwei", s.gui.message2.text);
		s.Frames(125);
		Assert.Equal("", s.gui.message2.text);

		GuiMessager.setText(1f, "eins");
		GuiMessager.setText2(2f, "zwei");
		// 65 frames are just over the 1 s of the first line but within the 2 s of the second; 130
		// frames are past both.
		s.Frames(65);
		Assert.Equal("", s.gui.message.text);
		Assert.Equal("zwei", s.gui.message2.text);
		s.Frames(65);
		Assert.Equal("", s.gui.message.text);
		Assert.Equal("", s.gui.message2.text);
	}
}
