/*
 * Places an arrow at a point, turns it about z to point one of four ways, and bobs it up and down
 * until it is hidden. A coroutine snaps the arrow to its stored rest position every 0.85 s and
 * starts a named iTween rise of 2 units. That tween's completion callback, BounceBack, starts the
 * matching fall. HideArrow ends both the coroutine and the tween, then parks the arrow at (200,
 * 200, 200).
 */
using UnityEngine;
using System.Collections;

public class TutorialArrow : MonoBehaviour {
	
	public enum ArrowDirection
	{
		UP = 1,
		DOWN = 2,
		LEFT = 3,
		RIGHT = 4
	}
	
	private ArrowDirection currentDirection;
	public ArrowDirection CurrentDirection
	{
		get { return currentDirection; }
		private set { currentDirection = value; }
	}
	
	private bool bouncing;
	public bool Bouncing
	{
		get { return bouncing;}
		private set { bouncing = value;}
	}
	
	/// <summary>
	/// Rest position. Each bounce cycle resets to it, so no offset left by a tween can build up.
	/// </summary>
	private Vector3 currentOriginalPosition;
	
	public void SetupArrow(Vector3 position, ArrowDirection direction)
	{
		currentOriginalPosition = position;
		transform.position = position;
		CurrentDirection = direction;
		// Positive z angles turn counter-clockwise, so LEFT is 90 and RIGHT is 270.
		switch(direction)
		{
		case ArrowDirection.UP:
			transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			break;
		case ArrowDirection.DOWN:
			transform.rotation = Quaternion.Euler(0f, 0f, 180f);
			break;
		case ArrowDirection.LEFT:
			transform.rotation = Quaternion.Euler(0f, 0f, 90f);
			break;
		case ArrowDirection.RIGHT:
			transform.rotation = Quaternion.Euler(0f, 0f, 270f);
			break;
		default:
			transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			break;
		}
		StartBouncing();
	}
	
	public void HideArrow()
	{
		StopBouncing();
		transform.position = new Vector3(200f, 200f, 200f);
	}
	
	void StartBouncing()
	{
		Bouncing = true;
		StartCoroutine(Bounce());
	}
	
	void StopBouncing()
	{
		Bouncing = false;
		StopAllCoroutines();
		// StopAllCoroutines ends only the loop, not a tween that is already moving.
		iTween.StopByName(gameObject, "boing");
		transform.position = currentOriginalPosition;
	}
	
	IEnumerator Bounce()
	{
		while(Bouncing)
		{
			gameObject.transform.position = currentOriginalPosition;
			iTween.MoveBy(gameObject, iTween.Hash("name", "boing", "amount", new Vector3(0f, 2f, 0f), "time", .4f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "BounceBack"));
			// The 0.4 s rise plus the 0.4 s fall leaves the arrow still for 0.05 s before the next
			// cycle.
			yield return new WaitForSeconds(.85f);
		}
	}
	
	/// <summary>
	/// Called by name from the rising tween's oncomplete. It reuses the name "boing" so
	/// StopBouncing can halt it too.
	/// </summary>
	void BounceBack()
	{
		iTween.MoveBy(gameObject, iTween.Hash("name", "boing", "amount", new Vector3(0f, -2f, 0f), "time", .4f, "easetype", iTween.EaseType.easeOutQuad));
	}
	
}
