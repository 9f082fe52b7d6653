/*
 * Combat tests on the driving scene built by Hilfe.Fahrt. Shooting with key A damages and kills a
 * spider and counts the kill, while shots that miss or hit the wall change no health. Bombs play
 * their sound from the start, remove a nearby spider together with themselves, and explode when
 * the player drives onto them. The health bar shrinks, heals up to a cap, and a hit at zero health
 * loads the menu.
 */
using System.Linq;
using MadLevelManager;
using UnityEngine;
using Xunit;

public class KampfTests {
	[Fact]
	public void KeyAShootsTheSpiderInFrontAndCountsTheKill() {
		Szene s = Hilfe.Fahrt();
		SpiderDie spinne = s.spinnen[0];
		int kills = s.spieler.numberOfKills;
		// Each shot takes 20: after i shots health is 100 - 20i, so four shots leave 20 and the
		// fifth kills.
		for (int i = 1; i <= 4; i++) {
			s.Frames(1, "IconA");
			Assert.Equal(100 - 20 * i, spinne.health);
		}
		s.Frames(1, "IconA");
		Assert.False(Szene.Da(spinne));
		Assert.Equal(kills + 1, s.spieler.numberOfKills);
		Assert.Equal("TOTAL KILLS: " + (kills + 1), s.gui.message2.text);

		// A shot that hits nothing, or the wall, changes no health.
		s = Hilfe.Fahrt();
		// Facing +x from (-20, 0, -16) the shot meets nothing; facing 270 from (-23, 0, 6) it
		// meets the wall.
		Hilfe.Stelle(s.spieler, -20, 0, -16, 90);
		s.Frames(1, "IconA");
		Hilfe.Stelle(s.spieler, -23, 0, 6, 270);
		s.Frames(1, "IconA");
		Assert.Equal(100, s.spinnen[0].health);
	}

	[Fact]
	public void BombsSoundExplodeOnThePlayerAndHurtSpiders() {
		Szene s = Hilfe.Fahrt();
		Bomb bombe = s.bomben[0];
		Assert.True(bombe.Putbomb.isPlaying);
		Assert.Same(bombe.sounds[0], bombe.Putbomb.clip);
		// The second bomb touches a spider of 40 health: it dies, and the bomb is gone.
		Assert.False(Szene.Da(s.spinnen[1]));
		Assert.False(Szene.Da(s.bomben[1]));
		Assert.Equal(0, s.spinnen[1].health);

		// No explosion at the first bomb before the drive; after 120 frames of throttle the car
		// has reached it and a clone stands at its position.
		Assert.DoesNotContain(FrameLoop.Objects(), g => g.name == "Explosion(Clone)" && g.transform.position == bombe.transform.position);
		s.Frames(120, "IconUp");
		Assert.False(Szene.Da(bombe));
		Assert.Contains(FrameLoop.Objects(), g => g.name == "Explosion(Clone)" && g.transform.position == bombe.transform.position);
	}

	[Fact]
	public void HealthBarShrinksHealsAndLosesAtZero() {
		Szene s = Hilfe.Fahrt();
		AutoController p = s.spieler;
		Transform bar = p.healthBar.transform;
		float x = bar.position.x;
		p.takehit();
		// A hit takes 1 off the bar's scale and moves it 0.0128 in x; a heal adds 1 but stops at
		// 14.96, so the second heal changes nothing.
		Assert.Equal(13.96f, bar.localScale.x, 4);
		Assert.Equal(x - 0.0128f, bar.position.x, 4);
		p.heal();
		Assert.Equal(14.96f, bar.localScale.x, 4);
		p.heal();
		Assert.Equal(14.96f, bar.localScale.x, 4);

		// With 0.04 left, a hit clamps the scale to 0 instead of going negative, and the game is
		// not yet lost.
		bar.localScale = new Vector3(0.04f, 0.3f, 1);
		p.takehit();
		Assert.Equal(0f, bar.localScale.x, 4);
		Assert.NotEqual("menu", Application.loadedLevelName);
		// A hit at zero loses: after one frame, the message shows and "menu" is the loaded level
		// both in Application and in MadLevel.
		p.takehit();
		s.Frames(1);
		Assert.Equal("YOU LOST!", s.gui.message.text);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal("menu", MadLevel.currentLevelName);
	}
}
