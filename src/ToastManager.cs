/*
 * Queues short on-screen notifications in a static list and plays them one after another through a
 * single panel that persists across scene loads. ShowToast makes sure the list and the one
 * instance exist, loading the prefab from Resources when needed, then appends the message. On
 * Start the instance builds a tween that slides the panel along a curve, and each finished run
 * advances the queue. After the last message, DestroyAll empties the queue and removes the object,
 * so the next ShowToast starts over.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

using System.Collections.Generic;

/// <summary>
/// One queued toast; the sound is stored alongside the text and icon.
/// </summary>
public class ToastManagerNotification
{
    public SVGImporter.VrSVGAsset icon;
    public string text;
    public AudioClip sound;

    public ToastManagerNotification(string text, SVGImporter.VrSVGAsset icon = null, AudioClip sound = null)
    {
        this.icon = icon;
        this.text = text;
        this.sound = sound;
    }
}

public class ToastManager : UIBehaviour
{
    /// <summary>
    /// Shared FIFO queue whose index 0 is the toast on screen. CreateInstance creates it and
    /// DestroyAll drops it.
    /// </summary>
    private static List<ToastManagerNotification> notifications;

    public RectTransform toastTransform;
    public string text;

    public SVGImporter.VrSVGImage icon;
    public Text title;

    /// <summary>
    /// Duration handed to the tween for one toast's slide.
    /// </summary>
    public float duration = 2.0f;
    /// <summary>
    /// Maps tween progress to the fraction of the distance travelled from the start to the end
    /// position.
    /// </summary>
    public AnimationCurve showCurve;

    protected override void Awake()
    {
        // Keeps the toast alive across scene loads so queued messages keep playing.
        DontDestroyOnLoad(this.gameObject);

        base.Awake();

        _isDestroyed = false;
    }

    public delegate void OnActionDelegate(ToastManager popup);

    private TinyTween tween;
    private static ToastManager Instance;

    private Vector2 startPosition;
    private Vector2 endPosition;

    // Use this for initialization
    void Start()
    {
        // Start runs after the ShowToast call that created this object has queued its message, so
        // notifications[0] exists by the time StartNotification reads it.
        startPosition = toastTransform.anchoredPosition;
        startPosition.y = toastTransform.rect.height;

        endPosition = toastTransform.anchoredPosition;
        endPosition.y = 0;

        toastTransform.anchoredPosition = startPosition;

        tween = new TinyTween(duration, null, TinyTween.WrapMode.ONCE, null, delegate (TinyTween tween)
        {
            // Example: with a panel height of 80 and a curve value of 0.25, y = 80 + (0 - 80) *
            // 0.25 = 60.
            toastTransform.anchoredPosition = startPosition + (endPosition - startPosition) * showCurve.Evaluate(tween.normalizedProgress);
        }, delegate (TinyTween tween)
        {
            // Each finished slide advances the queue.
            PlayNextNotification();
        });

        tween.unscaledTime = true;
        tween.target = this;

        StartNotification();
    }

    private void StartNotification()
    {
        if (icon != null)
            icon.vectorGraphics = notifications[0].icon;

        if (title != null)
            title.text = notifications[0].text;
        
        tween.Restart();
    }

    private void PlayNextNotification()
    {
        // A count of 1 means the toast just shown was the last one. Three queued toasts therefore
        // play three times before the object is destroyed.
        if (notifications.Count <= 1)
        {
            DestroyAll();
        }
        else
        {
            notifications.RemoveAt(0);
            StartNotification();
        }
    }

    private bool _isDestroyed;
    public bool isDestroyed
    {
        get
        {
            return _isDestroyed;
        }
    }



    public void DestroyAll()
    {
        // Guards against a second run once teardown has started.
        if (_isDestroyed)
        {
            return;
        }
        _isDestroyed = true;

        if (notifications != null)
        {
            
            notifications.Clear();
            // Nulling the queue makes the next ShowToast create a fresh list along with a fresh
            // instance.
            notifications = null;
        }

        if (tween != null)
        {
            tween.Destroy();
            tween = null;
        }

        Destroy(this.gameObject);

        // Cleared so that CreateInstance loads a new prefab next time.
        Instance = null;
    }


    public static void HidePopup()
    {
        if (Instance != null)
        {
            // Unlike DestroyAll, this leaves the static queue and the tween alone, so queued
            // entries remain for the next instance.
            Destroy(Instance.gameObject);
            Instance = null;
        }
    }

    public static void ShowToast(string title)
    {
        Debug.Log("ShowToast: " + title);
        // CreateInstance also creates the list, so it has to run before Add.
        CreateInstance("ToastManager");
        notifications.Add(new ToastManagerNotification(title, null, null));
    }

    //
    public static void ShowToast(string title, SVGImporter.VrSVGAsset icon)
    {
        Debug.Log("ShowToast: " + title + " has sprite: " + (icon != null));
        CreateInstance("ToastManager");
        notifications.Add(new ToastManagerNotification(title, icon, null));
    }

    public static void ShowToast(string title, SVGImporter.VrSVGAsset icon, AudioClip sound)
    {
        Debug.Log("ShowToast: " + title + " has sprite: " + (icon != null) + " has sound: " + (sound != null));
        CreateInstance("ToastManager");
        notifications.Add(new ToastManagerNotification(title, icon, sound));
    }




  private static ToastManager CreateInstance(string resourceName)
	{
		// The list is made before the instance check, so callers can always add to it.
		if (notifications == null) {
            notifications = new List<ToastManagerNotification>();
		}
		
		if (Instance != null)
			return Instance;
		
		// The prefab is loaded from Resources under the name each ShowToast passes,
		// "ToastManager".
		GameObject popupPrefab = Resources.Load<GameObject>(resourceName);
		
		GameObject obj = GameObject.Instantiate(popupPrefab);
		
		Instance = obj.GetComponent<ToastManager>();
		
		return Instance;
	}
}
