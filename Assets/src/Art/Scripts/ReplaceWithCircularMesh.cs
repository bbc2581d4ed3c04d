/*
 * Replaces a sprite's renderer with a child object that draws a circle. The radius is half the
 * sprite's width, the sprite's UVs are passed to CircularMesh.Create, and the child is centred on
 * the parent and reuses the parent's material.
 */
using UnityEngine;

/// Creates a mesh housing a circle and removes the current mesh renderer
public class ReplaceWithCircularMesh : MonoBehaviour {
	public int sectorCount = 24;
	
	void Start () {
		SpriteRoot sprite = gameObject.GetComponent<SpriteRoot>();
		float radius = sprite.width / 2;
		Mesh circleMesh = CircularMesh.Create(
			sprite.GetUVs(), radius, sectorCount );
		
		Object.Destroy( gameObject.renderer );
		GameObject meshContainer = new GameObject("Circular mesh replacement");
		meshContainer.transform.parent = transform;
		meshContainer.transform.localPosition = Vector3.zero;
		MeshFilter filter = meshContainer.AddComponent(typeof( MeshFilter )) as MeshFilter;
		filter.sharedMesh = circleMesh;
		meshContainer.AddComponent(typeof( MeshRenderer ));
		// Object.Destroy takes effect only after the current frame, so the parent's renderer can
		// still be read here.
		meshContainer.renderer.sharedMaterial = renderer.sharedMaterial;
	}
}
