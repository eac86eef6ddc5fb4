/*
 * Spins targetTransform about Z. While active, Update advances _rotation by speed * deltaTime *
 * direction, wraps it and applies it through SetAngle, which wraps it again and reports progress.
 */
using UnityEngine;

public class RotatingObject : RotatingAbstract {
    [Tooltip("Rotation is applied to this target transform")]
    public Transform targetTransform;

    void Update () {
        if(rotatingActivated) {
            _rotation += speed * Time.deltaTime * direction;
            _rotation = WrapRotation(_rotation);
            SetAngle(_rotation);
        }
    }

    public override void SetProgress(float progress) {
        // Maps 0 to 1 linearly onto the limits with no clamping or wrapping. For example, min 0,
        // max 90 and progress 0.5 give 45 degrees.
        _rotation = minAngle + (maxAngle - minAngle) * progress;
        targetTransform.rotation = Quaternion.Euler(0, 0, _rotation);
        m_onProgressUpdate.Invoke(progress);
    }

    public override void SetInverseProgress(float progress) {
        SetProgress(1 - progress);
    }

    public override void SetAngle(float angle) {
        _rotation = WrapRotation(angle);
        targetTransform.rotation = Quaternion.Euler(0, 0, _rotation);
        // Reports the wrapped angle as a fraction between minAngle and maxAngle.
        m_onProgressUpdate.Invoke((_rotation - minAngle)/(maxAngle-minAngle));
    }
}
