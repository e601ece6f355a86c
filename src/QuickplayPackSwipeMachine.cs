/*
 * Forwards animator state entry to the QuickplayPackControl given via SetControl as
 * TransitionEnded, doing nothing until one is set.
 */
using UnityEngine;

public class QuickplayPackSwipeMachine : StateMachineBehaviour 
{
    private QuickplayPackControl _control;

    public void SetControl(QuickplayPackControl control)
    {
        _control = control;
    }

    public void TransitionEnded()
    {
        if(_control==null)
            return;

        _control.TransitionEnded();
    }

    public override void OnStateEnter(
        Animator animator, 
        AnimatorStateInfo stateInfo, 
        int layerIndex)
    {
        TransitionEnded ();
    }
}
