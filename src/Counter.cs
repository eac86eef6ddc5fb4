/*
 * Counts calls and raises onComplete the first time the count reaches counterLimit. Reset clears
 * both the count and the completed flag, so the event can fire again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class Counter : MonoBehaviour {
    #region Variables
    [System.Serializable]
    public class TriggerEvent : UnityEvent { }



    public int counterLimit = 3;
    private int counter;

    private bool completed;


    [SerializeField]
    [FormerlySerializedAs("onComplete")]
    protected TriggerEvent m_onComplete = new TriggerEvent();
    public TriggerEvent onComplete { get { return m_onComplete; } set { m_onComplete = value; } }
    #endregion


    #region API
    /// <summary>
    /// Stops at zero and leaves completed set. Example: with a limit of 3, count to 3 (the event
    /// fires), drop to 2, then rise to 3 again: no second event.
    /// </summary>
    public void Decrement() {
        if (counter > 0)
            counter--;
    }

    public void Increment() {
        counter++;
        CheckLimit();
    }

    public void Reset() {
        counter = 0;
        this.completed = false;
    }

    /// <summary>
    /// Any value is accepted, including negative ones, and the limit is checked right away.
    /// </summary>
    public void SetCounter(int counter) {
        this.counter = counter;
        CheckLimit();
    }
    #endregion


    private void CheckLimit() {
        if (counter >= counterLimit && !this.completed) {
            this.completed = true;
            m_onComplete.Invoke();
        }
    }
}
