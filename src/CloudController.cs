/*
 * Lets the player drag a cloud around with a single pointer, and split or merge clouds.
 * OnPointerDown claims the first pointer and records where the drag started. Update turns that
 * pointer's screen position into a world destination kept inside the camera view. FixedUpdate then
 * eases the linked OneWayPlatform toward that destination. A quick double tap, a right or middle
 * mouse press, or a two-finger spread calls Split, and touching another cloud's trigger calls
 * Merge; both pass the crafting itself to the Crafting object and then place the resulting clouds.
 * The claimed pointer, the current event data and the touch list are shared by these handlers, and
 * Update resets them whenever no input is held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

[SelectionBase]
public class CloudController : UIBehaviour, ICraftable
{
    /// <summary>
    /// Presses closer together than this many real-time seconds add to clickCounts, and a count
    /// above one splits the cloud.
    /// </summary>
    private const float minDoubleTapTime = 0.3f;

    /// <summary>
    /// When false, moveFingerPosition keeps the press position, so the destination stays at the
    /// drag start and the cloud does not follow the finger.
    /// </summary>
    public bool moveable = true;
    public float speed = 5f;
    public InteractionHint interactionHint;

    /// <summary>
    /// Optional. When set, every destination goes through MovePoint, and the bounds are shown while
    /// a pointer is down and hidden on release.
    /// </summary>
    public AbstractMovementBounds bounds;
    public Collider2D touchCollider;
    public Collider2D triggerCollider;
    /// <summary>
    /// A pinch split turns these to enter off and exit on for both halves, and OnTriggerExit2D
    /// turns them back, so the halves cannot merge again until they have left another cloud's
    /// trigger.
    /// </summary>
    public bool canTriggerEnter = true;
    public bool canTriggerExit = false;

    private float lastTapTime;
    private int clickCounts;

    /// <summary>
    /// Update reads this platform's position every frame, and FixedUpdate moves it while a pointer
    /// is held.
    /// </summary>
    public OneWayPlatform platform;

    #region ICraftable
    /// <summary>
    /// While this is null, Merge and Split return without doing anything.
    /// </summary>
    protected Crafting _crafting;
    public Crafting crafting
    {
        get
        {
            return _crafting;
        }
        set
        {
            _crafting = value;
        }
    }

    [FormerlySerializedAs("craftingAsset")]
    [SerializeField]
    protected CraftingAsset _craftingAsset;
    public CraftingAsset craftingAsset
    {
        get
        {
            return _craftingAsset;
        }
        set
        {
            _craftingAsset = value;
        }
    }

    [FormerlySerializedAs("onMerge")]
    [SerializeField]
    protected CraftMergeEvent m_onMerge = new CraftMergeEvent();
    public CraftMergeEvent onMerge
    {
        get { return m_onMerge; }
        set { m_onMerge = value; }
    }

    [FormerlySerializedAs("onSplit")]
    [SerializeField]
    protected CraftSplitEvent m_onSplit = new CraftSplitEvent();
    public CraftSplitEvent onSplit
    {
        get { return m_onSplit; }
        set { m_onSplit = value; }
    }
    #endregion

    #region Position
    /// <summary>
    /// The point FixedUpdate eases the platform toward. It is written by OnEnable, Update, Merge
    /// and Split.
    /// </summary>
    private Vector2 _destinationPosition;
    public Vector2 destinationPosition
    {
        get
        {
            return _destinationPosition;
        }
        set
        {
            _destinationPosition = value;
        }
    }

    /// <summary>
    /// Transform position at the press. The drag destination is this position moved by how far the
    /// finger has travelled in world space.
    /// </summary>
    private Vector2 startDragTransformPosition;
    /// <summary>
    /// Platform position stored at the end of the previous Update. It is the start point for
    /// MovePoint and for measuring travel distance.
    /// </summary>
    private Vector2 lastUpdatePosition;
    #endregion

    #region Movement
    /// <summary>
    /// World point under the press position, used as the origin of the finger's travel.
    /// </summary>
    private Vector3 startWorldPosition;
    private Vector2 moveFingerPosition;
    /// <summary>
    /// Platform displacement over the last frame. Update recomputes it every frame whether or not a
    /// pointer is held.
    /// </summary>
    private Vector2 transformVelocity;
    #endregion

    #region Touches
    #region PointerID
    // -2147483648 : MinValue int32
    private int _pointerID = int.MinValue;

    /// <summary>
    /// Comes from the current event data, not from _pointerID, so a cloud handed a pointer by Merge
    /// or Split counts as held in FixedUpdate.
    /// </summary>
    public int pointerID
    {
        get
        {
            if (_currentPointerEventData == null)
            {
                return int.MinValue;
            }
            return _currentPointerEventData.pointerId;
        }
    }
    #endregion

    protected PointerEventData _currentPointerEventData;
    public PointerEventData currentPointerEventData
    {
        get
        {
            return _currentPointerEventData;
        }
        set
        {
            _currentPointerEventData = value;
        }
    }

    #region Inputs
    protected List<PointerEventData> _touches;
    public List<PointerEventData> touches
    {
        get
        {
            return _touches;
        }
    }

    /// <summary>
    /// Copies the given list so that later AddTouch or RemoveTouch calls leave the caller's list
    /// unchanged. Passing null clears the list.
    /// </summary>
    public void SetTouches(List<PointerEventData> touches)
    {
        if (touches == null)
        {
            _touches = null;
        }
        else
        {
            _touches = new List<PointerEventData>(touches.ToArray());
        }
    }

    /// <summary>
    /// Skips null touches and ones already in the list, and creates the list the first time a touch
    /// is added.
    /// </summary>
    private PointerEventData AddTouch(PointerEventData touch)
    {
        if (touch == null)
        {
            return touch;
        }
        if (_touches == null)
        {
            _touches = new List<PointerEventData>();
        }
        if (_touches.Contains(touch))
        {
            return touch;
        }
        _touches.Add(touch);
        return touch;
    }

    private PointerEventData RemoveTouch(PointerEventData touch)
    {
        if (_touches == null || _touches.Count == 0)
        {
            return touch;
        }
        _touches.Remove(touch);
        return touch;
    }

    /// <summary>
    /// Returns the first non-null touch whose pointerId matches, or null if none does.
    /// </summary>
    private PointerEventData GetTouch(int pointerID)
    {
        if (_touches == null || _touches.Count == 0)
        {
            return null;
        }
        for (int i = 0; i < _touches.Count; i++)
        {
            if (_touches[i] == null)
            {
                continue;
            }
            if (_touches[i].pointerId != pointerID)
            {
                continue;
            }
            return _touches[i];
        }
        return null;
    }
    #endregion
    #endregion

    #region UIBehaviour
    protected override void Awake()
    {
        base.Awake();
        if (platform != null)
        {
            // Goes through the platform's position setter, so the platform starts aligned with
            // this object's transform.
            platform.position = transform.position;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (bounds != null)
        {
            // MovePoint from the current position to itself snaps the cloud inside the bounds. The
            // destination and lastUpdatePosition are set to the same point, so the first frames do
            // not pull the cloud anywhere.
            transform.position = destinationPosition = lastUpdatePosition = bounds.MovePoint(transform.position, transform.position);
        }
        else
        {
            transform.position = destinationPosition = lastUpdatePosition = transform.position;
        }
        // Clears any pointer claim and click count left over from before the cloud was disabled.
        _pointerID = int.MinValue;
        clickCounts = 0;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _pointerID = int.MinValue;
        clickCounts = 0;
    }

    public void OnPointerDown(BaseEventData eventData)
    {
        // Every press goes into the touch list for pinch detection, but only the first press
        // claims control; later presses return here.
        PointerEventData p = eventData as PointerEventData;
        AddTouch(p);
        if (_pointerID == int.MinValue)
        {
            _pointerID = p.pointerId;
            _currentPointerEventData = p;
        }
        else
        {
            return;
        }
        // For example, with lastTapTime at 10.00 and a press at 10.25, the gap of 0.25 is under
        // 0.3, so clickCounts becomes 2 and the cloud splits.
        if (Time.realtimeSinceStartup - lastTapTime < minDoubleTapTime)
        {
            clickCounts++;
        }
        else
        {
            clickCounts = 1;
        }
        lastTapTime = Time.realtimeSinceStartup;

        // Drag anchors: the transform position, the world point under the press, and the finger's
        // screen position.
        startDragTransformPosition = transform.position;
        startWorldPosition = Touch2DRaycaster.ScreenToWorld(p.pressPosition, transform);
        moveFingerPosition = p.position;
        if (bounds != null)
        {
            bounds.ShowBounds();
        }
        // Unity's pointer input module gives the right mouse button pointerId -2 and the middle
        // button -3, so either of those presses splits the cloud on the first click.
        if (clickCounts > 1 || _currentPointerEventData.pointerId == -2 || _currentPointerEventData.pointerId == -3)
        {
            Split();
        }
    }

    /// <summary>
    /// The touch is always removed from the list, but control is released only when the lifted
    /// pointer is the one that claimed it.
    /// </summary>
    public void OnPointerUp(BaseEventData eventData)
    {
        PointerEventData p = eventData as PointerEventData;
        RemoveTouch(p);
        if (_pointerID != int.MinValue && p.pointerId == _pointerID)
        {
            _pointerID = int.MinValue;
            _currentPointerEventData = null;
        }
        else
        {
            return;
        }
        if (bounds != null)
        {
            bounds.HideBounds();
        }
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
    }

    public void OnDrag(BaseEventData eventData)
    {
    }

    public void OnEndDrag(BaseEventData eventData)
    {
    }
    #endregion

    #region FixedUpdate
    /// <summary>
    /// Runs only while a pointer is held. The local speed is 0.5 when a character is on the
    /// platform and 1 when it is empty. With fixedDeltaTime 0.02 and an empty platform, the lerp
    /// factor is 0.02 × 10 × 1 = 0.2, so each step covers 20% of the remaining gap, or 10% when
    /// occupied. this.speed is the field, and it caps how far the platform moves in one step.
    /// </summary>
    void FixedUpdate()
    {
        if (pointerID != int.MinValue)
        {
            float speed = 0.5f;
            if (!platform.occupied)
            {
                speed *= 2f;
            }
            // Fluid movement
            Vector2 lastPosition = platform.position;
            Vector2 nextPos = Vector2.Lerp(lastPosition, destinationPosition, Time.fixedDeltaTime * 10f * speed);
            Vector2 direction = Vector2.ClampMagnitude(nextPos - lastPosition, this.speed);
            platform.position = lastPosition + direction;
        }
    }
    #endregion

    #region Update
    void Update()
    {
        // Scaling the size keeps the box centred, so the finger is clamped to the middle 90% of
        // the camera frustum.
        Bounds bb = CameraController.instance.frustumBounds;
        bb.size *= 0.9f;

        // When no touch, mouse button or cursor click is held, this releases the claimed pointer
        // and clears the touch list even if OnPointerUp never arrived.
        if (Input.touchCount == 0 && !Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2) && !PlayerInput.Get.GetButton(PlayerInput.CursorClick))
        {
            if (bounds != null)
            {
                bounds.HideBounds();
            }
            _pointerID = int.MinValue;
            _currentPointerEventData = null;
            if (_touches != null)
            {
                _touches.Clear();
            }
        }

        #region Movement
        if (_currentPointerEventData != null)
        {
            if (moveable)
            {
                moveFingerPosition = _currentPointerEventData.position;
            }
            Vector3 fingerWorldPosition = Touch2DRaycaster.ScreenToWorld(moveFingerPosition, transform);
            fingerWorldPosition.x = Mathf.Clamp(fingerWorldPosition.x, bb.min.x, bb.max.x);
            fingerWorldPosition.y = Mathf.Clamp(fingerWorldPosition.y, bb.min.y, bb.max.y);

            // For example, with the press at world (0,0), the finger now at (2,1) and the
            // transform at (5,5) when pressed, distance is (-2,-1) and the destination is (7,6),
            // so the cloud keeps its offset from the finger.
            Vector2 distance = startWorldPosition - fingerWorldPosition;
            Vector2 destination = startDragTransformPosition - distance;
            if (platform.occupied)
            {
                // While a character rides the cloud, the travel is scaled by 0.05 and added to the
                // saved total; moving 4 units adds 0.2. Only the highest threshold the returned
                // total reaches is reported: 200, else 50, else 20.
                float travelDistance = SaveManager.AddCloudDistance(Vector2.Distance(destination, lastUpdatePosition) * 0.05f);
                if (travelDistance >= 200f)
                {
                    AchievementManager.ReportAchievement("com.brarelia.mimpi2.cloudriderexpert");
                }
                else if (travelDistance >= 50f)
                {
                    AchievementManager.ReportAchievement("com.brarelia.mimpi2.cloudridermaster");
                }
                else if (travelDistance >= 20f)
                {
                    AchievementManager.ReportAchievement("com.brarelia.mimpi2.cloudrider");
                }
            }
            // MovePoint receives both the previous platform position and the new target, so the
            // bounds can limit the move along that path.
            if (destination != lastUpdatePosition)
            {
                if (bounds != null)
                {
                    _destinationPosition = bounds.MovePoint(lastUpdatePosition, destination);
                }
                else
                {
                    _destinationPosition = destination;
                }
            }
        }
        #endregion

        #region Pinch Crafting
        // The pinch check runs only with exactly two touches. z is the camera's depth to the
        // cloud, so ScreenToWorldPoint lands on the cloud's plane. The finger gap at the press is
        // compared with the gap now; for example, a gap of 1.0 growing to 1.3 gives 0.3, which is
        // at least 0.25, so the cloud splits. Moving the fingers closer gives a negative
        // difference and never splits.
        if (_touches != null && _touches.Count == 2)
        {
            Camera cam = Camera.main;
            float z = Mathf.Abs(cam.transform.position.z - transform.position.z);

            float worldTouchDistance = Vector2.Distance(cam.ScreenToWorldPoint(new Vector3(_touches[0].pressPosition.x, _touches[0].pressPosition.y, z)),
                cam.ScreenToWorldPoint(new Vector3(_touches[1].pressPosition.x, _touches[1].pressPosition.y, z)));
            float worldTouchDistancePosition = Vector2.Distance(cam.ScreenToWorldPoint(new Vector3(_touches[0].position.x, _touches[0].position.y, z)),
                cam.ScreenToWorldPoint(new Vector3(_touches[1].position.x, _touches[1].position.y, z)));

            float targetPinchDistance = 0.25f;

            float difference = worldTouchDistancePosition - worldTouchDistance;

            if (difference >= targetPinchDistance)
            {
                Split(true);
            }
        }
        #endregion

        // Update Transform Velocity
        {
            // Runs every frame. It also refreshes lastUpdatePosition so that the next frame's
            // travel distance and MovePoint start from where the platform really is.
            Vector2 currentPosition = platform.position;
            transformVelocity = currentPosition - lastUpdatePosition;
            lastUpdatePosition = currentPosition;
        }
    }
    #endregion

    #region Triggers
    /// <summary>
    /// Ignores this cloud's own trigger collider and colliders without a rigidbody. It merges with
    /// any CloudController found on the other collider's rigidbody.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!canTriggerEnter)
            return;

        if (collider == this.triggerCollider || collider.attachedRigidbody == null)
            return;

        CloudController target = collider.attachedRigidbody.GetComponent<CloudController>();
        if (target == null)
            return;

        Merge(target);
    }

    /// <summary>
    /// Only does anything on halves made by a pinch. Once they leave another cloud's trigger, they
    /// can merge again.
    /// </summary>
    void OnTriggerExit2D(Collider2D collider)
    {
        if (!canTriggerExit)
        {
            return;
        }

        if (collider == this.triggerCollider || collider.attachedRigidbody == null)
            return;

        CloudController target = collider.attachedRigidbody.GetComponent<CloudController>();
        if (target == null)
            return;

        canTriggerEnter = true;
        canTriggerExit = false;
    }
    #endregion

    #region Crafting
    /// <summary>
    /// This cloud's trigger flags are cleared before Crafting.Merge runs. The merged cloud is
    /// placed halfway between the two clouds, gets this cloud's bounds, and takes over any active
    /// pointer so the drag carries on.
    /// </summary>
    public void Merge(ICraftable otherCraftable)
    {
        if (this == null || _crafting == null)
        {
            return;
        }
        canTriggerEnter = false;
        canTriggerExit = false;
        CloudController craftable = _crafting.Merge(this, otherCraftable) as CloudController;
        if (craftable == null)
        {
            return;
        }
        // For example, clouds at (0,0) and (2,4) give a merged position of (1,2).
        Vector2 position = Vector3.Lerp(this.transform.position, otherCraftable.transform.position, 0.5f);
        craftable.destinationPosition = position;
        if (craftable.platform != null)
        {
            craftable.platform.Teleport(position);
        }
        craftable.triggerCollider.enabled = true;
        craftable.bounds = bounds;

        if (_currentPointerEventData != null)
        {
            craftable.currentPointerEventData = _currentPointerEventData;
        }
    }

    /// <summary>
    /// Crafting.Split returns the starting position and the two pieces. A tap split moves the
    /// pieces 0.5 to the left and right and hides their bounds. A pinch split leaves both pieces at
    /// the same point, gives each one of the two touches, and sets their trigger flags to exit
    /// only.
    /// </summary>
    public void Split(bool pinchGesture = false)
    {
        if (this == null || _crafting == null)
        {
            return;
        }
        ICraftable item1, item2;
        Vector3 initialPos = _crafting.Split(this, out item1, out item2);

        CloudController cc1 = item1 as CloudController;
        CloudController cc2 = item2 as CloudController;

        if (cc1 != null)
        {
            Vector3 p1 = initialPos;
            cc1.bounds = bounds;
            if (pinchGesture)
            {
                cc1.canTriggerEnter = false;
                cc1.canTriggerExit = true;
                // Split(true) is only called when the touch list holds exactly two entries, so
                // indices 0 and 1 both exist.
                cc1.currentPointerEventData = _touches[0];
            }
            else
            {
                p1 += new Vector3(-0.5f, 0f, 0f);
                if (cc1.bounds != null)
                {
                    cc1.bounds.HideBounds();
                }
            }
            if (cc1.platform != null)
            {
                cc1.platform.Teleport(p1);
            }
            cc1.destinationPosition = p1;
        }

        if (cc2 != null)
        {
            Vector3 p2 = initialPos;
            cc2.bounds = bounds;
            if (pinchGesture)
            {
                cc2.canTriggerEnter = false;
                cc2.canTriggerExit = true;
                cc2.currentPointerEventData = _touches[1];
            }
            else
            {
                p2 += new Vector3(0.5f, 0f, 0f);
                if (cc2.bounds != null)
                {
                    cc2.bounds.HideBounds();
                }
            }
            if (cc2.platform != null)
            {
                cc2.platform.Teleport(p2);
            }
            cc2.destinationPosition = p2;
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// True while at least one character is on the platform.
    /// </summary>
    public bool StandindOnPlatform
    {
        get { return platform.occupied; }
    }
    #region ICraftable
    /// <summary>
    /// Explicit implementations that give ICraftable access to the component's GameObject and
    /// Transform.
    /// </summary>
    GameObject ICraftable.gameObject
    {
        get
        {
            return this.gameObject;
        }
    }

    Transform ICraftable.transform
    {
        get
        {
            return this.transform;
        }
    }
    #endregion
    #endregion
}
