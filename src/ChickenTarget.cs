/*
 * Steps a chicken along an indexed list of target transforms in response to a character. Activate
 * stores the character taken from a collider's rigidbody. After that, each SelectTarget call made
 * while the chicken is not moving shifts selectedIndex up by one if the chicken is to the right of
 * the character, and down by one otherwise.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChickenTarget : MonoBehaviour {
    public MoveToPosition chicken;
    public Transform character;

    public List<Transform> targets;
    public int selectedIndex;
    private int lastFrame;

    private bool activated;


    public void Activate(Collider2D collider) {
        activated = true;
        character = collider.attachedRigidbody.transform;
    }

    public void SelectTarget() {
        if (!activated) return;

        if (!chicken.moving) {
            if (chicken.transform.position.x > character.position.x)
                MoveRight();
            else MoveLeft();
        }
    }

    private void MoveLeft() {
        // Both directions share lastFrame, so the target changes at most one step per frame
        // however many calls arrive.
        if (lastFrame == Time.frameCount) return;
        lastFrame = Time.frameCount;

        // The index stops at the ends of the list instead of wrapping around.
        if (selectedIndex == 0) return;

        selectedIndex--;
        chicken.target = targets[selectedIndex];
    }

    private void MoveRight() {
        if (lastFrame == Time.frameCount) return;
        lastFrame = Time.frameCount;

        if (selectedIndex == targets.Count - 1) return;

        selectedIndex++;
        chicken.target = targets[selectedIndex];
    }
}
