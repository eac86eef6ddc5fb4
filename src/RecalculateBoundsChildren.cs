/*
 * When enabled, in edit mode as well as play mode, walks this transform and every descendant
 * depth-first and recalculates the bounds of each mesh found on a MeshFilter.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class RecalculateBoundsChildren : MonoBehaviour {

    int index = 0;

	void OnEnable () {
        RecalculateBounds(transform);
	}

    private void RecalculateBounds(Transform trs) { 
        if(trs == null) return;

         MeshFilter meshFilter = trs.gameObject.GetComponent<MeshFilter>();
         // The change is made on the shared mesh asset, so every object using that mesh sees the
         // new bounds.
         if(meshFilter != null && meshFilter.sharedMesh != null) {
            meshFilter.sharedMesh.RecalculateBounds();
        }

        if(trs.childCount == 0) return;

        foreach(Transform child in trs) { 
            RecalculateBounds(child);
        }
    }
}
