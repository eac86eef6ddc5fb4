/*
 * Base for rotating components. It holds speed, wrap mode, optional min and max angle limits, a
 * direction sign, an activation flag and UnityEvents. Subclasses implement SetProgress,
 * SetInverseProgress and SetAngle and pass each new angle through WrapRotation, which clamps,
 * wraps or bounces it and fires the repeat or finish events. Awake activates rotation when
 * rotateOnAwake is set. Activate, Deactivate and the toggle change the flag and raise their
 * events. Events are exposed through properties over serialized m_ fields, which keep listeners
 * saved under the older public names.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public abstract class RotatingAbstract : MonoBehaviour {
    [Serializable]
    public class TriggerEvent : UnityEvent { }

    [Serializable]
    public class ProgressTrigger : UnityEvent<float> { }

    public enum WrapModes { once, repeat, pingPong}

    [Tooltip("Speed of automatic rotation.")]
    public float speed;
    [Tooltip("If checked, target will start rotating by speed on awake.")]
    public bool rotateOnAwake;
    [Tooltip("Wrap mode available only when using rotation by speed.")]
    public WrapModes wrapMode;

    /// <summary>
    /// Current angle in degrees, which subclasses read and write.
    /// </summary>
    public float _rotation;
    //Limits
    public bool limitMinAngle;
    public float minAngle;
    public bool limitMaxAngle;
    public float maxAngle;

    /// <summary>
    /// Sign applied to speed, 1 or -1; within this class only pingPong mode flips it.
    /// </summary>
    protected int direction = 1;
    protected bool _rotatingActivated;
    public bool rotatingActivated {
        get{ return _rotatingActivated; }
    }

    #region Events
    public TriggerEvent onMovementRepeated {
        get {return m_onMovementRepeated;}
        set {m_onMovementRepeated = value;}
    }

    public ProgressTrigger onProgressUpdate {
        get {return m_onProgressUpdate;}
        set {m_onProgressUpdate = value;}
    }

    public TriggerEvent onMovementFinished {
        get {return m_onMovementFinished;}
        set {m_onMovementFinished = value;}
    }
    
    public TriggerEvent onActivateMovement {
        get {return m_onActivateMovement;}
        set {m_onActivateMovement = value;}
    }
    public TriggerEvent onDeactivateMovement {
        get {return m_onDeactivateMovement;}
        set {m_onDeactivateMovement = value;}
    }

    /// <summary>
    /// Lets listeners that were serialized under the property's name load into this field.
    /// </summary>
    [FormerlySerializedAs("onMovementRepeated")]
    [SerializeField]
    protected TriggerEvent m_onMovementRepeated = new TriggerEvent();

    [SerializeField]
    [FormerlySerializedAs("onProgressUpdate")]
    protected ProgressTrigger m_onProgressUpdate = new ProgressTrigger();

    [SerializeField]
    [FormerlySerializedAs("onMovementFinished")]
    protected TriggerEvent m_onMovementFinished = new TriggerEvent();
    
    [FormerlySerializedAs("onActivateMovement")]
    [SerializeField]
    protected TriggerEvent m_onActivateMovement = new TriggerEvent();

    [SerializeField]
    [FormerlySerializedAs("onDeactivateMovement")]
    protected TriggerEvent m_onDeactivateMovement = new TriggerEvent();

    #endregion


    #region Methods

    public virtual void Awake() {
        if(rotateOnAwake) ActivateRotation();
    }

    public abstract void SetProgress(float progress);
    public abstract void SetInverseProgress(float progress);
    public abstract void SetAngle(float angle);

    /// <summary>
    /// Stores the limit only and does not re-wrap the current angle.
    /// </summary>
    public virtual void SetMinAngle(float angle) {
        minAngle = angle;
    }

    public virtual void SetMaxAngle(float angle) {
        maxAngle = angle;
    }

    //This is the main method, rotation output must pass through this method to wrap the rotation properly.
    public float WrapRotation(float angle) {
        // Limits that are disabled are ignored, so with neither limit enabled the angle comes back
        // unchanged. In once mode, with min 0 and max 90, an angle of 95 returns 90 and the
        // finished event fires; it fires again on any later call that is past a limit.
        switch(wrapMode) {
            case WrapModes.once:
                if(limitMinAngle && angle < minAngle) {
                    angle = minAngle;
                    RotationFinished();
                }
                if(limitMaxAngle && angle > maxAngle) {
                    angle = maxAngle;
                    RotationFinished();
                }
            break;
            // Jumps to the opposite limit whether or not that limit is enabled, and the overshoot
            // is dropped: with min 0 and max 90, 95 becomes 0, not 5.
            case WrapModes.repeat:
                if(limitMinAngle && angle < minAngle) {
                    angle = maxAngle;
                    RotationRepeated();
                }
                if(limitMaxAngle && angle > maxAngle) {
                    angle = minAngle;
                    RotationRepeated();
                }
            break;
            // Clamps and reverses direction, so the next Update moves back toward the other limit.
            // No event fires in this mode.
            case WrapModes.pingPong:
                if(limitMinAngle && angle < minAngle) {
                    angle = minAngle;
                    direction = -direction;
                }
                if(limitMaxAngle && angle > maxAngle) {
                    angle = maxAngle;
                    direction = -direction;
                }
            break;
        }
        return angle;
    }

    public virtual void RotationRepeated() {
        m_onMovementRepeated.Invoke();
    }

    public virtual void RotationFinished() {
        m_onMovementFinished.Invoke();
    }

    /// <summary>
    /// Raises the event even when rotation is already active.
    /// </summary>
    public virtual void ActivateRotation() {
        _rotatingActivated = true;
        m_onActivateMovement.Invoke();
    }

    public virtual void DeactivateRotation() {
        _rotatingActivated = false;
        m_onDeactivateMovement.Invoke();
    }

    public virtual void ToogleMovement() {
        if(_rotatingActivated) DeactivateRotation();
        else ActivateRotation();
    }

    #endregion
}
