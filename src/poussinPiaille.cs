/*
 * On entering this animator state, calls PoussinPiaille on the object's NavmeshToPlatformerPoussin
 * component.
 */
using UnityEngine;

public class poussinPiaille : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<NavmeshToPlatformerPoussin>().PoussinPiaille();       
    }
}
