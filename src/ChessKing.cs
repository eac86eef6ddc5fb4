/*
 * Plays actions on an animator. Fight, Attack and Defend each fire their trigger, clear the Idle
 * bool, and schedule Idle 0.1 s later. Idle resets the Attack and Defend triggers and sets Idle
 * back to true.
 */
using UnityEngine;


public class ChessKing : MonoBehaviour {
    public Animator animator;

    public void Fight() {
        animator.SetTrigger("Fight");
        animator.SetBool("Idle", false);
        Invoke("Idle", 0.1f);
    }

    public void Attack() {
        animator.SetTrigger("Attack");
        animator.SetBool("Idle", false);
        Invoke("Idle", 0.1f);
    }

    public void Defend() {
        animator.SetTrigger("Defend");
        animator.SetBool("Idle", false);
        Invoke("Idle", 0.1f);
    }

    /// <summary>
    /// Cancels a pending return to Idle, so the loss pose stays.
    /// </summary>
    public void Loss() {
        CancelInvoke("Idle");
        animator.SetTrigger("Loss");
        animator.SetBool("Idle", false);
    }

    public void Idle() {
        animator.ResetTrigger("Defend");
        animator.ResetTrigger("Attack");
        animator.SetBool("Idle", true);
    }
}
