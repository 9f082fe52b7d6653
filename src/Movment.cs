/*
 * An empty behaviour, attached to the player's car as dinomovment.
 */
using UnityEngine;

public class Movment : MonoBehaviour {
}
