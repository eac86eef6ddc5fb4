/*
 * A platform body that can be moved through its position and rotation setters and that carries the
 * characters standing on it. With a rigidbody, setting position or rotation becomes velocity for
 * one fixed step. FixedUpdate records the body's state in short history buffers and damps any
 * velocity no setter asked for that step. MoveCharacter tells a character how to move with the
 * platform. CharacterEnter and CharacterExit keep the occupant list that occupied and Teleport
 * use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Collider2D))]
public class CorePlatform : MonoBehaviour, ITeleportable
{
    /// <summary>
    /// Index 0 holds the newest entry and index 2 the oldest, so lastPosition returns the position
    /// from two recordings back.
    /// </summary>
    private const int _positionBufferLength = 3;
    private const int _rotationBufferLength = 3;

    [System.NonSerialized]
    public Collider2D mainCollider2D;
    [System.NonSerialized]
    public List<MPICharacterController> characters;

    [SerializeField]
    protected Rigidbody2D _masterRigidBody;

    /// <summary>
    /// When false, MoveCharacter returns zero, so characters are not carried.
    /// </summary>
    public bool affectCharacters = true;
    /// <summary>
    /// Makes MoveCharacter use the position history instead of the rigidbody's velocity.
    /// </summary>
    public bool simulate;
    [Range(0f, 1f)]
    public float preserveVelocity;
    [Range(0f, 1f)]
    public float preserveAngularVelocity;

    /// <summary>
    /// Set by the setters and cleared in FixedUpdate, so damping is skipped for the step in which a
    /// position or rotation was set.
    /// </summary>
    protected bool positionChanged;
    protected bool rotationChanged;
    protected Vector2 _moveToPosition;
    protected float _moveToRotation;
    protected Vector2 _lastVelocity;
    protected float _lastRotation;

    public Vector2 lastPosition{
        get{
            return _positionBuffer[_positionBufferLength - 1];
        }
    }
    public Vector2 moveToPosition{
        get{
            return _moveToPosition;
        }
    }
    public float moveToRotation{
        get{
            return _moveToRotation;
        }
    }
    public Vector2 lastVelocity{
        get{
            return _lastVelocity;
        }
    }
    public float lastRotation{
        get{
            return _lastRotation;
        }
    }

    protected Vector2[] _positionBuffer = new Vector2[_positionBufferLength];
    protected float[] _rotationBuffer = new float[_rotationBufferLength];

    public bool occupied
    {
        get { return characters.Count > 0; }
    }

    public Rigidbody2D masterRigidBody
    {
        get
        {
            return _masterRigidBody;
        }
        set
        {
            _masterRigidBody = value;
        }
    }

    /// <summary>
    /// Without a rigidbody, the getter and setter use the transform directly. With one, the setter
    /// turns the move into velocity for one step; for example, from (0,0) to (0.1,0) with
    /// fixedDeltaTime 0.02 gives velocity (5,0). Nothing happens when fixedDeltaTime is zero.
    /// </summary>
    public virtual Vector2 position
    {
        get
        {
            if (_masterRigidBody == null)
            {
                return transform.position;
            }
            return _masterRigidBody.position;
        }
        set
        {
            positionChanged = true;
            float deltaTime = Time.fixedDeltaTime;
            _moveToPosition = value;
            if (_masterRigidBody == null)
            {
                transform.position = value;
            }
            else if (deltaTime != 0f)
            {
                _masterRigidBody.velocity = (value - _masterRigidBody.position) / deltaTime;
            }
        }
    }

    /// <summary>
    /// In degrees. With a rigidbody, the setter turns the change into angular velocity over one
    /// step; for example, from 10 to 40 with fixedDeltaTime 0.02 gives 1500 degrees per second.
    /// </summary>
    public virtual float rotation
    {
        get
        {
            if (_masterRigidBody == null)
            {
                return transform.rotation.eulerAngles.z;
            }
            return _masterRigidBody.rotation;
        }
        set
        {
            rotationChanged = true;
            float deltaTime = Time.fixedDeltaTime;
            _moveToRotation = value;
            if (_masterRigidBody == null)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, value);
            }
            else if (deltaTime != 0f)
            {
                _masterRigidBody.angularVelocity = (value - _masterRigidBody.rotation) / deltaTime;
            }
        }
    }

    /// <summary>
    /// Reads zero without a rigidbody, and setting it then has no effect.
    /// </summary>
    public virtual Vector2 velocity
    {
        get
        {
            if (_masterRigidBody == null)
            {
                return Vector2.zero;
            }
            return _masterRigidBody.velocity;
        }
        set
        {
            if (_masterRigidBody != null)
            {
                _masterRigidBody.velocity = value;
            }
        }
    }

    /// <summary>
    /// Returns a velocity for the character. It is zero when the character, rigidbody, active
    /// state, affectCharacters or fixedDeltaTime rules out carrying. By default it predicts the
    /// body's position one step ahead, rotates the character's offset from it by
    /// Quaternion.Euler(0,0,angularVelocity), and adds that displacement to the body's velocity;
    /// controllerAngle receives the angular velocity.
    /// </summary>
    public virtual Vector2 MoveCharacter(MPICharacterController controller, out float controllerAngle)
    {
        controllerAngle = 0f;
        float deltaTime = Time.fixedDeltaTime;
        if (controller == null ||
            _masterRigidBody == null ||
            !gameObject.activeInHierarchy ||
            !affectCharacters ||
            deltaTime == 0f)
        {
            return Vector2.zero;
        }

        if (simulate)
        {
            // In simulate mode, the character's angle around the body is advanced by the angular
            // velocity in radians. For example, a character 1 unit to the right with 90 degrees
            // per second gives about 1.571 radians, which puts the corrected point straight above
            // the body and makes the correction (-1,1). The platform's part comes from the current
            // position minus history index 1, divided by fixedDeltaTime.
            Vector2 moveToVec = controller.position - _masterRigidBody.position;
            float magnitude = moveToVec.magnitude;

            float platformAngularVelocityRad = _masterRigidBody.angularVelocity * Mathf.Deg2Rad;

            float currentAngleRad = Mathf.Atan2(moveToVec.y, moveToVec.x) + platformAngularVelocityRad;
            Vector2 correctedControllerPosition = _masterRigidBody.position + new Vector2(Mathf.Cos(currentAngleRad), Mathf.Sin(currentAngleRad)) * magnitude;

            return (_masterRigidBody.position - _positionBuffer[_positionBufferLength-2]) / deltaTime + (correctedControllerPosition - controller.position);
        }

        Vector2 approximatedPosition = _masterRigidBody.position + _masterRigidBody.velocity * deltaTime;

        Vector2 fromCentroidToController = (controller.position - approximatedPosition);
        Vector2 approximatedControllerPosition = approximatedPosition + (Vector2)(Quaternion.Euler(0, 0, _masterRigidBody.angularVelocity) * fromCentroidToController);

        controllerAngle = _masterRigidBody.angularVelocity;
        return _masterRigidBody.velocity + (approximatedControllerPosition - controller.position);

    }

    /// <summary>
    /// Uses the collider's attached rigidbody when none is assigned, then fills the history with
    /// the current state so the first readings show no motion.
    /// </summary>
    protected virtual void Awake()
    {
        characters = new List<MPICharacterController>();
        mainCollider2D = GetComponent<Collider2D>();
        if (_masterRigidBody == null)
        {
            _masterRigidBody = mainCollider2D.attachedRigidbody;
        }
        if(_masterRigidBody != null){
            FillPositionBuffers(_masterRigidBody.position, true);
            FillRotationBuffers(_masterRigidBody.rotation, true);
            _moveToPosition = _masterRigidBody.position;
            _moveToRotation = _masterRigidBody.rotation;
        }

    }
    /// <summary>
    /// Refills the history on enable so motion from before the platform was disabled is not read as
    /// velocity.
    /// </summary>
    protected virtual void OnEnable(){
        if(_masterRigidBody != null){
            FillPositionBuffers(_masterRigidBody.position, true);
            FillRotationBuffers(_masterRigidBody.rotation, true);
            _moveToPosition = _masterRigidBody.position;
            _moveToRotation = _masterRigidBody.rotation;
        }
    }

    /// <summary>
    /// The body's state is recorded first. Then velocity and angular velocity are damped unless a
    /// setter ran during this step.
    /// </summary>
    protected virtual void FixedUpdate(){
        if (_masterRigidBody != null){
            _lastRotation = masterRigidBody.rotation;
            FillPositionBuffers(_masterRigidBody.position);
            FillRotationBuffers(_masterRigidBody.rotation);
            if(rotationChanged){
                rotationChanged = false;
            }
            else{
            _masterRigidBody.angularVelocity *= preserveAngularVelocity;
            }
            if(positionChanged){
                positionChanged = false;
            }
            else{
            _masterRigidBody.velocity *= preserveVelocity;
            }
        }
    }

    protected virtual void FillPositionBuffers(Vector2 position, bool all = false)
    {
        // fills buffer from end to start up to the entry right on top of the latest one
        // this is done because we read last data at index 1 because data is written at the frame end
        if (!all)
        {
            // For example, the buffer [a,b,c] becomes [new,a,b] with the rigidbody's current
            // position at index 0.
            for (int i = _positionBufferLength - 1; i > 0; i--)
            {
                _positionBuffer[i] = _positionBuffer[i - 1];
            }
            _positionBuffer[0] = _masterRigidBody.position;
        }
        else
        {
            for (int i = 0; i < _positionBufferLength; i++)
            {
                _positionBuffer[i] = position;
            }
        }
    }
    protected virtual void FillRotationBuffers(float rotation, bool all = false)
    {
        // fills buffer from end to start up to the entry right on top of the latest one
        // this is done because we read last data at index 1 because data is written at the frame end
        if (!all)
        {

            for (int i = _rotationBufferLength - 1; i > 0; i--)
            {
                _rotationBuffer[i] = _rotationBuffer[i - 1];
            }
            _rotationBuffer[0] = _masterRigidBody.rotation;
        }
        else
        {
            for (int i = 0; i < _rotationBufferLength; i++)
            {
                _rotationBuffer[i] = rotation;
            }
        }
    }

    /// <summary>
    /// Removes destroyed (null) entries while searching. The character is added, and
    /// onCharacterEnter invoked, only if it is not already listed.
    /// </summary>
    public virtual void CharacterEnter(MPICharacterController character)
    {
        bool exists = false;
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] == null)
            {
                characters.RemoveAt(i);
                i--;
                continue;
            }
            if (characters[i] == character)
            {
                exists = true;
                break;
            }
        }
        if (!exists)
        {
            characters.Add(character);
            if (onCharacterEnter != null)
            {
                onCharacterEnter(character);
            }
        }
    }

    /// <summary>
    /// onCharacterExit runs before the removal, so the handler still finds the character in the
    /// list.
    /// </summary>
    public virtual void CharacterExit(MPICharacterController character)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] == null)
            {
                characters.RemoveAt(i);
                i--;
                continue;
            }
            if (characters[i] == character)
            {
                if (onCharacterExit != null)
                {
                    onCharacterExit(character);
                }
                characters.RemoveAt(i);
                i--;
                break;
            }
        }
    }

    public System.Action<MPICharacterController> onCharacterEnter;
    public System.Action<MPICharacterController> onCharacterExit;


    protected virtual void OnDisable()
    {

    }

    /// <summary>
    /// Empties the occupant list, so occupied reads false afterwards.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (characters != null && characters.Count > 0)
        {
            characters.Clear();
        }
    }

    #region ITeleportable overrides
    public virtual void Teleport(Vector2 position)
    {
        Teleport(position, true);
    }
    /// <summary>
    /// With a rigidbody and children true, every character is first shifted by the same offset so
    /// it keeps its place on the platform, then the body's position is set directly with no
    /// velocity. Without a rigidbody, only the transform moves and the characters do not.
    /// </summary>
    public virtual void Teleport(Vector2 position, bool children)
    {
        if (_masterRigidBody != null)
        {
            if (children)
            {
                Vector2 movement = position - _masterRigidBody.position;
                for (int i = 0; i < characters.Count; i++)
                {
                    characters[i].Teleport(characters[i].position + movement);
                }
            }
            _masterRigidBody.position = position;
        }
        else
        {
            transform.position = position;
        }
    }
    #endregion
}
