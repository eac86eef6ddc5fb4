/*
 * Raises target platforms while a character stands on their paired trigger platforms, stopping at
 * a top limit. Once no character has been on any trigger platform for a set delay, it returns the
 * targets to where they started. Awake stores each start position. FixedUpdate either lifts the
 * occupied connections or, during a restart, lerps every target back to its start over
 * restartTime. onTopReached fires once per cycle, and onRestart fires when the return begins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;


public class ConnectedPlatforms : MonoBehaviour
{
    [Serializable]
    public class TriggerEvent : UnityEvent
    {
    }

    [SerializeField]
    [FormerlySerializedAs("onTopReached")]
    protected TriggerEvent m_onTopReached = new TriggerEvent();
    public TriggerEvent onTopReached
    {
        get
        {
            return m_onTopReached;
        }
        set
        {
            m_onTopReached = value;
        }
    }

    [SerializeField]
    [FormerlySerializedAs("onRestart")]
    protected TriggerEvent m_onRestart = new TriggerEvent();
    public TriggerEvent onRestart
    {
        get
        {
            return m_onRestart;
        }
        set
        {
            m_onRestart = value;
        }
    }

    
    public Transform topLimit;
    public float platformSpeed = 0.5f;
    

    /// <summary>
    /// restartDelay is the number of seconds with no character on any trigger platform, after one
    /// has been there, before a restart begins. restartTime is how many seconds the return takes.
    /// </summary>
    public float restartDelay = 1f; 
    public float restartTime = 0.5f; 
    private float restartDelayCounter;
    private float restartTimeCounter;

    public List<ConnectedPlatformsConnection> connectedPlatforms = new List<ConnectedPlatformsConnection>();

    private bool characterEntered;
    private bool restarting;
    private bool topReached;

    void Awake()
    {
        for (int i = 0; i < connectedPlatforms.Count; i++)
        {
            // Start positions are taken here, before anything moves, and every restart returns the
            // targets to them.
            connectedPlatforms[i].targetStartPosition = connectedPlatforms[i].targetPlatform.position;
        }
    }

    /// <summary>
    /// Stores each target's current position as the starting point of the return lerp, and clears
    /// topReached so the top event can fire again.
    /// </summary>
    void Restart()
    {
        topReached = false;
        restarting = true;
        characterEntered = false;
        restartTimeCounter = 0;
        for (int i = 0; i < connectedPlatforms.Count; i++)
        {
            connectedPlatforms[i].targetRestartPosition = connectedPlatforms[i].targetPlatform.position;
        }
        m_onRestart.Invoke();
    }

    public void FixedUpdate()
    {
        bool characterOnPlatform = false;
		if (!restarting) {
			for (int i = 0; i < connectedPlatforms.Count; i++) {
				if (connectedPlatforms[i].triggerPlatform.characters.Count > 0) {
					// Each occupied connection raises its own target; for example, with
					// platformSpeed 0.5 and fixedDeltaTime 0.02, the target rises 0.01 per step.
					// At or above the limit, y is pinned to topLimit's height.
					if (connectedPlatforms[i].targetPlatform.position.y < topLimit.position.y) {
                        connectedPlatforms[i].targetPlatform.position += new Vector2(0f, platformSpeed * Time.fixedDeltaTime);
                    }
                    else{
                        connectedPlatforms[i].targetPlatform.position = new Vector2(connectedPlatforms[i].targetPlatform.position.x, topLimit.position.y);
                        if(!topReached){
                            topReached = true;
                            m_onTopReached.Invoke();
                        }
                    }
                    // Any occupied connection resets the restart countdown.
                    characterEntered = true;
                    characterOnPlatform = true;
                    restartDelayCounter = 0f;
                }
            }
        }
        else{
            // For example, with restartTime 0.5 and the counter at 0.25, the targets are halfway
            // back. Once the counter passes restartTime, they snap exactly to their start
            // positions.
            if (restartTimeCounter > restartTime)
            {
                restartTimeCounter = restartTime;
                restarting = false;
                for (int i = 0; i < connectedPlatforms.Count; i++)
                {
                    connectedPlatforms[i].targetPlatform.position = connectedPlatforms[i].targetStartPosition;
                }
            }
            else
            {
                restartTimeCounter += Time.fixedDeltaTime;
                for (int i = 0; i < connectedPlatforms.Count; i++)
                {
                    connectedPlatforms[i].targetPlatform.position = Vector2.Lerp(connectedPlatforms[i].targetRestartPosition, connectedPlatforms[i].targetStartPosition, restartTimeCounter / restartTime);
                }
            }
        }

        // Restart clears characterEntered, so the countdown cannot run during a return and only
        // begins again after a character has stood on a trigger platform.
        if (!characterOnPlatform && characterEntered)
        {
            restartDelayCounter += Time.fixedDeltaTime;
            if (restartDelayCounter > restartDelay)
            {
                Restart();
            }
        }
    }

}

[Serializable]
public class ConnectedPlatformsConnection
{
    /// <summary>
    /// Only the trigger platform's character count is read; only the target platform is moved.
    /// </summary>
    public CorePlatform triggerPlatform;
    public CorePlatform targetPlatform;
    [HideInInspector]
    public Vector3 targetStartPosition;
    [HideInInspector]
    public Vector3 targetRestartPosition;
}
