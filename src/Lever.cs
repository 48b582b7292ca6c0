/*
 * Component with only an empty Start; adding it changes nothing.
 */
using UnityEngine;

public class Lever : MonoBehaviour {

	
	void Start () {
	}
}
