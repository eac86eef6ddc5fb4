using UnityEngine;

/// <summary>
/// Has no behaviour in Start or Update.
/// </summary>
public class SpriteUtils : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
