/*
 * On Awake, creates a child sprite from symbolPrefab; SetSymbol then shows one frame of its
 * "Symbols" animation, chosen by index and held still.
 */
using UnityEngine;
using GarbeRio.GameEngine.ResourceManagement;


public class DeckSymbolBase : MonoBehaviour
{
	public GameObject symbolPrefab;
	
	protected PackedSprite symbolSprite;
	/// <summary>
	/// Awake is virtual, so a subclass can change this value before calling the base Awake, which
	/// reads it to place the sprite.
	/// </summary>
	protected Vector3 symbolPosition = new Vector3(0, 0, 0); // origo, will be different if symbol is small
	
	private const string symbolAnim = "Symbols";

	protected virtual void Awake()
	{
		GameObject go = (GameObject)GameObject.Instantiate(symbolPrefab, symbolPosition, Quaternion.identity) as GameObject;
		go.transform.parent = gameObject.transform; // child of itemlist / scrollbarbutton / container
		
		symbolSprite = go.GetComponent<PackedSprite>() as PackedSprite;
	}

	public void SetSymbol(int symbolIndex)
	{
		// Requires Awake to have run, since symbolSprite is created there; pausing keeps the
		// chosen frame on screen.
		symbolSprite.PlayAnim(symbolAnim, symbolIndex);
		symbolSprite.PauseAnim();
	}
}
