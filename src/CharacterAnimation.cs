/*
 * Forwards gameplay events to an Animator as named triggers, once SetAnimator has installed the
 * serialized controller on it. Every other method needs SetAnimator to have been called first.
 */
using UnityEngine;

public class CharacterAnimation : MonoBehaviour {

    [SerializeField] private RuntimeAnimatorController animController;
    private Animator myAnimator;
    /// <summary>
    /// Limits Land to one trigger per jump. Jump clears the flag so that the next landing can fire
    /// again.
    /// </summary>
    private bool landTriggered = false;

    private void Start()    {

    }

    public void SetAnimator(Animator animator)  {
        this.myAnimator = animator;
        myAnimator.runtimeAnimatorController = animController;
    }

    public void Jump() {
        landTriggered = false;
        myAnimator.SetTrigger("Jump");
    }

    public void Revive()    {
        // Clears a Death trigger that was set but not yet used, so it cannot fire after the
        // revive.
        myAnimator.ResetTrigger("Death");
        myAnimator.SetTrigger("Revive");
    }

    public void Land() {
        if (!landTriggered) {
            myAnimator.SetTrigger("Land");
            landTriggered = true;        
        }
    }

    public void Death() {
        myAnimator.SetTrigger("Death");
    }

    void Update () {

    }
}
