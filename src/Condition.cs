using UnityEngine;

/// <summary>
/// One condition of a ConditionChecker; completing it asks the checker to check them all.
/// </summary>
public class Condition : MonoBehaviour
{
    protected bool _completed;
    public bool completed { get { return _completed; } }

    protected ConditionChecker conditionChecker;

    public void SetConditionChecker(ConditionChecker checker)
    {
        conditionChecker = checker;
    }

    public void Complete()
    {
        _completed = true;
        if (conditionChecker != null)
            conditionChecker.CheckCompletion();
    }

    public void Uncomplete()
    {
        _completed = false;
    }
}
