using UnityEngine;

// Assigns the same color to all mesh vertices. This is used for the tweening
// effect in SetColorSender.
public class SetColorReceiver : MonoBehaviour {
	/// The color to assign.
	public Color color = Color.white;
	private Color oldColor = Color.white;
	
	/// Assigns the current color. This function is called by other messages.
	public void SetColor( Color newColor ) {
		// oldColor starts white, so a first call with white leaves the mesh colors unset.
		if( oldColor == newColor ) {
			return;
		}
		oldColor = newColor;
		// This edits the shared mesh, so every object using it takes the color.
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		Color[] colors = new Color[ mesh.vertexCount ];
		for( int v = 0; v < colors.Length; ++v ) {
			colors[v] = newColor;
		}
		mesh.colors = colors;
	}
}
