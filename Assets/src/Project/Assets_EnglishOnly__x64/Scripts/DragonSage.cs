/*
 * An empty Unity component; Start and Update do nothing.
 */
using UnityEngine;
using GarbeRio.GameEngine;
 
 public class Ability_DragonSage : MonoBehaviour
 {
 	void Start()
 	{
 	}

 	void Update()
 	{
 	}
 }
