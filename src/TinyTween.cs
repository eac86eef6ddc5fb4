using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A small tween that runs from when it is made: normalizedProgress moves between 0 and 1 over
/// duration, toward 1 while direction is true. It ticks once a frame through Coroutiner until it
/// is destroyed or its target is.
/// </summary>
public class TinyTween
{
    public enum WrapMode
    {
        ONCE
    }

    public float duration;
    public AnimationCurve curve;
    public UnityEngine.Object target;
    public bool direction = true;
    public bool unscaledTime;

    protected float progress;
    protected bool playing = true;
    protected bool destroyed;
    protected Action<TinyTween> onUpdate;
    protected Action<TinyTween> onComplete;

    public TinyTween(float duration, AnimationCurve curve, WrapMode wrapMode, UnityEngine.Object target, Action<TinyTween> onUpdate, Action<TinyTween> onComplete)
    {
        this.duration = duration;
        this.curve = curve;
        this.target = target;
        this.onUpdate = onUpdate;
        this.onComplete = onComplete;
        Coroutiner.Add(Tick());
    }

    /// <summary>
    /// Progress in 0..1, shaped by the curve when there is one.
    /// </summary>
    public float normalizedProgress
    {
        get { return curve == null ? progress : curve.Evaluate(progress); }
    }

    protected float end { get { return direction ? 1f : 0f; } }

    /// <summary>
    /// Goes on from where it is; at the end already, it stays there.
    /// </summary>
    public void Play()
    {
        playing = progress != end;
    }

    public void Stop()
    {
        playing = false;
    }

    public void Restart()
    {
        progress = 1f - end;
        playing = true;
    }

    public void Destroy()
    {
        destroyed = true;
    }

    /// <summary>
    /// The first tick is on the next frame, so onUpdate never runs inside the constructor.
    /// </summary>
    protected IEnumerator Tick()
    {
        yield return null;
        while (!destroyed && !((object)target != null && target == null))
        {
            if (playing)
            {
                float step = (unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / duration;
                progress = Mathf.MoveTowards(progress, end, step);
                if (onUpdate != null)
                    onUpdate(this);
                if (progress == end)
                {
                    playing = false;
                    if (onComplete != null)
                        onComplete(this);
                }
            }
            yield return null;
        }
    }
}
