/*
 * Ties three conditions to a timed flight. ActivateFlying completes flyingCondition, raises
 * onActivateFlying, and schedules DeactivateFlying after flightDuration seconds; if perchCondition
 * is already complete, birdCondition completes at once. When the flight ends and the perch is
 * still incomplete, flyingCondition is uncompleted and onDeactivateFlying fires. Otherwise
 * birdCondition is completed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class ElectricBird : MonoBehaviour {
    [System.Serializable]
    public class TriggerEvent : UnityEvent { }



    public Condition perchCondition;
    public Condition birdCondition;
    public Condition flyingCondition;
    protected bool activatedFlying;
    public float flightDuration = 2.0f;

    [SerializeField]
    [FormerlySerializedAs("onActivateFlying")]
    protected TriggerEvent m_onActivateFlying = new TriggerEvent();
    public TriggerEvent onActivateFlying { get { return m_onActivateFlying; } set { m_onActivateFlying = value; } }

    [FormerlySerializedAs("onDeactivateFlying")]
    [SerializeField]
    protected TriggerEvent m_onDeactivateFlying = new TriggerEvent();
    public TriggerEvent onDeactivateFlying { get { return m_onDeactivateFlying; } set { m_onDeactivateFlying = value; } }


    public void ActivateFlying() {
        // activatedFlying blocks reactivation until DeactivateFlying runs. Repeated calls during a
        // flight therefore neither extend it nor raise the event again.
        if (!activatedFlying) {
            this.activatedFlying = true;

            CancelInvoke("DeactivateFlying");
            flyingCondition.Complete();
            m_onActivateFlying.Invoke();
            Invoke("DeactivateFlying", flightDuration);

            if (perchCondition.completed)
                birdCondition.Complete();
        }
    }

    public void DeactivateFlying() {
        this.activatedFlying = false;

        if (!perchCondition.completed) {
            flyingCondition.Uncomplete();
            m_onDeactivateFlying.Invoke();
        }
        else if (!birdCondition.completed)
            birdCondition.Complete();
    }
}
