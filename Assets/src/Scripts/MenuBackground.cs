/*
 * Tints every background tile white with a given alpha, and applies the inspector Alpha at Awake
 * unless it is 1.
 */
using UnityEngine;

public class MenuBackground : MonoBehaviour {
	
	public PackedSprite[] BackgroundTiles = null;
	
	public float Alpha = 1f;

	void Awake() {
	
		if(Alpha != 1) {
			SetBackgroundOpacity(Alpha);
		}
	
	}
	
	public void SetBackgroundOpacity(float opacity) {
		
		foreach(PackedSprite ps in BackgroundTiles) {
			ps.SetColor(new Color(1,1,1,opacity));
		}
		
	}

}
