/*
 * Component with two private GameObject fields and no methods.
 */
using UnityEngine;

public class SplineCutter : MonoBehaviour {

	GameObject cutter1;
	GameObject cutter2;

}
