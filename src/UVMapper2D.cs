/*
 * Before each render, keeps a private clone of sharedMesh and rewrites its UVs as a planar
 * projection through vrTransform, then sets the clone on the MeshFilter. Each vertex is moved by
 * the transform's position, turned by minus its rotation, divided by its scale and shifted by 0.5,
 * so the area the transform covers maps to 0 to 1. worldSpace folds this object's world-to-local
 * matrix into vrTransform first. The clone and its cached arrays are rebuilt only when a different
 * sharedMesh is assigned.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent( typeof( MeshRenderer ) )] 
[RequireComponent( typeof( MeshFilter ) )]
public class UVMapper2D : MonoBehaviour {

	public Mesh sharedMesh;
	public bool worldSpace;

	/// <summary>
	/// Records which source mesh localMesh was cloned from, so a re-clone happens only when the
	/// reference changes.
	/// </summary>
	protected Mesh lastSharedMesh;
	public SVGImporter.Rendering.SVGTransform2D vrTransform;

	protected Mesh localMesh;
	protected MeshFilter meshFilter;
	protected Vector2[] uv;
	protected Vector3[] vertices;

	protected SVGImporter.Rendering.SVGTransform2D tempTransform = new SVGImporter.Rendering.SVGTransform2D();

	void OnWillRenderObject() {

		if(meshFilter == null) meshFilter = this.GetComponent<MeshFilter>();

		// Clearing the caches makes the next mesh that is assigned clone again.
		if(sharedMesh == null) {
			meshFilter.sharedMesh = null;
			uv = null;
			vertices = null;
			lastSharedMesh= null;
		}
		else {
			if(sharedMesh != lastSharedMesh) {
				// Destroys the previous clone so clones do not pile up; DestroyImmediate also
				// works in edit mode.
				if(localMesh != null) DestroyImmediate(localMesh);
				localMesh = CloneMesh(sharedMesh);
				uv = new Vector2[sharedMesh.vertexCount];
				// Vertices are cached from the clone, so edits made later to the source mesh's
				// vertices are not picked up until a different mesh is assigned.
				vertices = (Vector3[])localMesh.vertices.Clone();
				lastSharedMesh = sharedMesh;
			}
			meshFilter.sharedMesh = UpdateUV(localMesh);
		}
    }
	
	protected Mesh UpdateUV(Mesh mesh) {
		
		int numOfVerts = mesh.vertexCount;

		// Copies vrTransform so the public field is never changed. In worldSpace the copy is
		// replaced with the decomposed combined matrix.
		tempTransform.SetTransform(vrTransform);


		if(worldSpace){ 
			tempTransform = SVGImporter.Rendering.SVGTransform2D.DecomposeMatrix(transform.worldToLocalMatrix * vrTransform.matrix);
		}


		Quaternion rot = Quaternion.Euler (0, 0, -tempTransform.rotation);	
		
		// A scale of zero on an axis gives a factor of 0 instead of dividing by zero, so that UV
		// axis becomes 0.5.
		Vector2 scaleRatio = new Vector2(tempTransform.scale.x == 0 ? 0 : 1/tempTransform.scale.x,	tempTransform.scale.y == 0 ? 0 : 1/tempTransform.scale.y);

		
		
		// For example, position (1,0), rotation 0 and scale (2,2) map vertex (2,1) to (1,1), then
		// (0.5,0.5), then UV (1,1).
		for(int i = 0; i < numOfVerts; i++) {

			uv[i].x = vertices[i].x - tempTransform.position.x; 
			uv[i].y = vertices[i].y - tempTransform.position.y;
			
			uv[i] = rot * uv[i];
			
			uv[i].x *=  scaleRatio.x;
			uv[i].y *=  scaleRatio.y;
			
			uv[i].x +=  0.5f;
			uv[i].y +=  0.5f;
		}

		mesh.uv = uv;
		
		return mesh;
	}

	protected Mesh CloneMesh( Mesh mesh ) {

		if( mesh == null )
			return null;

		var clone = new Mesh();
		clone.name = mesh.name + " Instance";
		clone.vertices = ( Vector3[] )mesh.vertices.Clone();
		clone.triangles = ( int[] )mesh.triangles.Clone();
		if( mesh.uv != null && mesh.uv.Length > 0 ) clone.uv = ( Vector2[] )mesh.uv.Clone();
		if( mesh.uv2 != null && mesh.uv2.Length > 0 ) clone.uv2 = ( Vector2[] )mesh.uv2.Clone();
		if( mesh.uv3 != null && mesh.uv3.Length > 0 ) clone.uv3 = ( Vector2[] )mesh.uv3.Clone();
		if( mesh.uv4 != null && mesh.uv4.Length > 0 ) clone.uv4 = ( Vector2[] )mesh.uv4.Clone();
		if( mesh.colors32 != null && mesh.colors32.Length > 0 ) clone.colors32 = ( Color32[] )mesh.colors32.Clone();
		if( mesh.normals != null && mesh.normals.Length > 0 ) clone.normals = ( Vector3[] )mesh.normals.Clone();
		if( mesh.tangents != null && mesh.tangents.Length > 0 ) clone.tangents = ( Vector4[] )mesh.tangents.Clone();
		clone.bounds = mesh.bounds;
		return clone;
	}

	/// <summary>
	/// Takes the translation from column 3 and the Z angle from a look rotation of column 2 with
	/// column 1 as up. Scale comes from the lengths of the x and y parts of columns 0 and 1.
	/// </summary>
	protected SVGImporter.Rendering.SVGTransform2D DecomposeMatrix(Matrix4x4 matrix) {
		return new SVGImporter.Rendering.SVGTransform2D(new Vector2(matrix[0,3],matrix[1,3]),
		                                                Quaternion.LookRotation(new Vector3(matrix[0,2],matrix[1,2],matrix[2,2]),new Vector3(matrix[0,1],matrix[1,1],matrix[2,1])).eulerAngles.z,
		                                                new Vector2(new Vector2(matrix[0,0],matrix[1,0]).magnitude,new Vector2(matrix[0,1],matrix[1,1]).magnitude));
	}


	void OnEnable() {
    }

    void OnDisable() {
    }
}
