/*
 * Empty MonoBehaviour that declares nothing; any effect comes from attaching it.
 */
using UnityEngine;

public class WallScrpt : MonoBehaviour {
	
}
