/*
 * Collects Condition components and decides when the whole set is done. Awake registers the
 * inspector list plus, optionally, the Conditions found in children, and each one is linked back
 * to this checker. In unordered mode, onComplete fires once every registered condition is
 * complete. In ordered mode, conditions must be completed in list order: each successful check
 * advances orderIndex by one, and any gap uncompletes everything. CheckCondition tells a condition
 * whether the checker accepts it right now.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System.Collections.Generic;
using System.Linq;


public class ConditionChecker : UIBehaviour {
    #region Variables
    [System.Serializable]
    public class OnCompleteEvent : UnityEvent { }
    [System.Serializable]
    public class OnOrderReset : UnityEvent { }
    [System.Serializable]
    public class OnOrderProgress : UnityEvent<float> { }



    [Tooltip("Conditions will be checked by order. If false condition will be found, puzzle should be reseted. OnOrderReset event will be called.")]
    public bool orderDependent = false;
    /// <summary>
    /// In ordered mode, conditions 0 through orderIndex must all be complete for a check to
    /// succeed.
    /// </summary>
    protected int orderIndex = 0;

    [Tooltip("When true, conditions are automatically loaded from children. Rather not use, when using order dependency!")]
    public bool findSlotsInChildrens = true;
    [Tooltip("Conditions you want to add to Checker. For example if they are on other object, you want to use order or you don't want to add all children automatically.")]
    public List<Condition> customConditions = new List<Condition>();
    protected List<Condition> conditions = new List<Condition>();

    [SerializeField]
    [FormerlySerializedAs("onComplete")]
    protected OnCompleteEvent m_onComplete = new OnCompleteEvent();
    public OnCompleteEvent onComplete { get { return m_onComplete; } set { m_onComplete = value; } }

    [FormerlySerializedAs("onOrderProgress")]
    [SerializeField]
    protected OnOrderProgress m_onOrderProgress = new OnOrderProgress();
    public OnOrderProgress onOrderProgress { get { return m_onOrderProgress; } set { m_onOrderProgress = value; } }

    [FormerlySerializedAs("onOrderReset")]
    [SerializeField]
    protected OnOrderReset m_onOrderReset = new OnOrderReset();
    public OnOrderReset onOrderReset { get { return m_onOrderReset; } set { m_onOrderReset = value; } }
    #endregion


    #region Mono
    protected override void Awake() {
        base.Awake();

        // Children are appended after the inspector entries, so in ordered mode they come last. A
        // child that is also listed manually gets registered twice.
        if (findSlotsInChildrens)
            customConditions.AddRange(GetComponentsInChildren<Condition>());

        for (int i = 0; i < customConditions.Count; i++)
            AddCondition(customConditions[i]);

        // An empty list makes CheckCompletion raise onComplete straight away in both modes.
        if (conditions.Count == 0)
            Debug.LogWarning("The jigsaw is empty. Setup some slots.", this);
    }
    #endregion


    #region API
    public void AddCondition(Condition condition) {
        if (condition == null) return;

        condition.SetConditionChecker(this);
        conditions.Add(condition);
    }

    public void RemoveCondition(Condition condition) {
        // A destroyed condition compares equal to null but is still removed from the list.
        if (ReferenceEquals(condition, null)) return;

        if (conditions.Contains(condition)) {
            condition.SetConditionChecker(null);
            conditions.Remove(condition);
        }
    }

    public void ClearConditions() {
        while (conditions.Count > 0)
            RemoveCondition(conditions[0]);
    }

    public void UncompleteAllConditions() {
        Debug.Log("UncompleteAllConditions");
        orderIndex = 0;
        for (int i = 0; i < conditions.Count; i++) {
            if (conditions[i] == null) continue;

            if (conditions[i].completed)
                conditions[i].Uncomplete();
        }
    }

    /// <summary>
    /// Check condition, which was emitted to checker.
    /// </summary>
    public bool CheckCondition(Condition condition) {
        // Example in ordered mode: with the list [A, B, C], orderIndex at 1 and A already
        // complete, B is accepted. C lies beyond orderIndex and A is already complete, so both are
        // rejected. In unordered mode any registered condition is accepted.
        bool accepted = false;

        if (!orderDependent) {
            for (int i = 0; i < conditions.Count; i++) {
                if (conditions[i] == null) continue;
                if (conditions[i] != condition) continue;

                accepted = true;
            }
        }
        else {
            for (int i = 0; i <= orderIndex && i < conditions.Count; i++) {
                if (conditions[i] == null) continue;
                if (conditions[i].completed) continue;
                if (conditions[i] != condition) continue;

                accepted = true;
            }
        }

        return accepted;
    }

    public void CheckCompletion() {
        // A disabled or inactive checker ignores completion checks.
        if (!isActiveAndEnabled) return;


        if (!orderDependent) {
            for (int i = 0; i < conditions.Count; i++) {
                if (conditions[i] == null) continue;

                if (!conditions[i].completed)
                    return;
            }
            m_onComplete.Invoke();
        }
        else {
            // One incomplete condition inside the allowed range uncompletes all of them and raises
            // onOrderReset.
            for (int i = 0; i <= orderIndex && i < conditions.Count; i++) {
                if (conditions[i] == null) continue;

                if (!conditions[i].completed) {
                    UncompleteAllConditions();
                    m_onOrderReset.Invoke();
                    this.orderIndex = 0;
                    return;
                }
            }

            // Example with 3 conditions: completing A moves orderIndex to 1 and reports 1/3, and
            // completing B reports 2/3. Completing C fails 2+1 < 3, so onComplete fires. This
            // means the progress value never reaches 1.
            if (orderIndex + 1 < conditions.Count) {
                orderIndex++;
                m_onOrderProgress.Invoke(Mathf.Clamp01((float)orderIndex / conditions.Count));
            }
            else {
                Debug.Log("ConditionChecker by order completed");
                m_onComplete.Invoke();
            }
        }
    }
    #endregion
}
