/*
 * When the animator leaves this state, the player singleton's attack flag is cleared and
 * DropedAnim runs.
 */
using UnityEngine;

public class DropAttack : StateMachineBehaviour {

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PlayerMoveController.Inst.attack = false;
		PlayerMoveController.Inst.DropedAnim ();
	}
	
}
