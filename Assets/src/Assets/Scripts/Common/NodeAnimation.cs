/*
 * Shows animated gain icons over one board node when a player effect touches that node, and plays
 * the node's highlight for tutorial events. Effect handlers pass a node or creature to
 * DelayedNodeAnimation. It waits out any ongoing fight and continues only when the cause resolves
 * to this component's node. CreateItems then instantiates one hidden, paused icon per resource and
 * domination point into two lists, and ShowAnimation reveals them in turn. animationCount tracks
 * overlapping ShowAnimation runs, so only the last run to finish fades the object out and clears
 * the lists.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;
using System.Collections.Generic;

public class NodeAnimation : MonoBehaviour {
	public GameObject gainedPrefab;
	
	private List<GameObject> listResources;
	private List<GameObject> listDomination;
	
	private Node node;
	private NodeStats ns;
	
	private PackedSprite nodeAnim;
	/// <summary>
	/// Number of ShowAnimation coroutines currently running.
	/// </summary>
	private int animationCount;
	
	void Start () {
		RegisterEventHandlers();
		InitNodeAnim();
	}
	
	public void RegisterEventHandlers() {
		TutorialUIController.StartNodeAnimationEvent += StartNodeAnimationHandler;
		TutorialUIController.StopNodeAnimationEvent += StopNodeAnimationHandler;
	}
	
	void OnDisable() {
		TutorialUIController.StartNodeAnimationEvent -= StartNodeAnimationHandler;
		TutorialUIController.StopNodeAnimationEvent -= StopNodeAnimationHandler;
	}
	
	private void InitNodeAnim() {
		// The node comes from the IfNode found under this object's parent. nodeAnim is the first
		// PackedSprite on this object or its children, and it stays hidden until an animation
		// plays.
		node = this.transform.parent.GetComponentInChildren<IfNode>().node;
		nodeAnim = this.gameObject.transform.GetComponentInChildren<PackedSprite>();
		nodeAnim.Hide(true);
	}
	
	private void HandlePlayerEffectFromCreature(Player player, PlayerEffect pe, Creature critter) {
		StartCoroutine(DelayedNodeAnimation(critter, pe));
	}
	
	private void HandlePlayerEffectFromNode(Player player, PlayerEffect pe, Node node) {
		StartCoroutine(DelayedNodeAnimation(node, pe));
	}

	private void HandlePlayerEffectFromSpell(Player player, PlayerEffect pe, Spell spell) {
		// A null cause matches neither type check in DelayedNodeAnimation, so spell and
		// received-effect events create no icons.
		HandlePlayerEffectFromNode(player, pe, null);
	}

	private void HandlePlayerReceivedEffectEvent(Player player) {
		HandlePlayerEffectFromNode(player, null, null);
	}
	
	private void HandleTurnChangedEvent(Player.PLAYER_ID playerID) {
			if (node == null) {
				InitNodeAnim();
			}
	}
	
	private IEnumerator DelayedNodeAnimation(object causedBy, PlayerEffect pe) {
		// Polls every 0.1 s until no fight is ongoing, so icons never appear during a fight.
		while (MainGameUIController.Instance.OngoingFight) {
			yield return new WaitForSeconds(0.1f);
		}
		if (causedBy is Node) {
			Node cause = causedBy as Node;
			if (cause == this.node) {
				CreateItems(causedBy, pe);
			}
		} else if (causedBy is Creature) {
			// A creature counts for this node when its HostNode is this node.
			Node cause = ((causedBy as Creature).HostNode);
			if (cause == this.node) {
				CreateItems(causedBy, pe);
			}
		}
	}
	
	public void CreateItems(object causedBy, PlayerEffect pe) {
		if (node == null) {
			InitNodeAnim();
		}
		
		if (listResources == null) listResources = new List<GameObject>();
		if (listDomination == null) listDomination = new List<GameObject>();
		
		if (causedBy is Node) {
			CausedByNode(causedBy as Node, pe);
		}
		if (causedBy is Creature) {
			CausedByCreature(causedBy as Creature, pe);
		}
		
		StartCoroutine(ShowAnimation());
	}
	
	/// <summary>
	/// The icon frame is controlledBy minus 1, so a node controlled by 2 uses frame 1. Each icon is
	/// paused and hidden until ShowAnimation reveals it. Resource icons are appended before
	/// domination icons.
	/// </summary>
	private void CausedByNode(Node node, PlayerEffect pe) {
		ns = node.GetActiveStats() as NodeStats;
		PlayerStats psbc = pe.pEffect as PlayerStats;
		
		if (psbc.resources.HasValue && psbc.resources.Value > 0) {
			for (int i = 0; i < psbc.resources; i++) {
				GameObject objGainedPrefab = Instantiate(gainedPrefab) as GameObject;
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PlayAnim("resource", (int) ns.controlledBy.Value - 1);
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PauseAnim();
				objGainedPrefab.GetComponentInChildren<PackedSprite>().Hide(true);
			
				objGainedPrefab.transform.parent = this.transform;
				listResources.Add(objGainedPrefab);
			}
		}
	
		if (psbc.domination.HasValue && psbc.domination.Value > 0) {
			for (int i = 0; i < psbc.domination; i++) {
				GameObject objGainedPrefab = Instantiate(gainedPrefab) as GameObject;
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PlayAnim("domination", (int) ns.controlledBy.Value - 1);
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PauseAnim();
				objGainedPrefab.GetComponentInChildren<PackedSprite>().Hide(true);
			
				objGainedPrefab.transform.parent = this.transform;
				listDomination.Add(objGainedPrefab);
			}
		}
	}
	
	private void CausedByCreature(Creature creature, PlayerEffect pe) {
		PlayerStats psbc = pe.pEffect as PlayerStats;
		
		if (psbc.domination.HasValue && psbc.domination.Value > 0) {
			for (int i = 0; i < psbc.domination; i++) {
				GameObject objGainedPrefab = Instantiate(gainedPrefab) as GameObject;
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PlayAnim("domination", (int) creature.Owner - 1);
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PauseAnim();
				objGainedPrefab.GetComponentInChildren<PackedSprite>().Hide(true);
			
				objGainedPrefab.transform.parent = this.transform;
				listDomination.Add(objGainedPrefab);
			}
		}
	
		if (psbc.resources.HasValue && psbc.resources.Value > 0) {
			for (int i = 0; i < psbc.resources; i++) {
				GameObject objGainedPrefab = Instantiate(gainedPrefab) as GameObject;
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PlayAnim("resource", (int) creature.Owner - 1);
				objGainedPrefab.GetComponentInChildren<PackedSprite>().PauseAnim();
				objGainedPrefab.GetComponentInChildren<PackedSprite>().Hide(true);
			
				objGainedPrefab.transform.parent = this.transform;
				// Creature resource icons go to the front of the list, ahead of icons from earlier
				// calls, while domination icons are appended.
				listResources.Insert(0, objGainedPrefab);
			}
		}
	}

	private IEnumerator ShowAnimation() {
		animationCount++;
		
		yield return new WaitForSeconds(0.1f);
		iTweenHelper.FadeInGameObject(this.gameObject, 0.3f, 0, 1.0f, false);
		
		nodeAnim.PlayAnim("play");
		nodeAnim.Hide(false);
		
		// Each shown icon subtracts 0.6 s from a 1.5 s closing pause. One icon leaves 0.9 s; three
		// leave -0.3 s, which is clamped to 0 below.
		float totalWaitTime = 1.5f;
		
		// Count is read on every pass, so icons added by another CreateItems call while this run
		// waits are also shown.
		for (int i = 0; i < listResources.Count; i++) {
			if (listResources[i] != null) {
				totalWaitTime -= 0.6f;

				// Every icon starts at the same local point, fades in and drifts 6 units up over
				// 10 s. It is unhidden 0.05 s later, and DelayedFade then fades and destroys it.
				listResources[i].transform.localPosition = new Vector3(0.7f, -2.3f, -0.1f);
				iTweenHelper.FadeInGameObject(listResources[i], 0.5f, 0);
				iTween.MoveBy(listResources[i], new Vector3(0f, 6f, 0f), 10f);
	
				yield return new WaitForSeconds(0.05f);

				// Re-checked after the wait because a destroyed GameObject compares equal to null
				// in Unity.
				if (listResources[i] != null) {
					listResources[i].GetComponentInChildren<PackedSprite>().Hide(false);
					StartCoroutine(DelayedFade(listResources[i], 1.2f));
				}

				yield return new WaitForSeconds(0.6f);
			}
		}
		
		for (int i = 0; i < listDomination.Count; i++) {
			if (listDomination[i] != null) {
				totalWaitTime -= 0.6f;

				listDomination[i].transform.localPosition = new Vector3(0.7f, -2.3f, -0.1f);
				iTweenHelper.FadeInGameObject(listDomination[i], 0.5f, 0);
				iTween.MoveBy(listDomination[i], new Vector3(0f, 6f, 0f), 10f);
	
				yield return new WaitForSeconds(0.05f);

				if (listDomination[i] != null) {
					listDomination[i].GetComponentInChildren<PackedSprite>().Hide(false);
					StartCoroutine(DelayedFade(listDomination[i], 1.2f));
				}			

				yield return new WaitForSeconds(0.6f);
			}
		}

		if (totalWaitTime < 0) totalWaitTime = 0;
		
		yield return new WaitForSeconds(totalWaitTime);
		
		animationCount--;
		// Only the last overlapping run fades the node out. Earlier finishers go straight to
		// RemoveOldGOs, which then does nothing.
		if (animationCount == 0) {
			iTweenHelper.FadeOutGameObject(this.gameObject, 1f, 0, 0, false);
			
			yield return new WaitForSeconds(0.5f);
		}
		 
		RemoveOldGOs();
	}
	
	IEnumerator DelayedFade(GameObject go, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		if (go != null) {
			iTweenHelper.FadeOutGameObject(go, 0.5f, 0, 0);
			Destroy(go, 0.6f);
		}
	}
	
	private void RemoveOldGOs() {
		// Checked again because another run may have started during the 0.5 s fade wait.
		if (animationCount == 0) {
			nodeAnim.Hide(true);
			listResources.Clear();
			listDomination.Clear();
		}
	}
	
	private void StartNodeAnimationHandler (NodeStats.NODE_TYPE type) {
		ns = node.GetActiveStats() as NodeStats;
		bool yes = true;
		if (ns.type == type) {
			if (ns.type == NodeStats.NODE_TYPE.STRONGHOLD) {
				// && binds tighter than ||, so each tutorial stage is paired with its own turn:
				// RULES_1 on turn 5, RULES_2 on 11 and RULES_3 on 7. On those turns, a stronghold
				// with deployableForP1 true is not highlighted.
				if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1 && Game.Instance.TurnNumber == 5
					|| TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2 && Game.Instance.TurnNumber == 11
					|| TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_3 && Game.Instance.TurnNumber == 7) {
					if (ns.deployableForP1 == yes)
						return;
				}			
			}
			
			nodeAnim.PlayAnim("play");
			nodeAnim.Hide(false);
			// The highlight lasts 2 s, fades over 1 s, then stops and hides a second later.
			StartCoroutine(DelayedStopAnim());
		}
	}
	
	private void StopNodeAnimationHandler (NodeStats.NODE_TYPE type) {
		ns = node.GetActiveStats() as NodeStats;
		if (ns.type == type) {
			nodeAnim.StopAnim();
			nodeAnim.Hide(true);
		}
	}

	private IEnumerator DelayedStopAnim() {
		yield return new WaitForSeconds(2);
		iTweenHelper.FadeOutGameObject(this.gameObject, 1f, 0, 0, false);
		yield return new WaitForSeconds(1);
		nodeAnim.StopAnim();
		nodeAnim.Hide(true);
	}
}
