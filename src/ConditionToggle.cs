/*
 * Switches its Condition between completed and uncompleted on each Toggle call.
 */
using UnityEngine;


public class ConditionToggle : MonoBehaviour {
    public Condition condition;

    public void Toggle() {
        if (condition.completed)
            condition.Uncomplete();
        else
            condition.Complete();
    }
}
