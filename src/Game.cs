using UnityEngine;

/// <summary>
/// Runs the driving scene: builds the road map at start, then each frame reads the GUI input and
/// drives every car, the dashboard and the message lines.
/// </summary>
public class Game : MonoBehaviour {
	public AutoController[] autos;
	public int idSelected;
	public GuiController gui;
	public Camera mainCamera;
	public GameObject zielPrefab;
	public ThreeLiners threeLiners;
	public bool useShadows = true;
	public AutoPointer pointer = new AutoPointer();
	// One target colour per car, repeated when there are more cars.
	public Color[] zielFarben = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };
	private AutoActions actions = new AutoActions();

	public class Controls {
		public static int fingersUsed;
		public static bool touchSupport;
	}

	void Start () {
		Controls.touchSupport = Input.touchSupported;
		StrassenKarte karte = new StrassenKarte(GameObject.Find("Strassen").transform);
		for (int i = 0; i < autos.Length; i++) {
			autos[i].createZiel(zielPrefab, zielFarben[i % zielFarben.Length]);
			autos[i].handout(karte, threeLiners);
			autos[i].initShadowSprites(useShadows);
			autos[i].tweakCenterOfMass(autos[i].centerMass);
		}
	}

	void Update () {
		AutoController selected = null;
		actions.clear();
		gui.clearMotions();
		gui.updateInputs(actions);
		foreach (AutoController ac in autos) {
			ac.feedActions(idSelected, actions, pointer, mainCamera, gui.guiCamera, gui.speedometer);
			ac.updateStates();
			ac.executeActions();
			ac.moveGameObject();
			ac.updateZielStrasse();
			ac.updateShadowSprites();
			ac.updateBanner(mainCamera);
			if (ac.id == idSelected) { selected = ac; }
		}
		gui.updateDisplay(actions, selected);
		GuiMessager.updateText();
	}
}
