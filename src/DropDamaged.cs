/*
 * Keeps the player's damaged flag true exactly while the animator is in the state this behaviour
 * is attached to.
 */
using UnityEngine;

public class DropDamaged : StateMachineBehaviour {

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PlayerController.Inst.damaged = true;
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PlayerController.Inst.damaged = false;
	}
	
}
