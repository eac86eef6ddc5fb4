/*
 * Each frame drives the group's vrTransform from this object's world x and y position, Z rotation
 * and local scale, each adjusted by its offset.
 */
using UnityEngine;

public class UvMapperGroupPositionControll : MonoBehaviour {

	public UVMapperGroup2D group;
	public float rotationOffset;
	public Vector2 positionOffset = Vector2.zero;
	public Vector2 scaleOffset = Vector2.one;

	// Update is called once per frame
	void Update () {

		if(group == null) return;

		Vector2 newPosition = new Vector2(transform.position.x, transform.position.y) + positionOffset;
		float newRotation = transform.rotation.eulerAngles.z + rotationOffset;
		Vector2 newScale = new Vector2(transform.localScale.x, transform.localScale.y);
		// Component-wise product: a local scale of (2,3) with a scaleOffset of (0.5,1) gives
		// (1,3).
		newScale.Scale(scaleOffset);

		group.vrTransform.TRS(newPosition, newRotation, newScale);
	}
}
