/*
 * Each frame, in edit mode too, numbers the sortingOrder of renderers below this object
 * depth-first in hierarchy order, starting at layerIndexStart. Any child that has its own
 * SpriteSorter is skipped together with its whole subtree.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SpriteSorter : MonoBehaviour {
    
    public int layerIndexStart;
    public bool sort = true;

    static int LayerIndex; 

	// Update is called once per frame
	void Update () {
        Sort();
	}

    void Sort() { 
        if(!sort) return;
        LayerIndex = layerIndexStart;
        Sort(transform);
    }

    void Sort(Transform trans) {

        if(trans.childCount > 0) {
            foreach(Transform child in trans) { 

                SpriteSorter sorter = child.GetComponent<SpriteSorter>();
                if(sorter != null) continue;
                if(child.GetComponent<Renderer>() != null) {
                    // With a start of 10, a child A, its child B and a next child C get 10, 11 and
                    // 12. The root's own renderer is left unchanged.
                    child.GetComponent<Renderer>().sortingOrder  = LayerIndex++;
                }
                Sort(child);
            }
        }
    }
}
