/*
 * An empty behaviour that Game passes to each car's handout.
 */
using UnityEngine;

public class ThreeLiners : MonoBehaviour {
}
