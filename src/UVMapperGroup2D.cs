/*
 * Each frame copies this group's vrTransform into every assigned UVMapper2D, skipping null
 * entries, so all members project UVs through one transform.
 */
using UnityEngine;

public class UVMapperGroup2D : MonoBehaviour {

	public UVMapper2D[] uvMappers;
	
	public SVGImporter.Rendering.SVGTransform2D vrTransform;
	
	
	void Update () {
		UpdateTransforms();
	}
	
	protected void UpdateTransforms() {
		
		if(uvMappers == null || uvMappers.Length == 0) return;
		
		for(int i = 0; i < uvMappers.Length; i++) {
			
			if(uvMappers[i] == null) continue;
			
			uvMappers[i].vrTransform.SetTransform(vrTransform);		
		}
	}
}
