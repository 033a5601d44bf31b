/*
 * Moves a player ball as a Unity Rigidbody. In each FixedUpdate while active, it refreshes the
 * ground and air state, caches velocity and heading, turns input into forces and steering, adds an
 * extra downward pull on the ground, and copies the results into gyroTarget for other code to
 * read. Input comes from inputProcessor either as a gyro vector (GameConfig.INPUT_TYPE 1) or as a
 * D-pad vector. It is applied only while isInteractable and allowInput are both set. Collision
 * callbacks keep an ActiveCollisions set current, and the ground normal, the slippery state and
 * any moving platform body are derived from that set. Init leaves the sphere inactive, so
 * SetActive(true) must be called before any of this runs.
 */
using UnityEngine;
using CaltaLia;
using System.Collections.Generic;

namespace Gyro
{
    public class PhysicalSphere : MonoBehaviour
    {
        public GameInputProcessor inputProcessor;
        /// <summary>
        /// This component writes position, velocity, heading and air state into gyroTarget, and
        /// reads gyroTarget.groundNormal back as the axis for every steering rotation.
        /// </summary>
        public GyroTarget gyroTarget;

        [HideInInspector]
        public bool allowInput = true;

        /// <summary>
        /// Relative speed at which GetHandlingValue reaches the full handling value.
        /// </summary>
        public float maxTopSpeed = 25.5f;
        /// <summary>
        /// Used by GetForceAttenuator both as the speed cap and as the divisor of its scale factor.
        /// </summary>
        public float topSpeed = 11;
        /// <summary>
        /// GetHandlingValue blends from 0.9 toward this value as speed rises. The D-pad code then
        /// uses the result as a Lerp factor, which Mathf.Lerp clamps to 1, so any handling at or
        /// above 1 selects the Max values.
        /// </summary>
        public float handling = 1.25f;
        /// <summary>
        /// Share of each push applied as direct force on normal ground; GetGripValue clamps it to
        /// 0..1, and the remainder becomes rolling torque.
        /// </summary>
        public float gripNormal = 0.9f;
        public float gripSlippery = 0.1f;
        public float jumpPower = 5f;
        /// <summary>
        /// The ball counts as airborne only after more than this many consecutive ungrounded fixed
        /// steps, that is from the sixth.
        /// </summary>
        private int inAirFrameThreshold = 5;

        public delegate void SphereFirstTouchHandler();
        public event SphereFirstTouchHandler OnSphereFirstTouch;

        public delegate void FinishTriggerEnterHandler(Collider collider);
        public event FinishTriggerEnterHandler OnFinishTriggerEnter;

        public delegate void CheckpointV2TriggerEnterHandler(Collider collider);
        public event CheckpointV2TriggerEnterHandler OnCheckpointV2TriggerEnter;

        public delegate void CheckpointTriggerEnterHandler(Collider collider);
        public event CheckpointTriggerEnterHandler OnCheckpointTriggerEnter;

        public delegate void SpawnpointTriggerEnterHandler(Collider collider);
        public event SpawnpointTriggerEnterHandler OnSpawnpointTriggerEnter;

        public delegate void KeyTriggerEnterHandler(Collider collider);
        public event KeyTriggerEnterHandler OnKeyTriggerEnter;

        public delegate void CollectableTriggerEnterHandler(Collider collider);
        public event CollectableTriggerEnterHandler OnCollectableTriggerEnter;

        public delegate void SphereCollisionHandler(Collision collisionInfo);
        public event SphereCollisionHandler OnSphereCollision;

        /// <summary>
        /// Filled by the collision callbacks; it is the only source for the ground normal, the
        /// slippery test and the moving body.
        /// </summary>
        private ActiveCollisions _activeCollisions;
        public ActiveCollisions activeCollisions { get { return _activeCollisions; } }

        /// <summary>
        /// Kept as fields so each layer-mask query refills the same list.
        /// </summary>
        private List<Collision> cachedCollisions = new List<Collision>();
        private List<Collision> movingObjectsCollisions = new List<Collision>();

        private Rigidbody rigidBody;
        private SphereCollider theCollider;

        /// <summary>
        /// For up to inAirFrameThreshold steps after leaving the ground, isOnGround and isInAir are
        /// both false, and in that window neither the ground nor the air handlers apply any force.
        /// </summary>
        private bool isOnGround = false;
        private bool isOnSlippery = false;
        private bool isInAir = false;

        private float velocityMagnitude = 0f;
        private float relativeVelocityMagnitude = 0f;
        /// <summary>
        /// Unit direction of travel multiplied by headingDirection. It is kept unchanged while the
        /// ball is almost still.
        /// </summary>
        private Vector3 heading = Vector3.forward;
        /// <summary>
        /// Either 1 or -1. It is flipped only when GameConfig.INPUT_TYPE is above 1, so that
        /// heading keeps pointing to the front while the ball rolls backwards.
        /// </summary>
        private int headingDirection = 1;

        private Vector3 velocity = Vector3.zero;
        private Vector3 angularVelocity = Vector3.zero;
        private Vector3 relativeVelocity = Vector3.zero;

        /// <summary>
        /// Sign of the last vertical movement while airborne. It is used to detect the switch from
        /// rising to falling.
        /// </summary>
        private int inAirDirection = 0;
        private int inAirFrameCount = 0;
        private Vector3 inAirPreviousPosition = Vector3.zero;

        private Rigidbody relativeMovingBody = null;

        private bool isActive = false;
        private bool isInteractable = false;
        /// <summary>
        /// Cleared by the first applied input after Init or Reset, which raises OnSphereFirstTouch
        /// exactly once.
        /// </summary>
        private bool sphereNotTouched = true;

        #region D-PAD_VALUES

        /// <summary>
        /// Each Min/Max pair is blended by the speed-dependent value from GetHandlingValue.
        /// Steering values are turned into degrees per fixed step by multiplying with
        /// Time.fixedDeltaTime before being passed to Quaternion.AngleAxis.
        /// </summary>
        [Header("D-Pad values")]

        public float groundAccelerationMin = 80f;
        public float groundAccelerationMax = 120f;

        public float groundSteeringMin = 100f;
        public float groundSteeringMax = 150f;

        public float groundSteeringAngularMin = 120f;
        public float groundSteeringAngularMax = 200f;

        public float slipperyAccelerationMin = 80f;
        public float slipperyAccelerationMax = 120f;

        public float slipperySteeringMin = 8f;
        public float slipperySteeringMax = 12f;

        public float slipperySteeringAngularMin = 200f;
        public float slipperySteeringAngularMax = 200f;

        public float airAccelerationMin = 10f;
        public float airAccelerationMax = 20f;

        public float airSteeringMin = 20f;
        public float airSteeringMax = 40f;

        public float airSteeringAngularMin = 25f;
        public float airSteeringAngularMax = 50f;
        #endregion

        void Awake()
        {
            Init();
        }

        /// <summary>
        /// Removes the static subscription added in Init, so the static event stops calling this
        /// destroyed component.
        /// </summary>
        void OnDestroy()
        {
            TemporaryTerrain.OnTemporaryTerrainDisappeared -= OnTemporaryTerrainDisappeared;
        }

		/// <summary>
		/// Updates gyroTarget.position every rendered frame from the transform; the next
		/// FixedUpdate overwrites it with the rigidbody position.
		/// </summary>
		void Update()
		{
            if (isActive) {
                SyncGyroTargetOnUpdate();
            }
        }

		/// <summary>
		/// The order matters. States and cached velocities are refreshed before input, because the
		/// handlers read isOnGround, isInAir and relativeVelocityMagnitude for this step. Syncing
		/// comes last, so velocity changes that the steering writes directly are passed on to
		/// gyroTarget.
		/// </summary>
		void FixedUpdate()
		{
            if (isActive)
            {
                // Mass and the angular velocity limit are reapplied every step, so a change to
                // GameConfig.BALL_MASS takes effect on the next step. Drag is only set in
                // SetPhysicalProperties.
                rigidBody.mass = GameConfig.BALL_MASS;
                rigidBody.maxAngularVelocity = 53;

                UpdateStates();
                UpdatePhysicalProperties();

                if (isInteractable) {
                    HandleInput();
                }

                ApplyFakeGravityIfOnGround();

                SyncGyroTargetOnFixedUpdate();
            }
        }

        #region PUBLIC_METHODS
        /// <summary>
        /// Subscribes to a static event, which OnDestroy leaves again.
        /// </summary>
        void Init()
        {
            // None of the Ground layers includes the GyroSphere layer, so the CheckSphere in
            // IsGrounded does not detect the ball's own collider.
            gameObject.layer = Layers.GyroSphere;

            allowInput = true;
            isActive = false;
            sphereNotTouched = true;

            theCollider = gameObject.GetComponent<SphereCollider>();
            // The collision set must exist before UpdatePhysicalProperties, because
            // GetRelativeMovingBody queries it. With no collisions yet, UpdateGroundNormal sets
            // the normal to up.
            _activeCollisions = new ActiveCollisions();
            rigidBody = GetComponent<Rigidbody>();
            SetPhysicalProperties();
            UpdatePhysicalProperties();
            UpdateGroundNormal();

            TemporaryTerrain.OnTemporaryTerrainDisappeared += OnTemporaryTerrainDisappeared;
        }

        /// <summary>
        /// Zeroes all motion and writes both the transform and the rigidbody, so the new pose holds
        /// at once. Heading restarts along the new forward with headingDirection 1. Recorded
        /// collisions are left untouched here; Reset clears them.
        /// </summary>
        public void SetToPositionAndOrientation(OrientedPoint positionAndOrientation)
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;

            Vector3 position = positionAndOrientation.position;
            transform.position = position;
            rigidBody.position = position;

            Quaternion rotation = positionAndOrientation.rotation;
            transform.rotation = rotation;
            rigidBody.rotation = rotation;

            heading = positionAndOrientation.forward;
            headingDirection = 1;
        }

        /// <summary>
        /// Adds a speed-dependent acceleration on top of normal gravity. ForceMode.Acceleration
        /// ignores mass. At speed 3 it adds 6 downward; from speed 10 upward it stays at 20.
        /// </summary>
        private void ApplyFakeGravityIfOnGround()
		{
			if (isOnGround)
			{
				Vector3 fakeGravity = Vector3.down * Mathf.Clamp(velocityMagnitude, 0f, 10f) * 2f;
				rigidBody.AddForce(fakeGravity, ForceMode.Acceleration);
			}
		}

		/// <summary>
		/// stateAir becomes GROUND on any grounded step. It becomes AIR_ASCENDING when the frame
		/// threshold is crossed, and AIR_DESCENDING when the height starts to drop. Example for a
		/// roll off a ledge: steps 1 to 5 only count frames; on step 6, isInAir turns true with
		/// direction 1, and the height is already lower, so the state moves to descending in the
		/// same step.
		/// </summary>
		void UpdateStates() {
            isOnGround = IsGrounded();
            isOnSlippery = IsOnSlippery();

            #region AIR_LOGIC

            if (isOnGround)
            {
                gyroTarget.stateAir = GyroTarget.StatesAir.GROUND;
                inAirFrameCount = 0;
                isInAir = false;
            }
            else
            {
                inAirFrameCount++;
            }

            if (inAirFrameCount > inAirFrameThreshold)
            {
                if (!isInAir)
                {
                    inAirDirection = 1;
                    gyroTarget.stateAir = GyroTarget.StatesAir.AIR_ASCENDING;
                }
                isInAir = true;
            }

            if (isInAir)
            {
                // Unity's Mathf.Sign returns 1 for zero, so an unchanged height counts as rising.
                int newDirection = (int)Mathf.Sign(transform.position.y - inAirPreviousPosition.y);

                // Went from up to down
                if (inAirDirection >= 0 && newDirection < 0)
                {
                    gyroTarget.stateAir = GyroTarget.StatesAir.AIR_DESCENDING;
                }

                inAirDirection = newDirection;
            }

            // Also stored on grounded steps, so the first airborne comparison uses the previous
            // step's position.
            inAirPreviousPosition = transform.position;

            #endregion
        }

        /// <summary>
        /// Example: heading points forward and the ball starts rolling backwards, so the angle is
        /// 180. headingDirection flips to -1, and heading = -velocity.normalized still points
        /// forward. At exactly 90 degrees neither flip happens.
        /// </summary>
        void UpdatePhysicalProperties() {
            if (GameConfig.INPUT_TYPE > 1) {
                if (Vector3.Angle(heading, rigidBody.velocity) > 90 && headingDirection > 0) {
                    headingDirection *= -1;
                }

                if (Vector3.Angle(heading, rigidBody.velocity) < 90 && headingDirection < 0) {
                    headingDirection *= -1;
                }
            }

            velocity = rigidBody.velocity;
            velocityMagnitude = velocity.magnitude;
            angularVelocity = rigidBody.angularVelocity;

            // The moving body must be found first, because GetRelativeVelocity reads
            // relativeMovingBody.
            relativeMovingBody = GetRelativeMovingBody();
            GetRelativeVelocity(out relativeVelocity, out relativeVelocityMagnitude);

            if (velocityMagnitude > 0.001f) {
                heading = velocity.normalized * headingDirection;
            }
        }

        void SetPhysicalProperties() {
            rigidBody.maxAngularVelocity = 53;
            rigidBody.mass = GameConfig.BALL_MASS;
            rigidBody.drag = GameConfig.BALL_DRAG;
            rigidBody.angularDrag = GameConfig.BALL_DRAG * 3f;
        }

	    /// <summary>
	    /// Discards pending gyro input and taps, empties the collision set so the ground normal
	    /// falls back to up, arms the first-touch event again and forces the air state back to
	    /// GROUND.
	    /// </summary>
	    public void Reset() {
            inputProcessor.ConsumeGyroInput();
            inputProcessor.ConsumeTap();

            UpdatePhysicalProperties();
            SyncGyroTargetOnUpdate();

            _activeCollisions.RemoveAllCollisions();
            UpdateGroundNormal();

            SyncGyroTargetOnFixedUpdate();

            sphereNotTouched = true;
            gyroTarget.stateAir = GyroTarget.StatesAir.GROUND;
        }
        #endregion

        /// <summary>
        /// Gyro input is taken through ConsumeGyroInput, while the D-pad is read through
        /// GetCurrentInput. Both ground and air handlers are called, but isOnGround and isInAir are
        /// never true together, so at most one of them acts. The first-touch check still runs in
        /// the gap between them.
        /// </summary>
        void HandleInput()
		{
            if (allowInput) {
                if ( GameConfig.INPUT_TYPE == 1 )
                {
                    // GYRO
                    Vector3 gyroInput = inputProcessor.ConsumeGyroInput();
                    if (gyroInput != Vector3.zero)
                    {
                        ApplyGroundForce(gyroInput);
                        ApplyAirForce(gyroInput);
                        CheckSphereFirstTouch();
                    }
                }
                else
                {
                    // D-PAD
                    Vector2 dPadInput = inputProcessor.GetCurrentInput();
                    if (HaveDPadInput(dPadInput))
                    {
                        HandleDPadInputOnGround(dPadInput);
                        HandleDPadInputInAir(dPadInput);
                        CheckSphereFirstTouch();
                    }
                }
            }
        }

        private void CheckSphereFirstTouch() {
            if (sphereNotTouched) {
                sphereNotTouched = false;
                FireSphereFirstTouch();
            }
        }

        /// <summary>
        /// Treats any axis beyond ±0.00001 as input.
        /// </summary>
        private bool HaveDPadInput(Vector2 input) {
            return input.x > 0.00001f || input.x < -0.00001f || input.y > 0.00001f || input.y < -0.00001f;
        }

        /// <summary>
        /// Steering example on normal ground at rest, where handling is 0.9: max =
        /// Lerp(100,150,0.9) = 145 and min = 72.5. At a relative speed of 13, the factor 13/26 =
        /// 0.5 gives 108.75 degrees per second, which is about 2.2 degrees per 0.02 s step, times
        /// steer. From a speed of 26 upward, Lerp clamps the value to min.
        /// </summary>
        private void HandleDPadInputOnGround(Vector2 input) {

            if (isOnGround) {

                float handling = GetHandlingValue();
                float maxSteering;
                float minSteering;
                float steering;
        
                // Vel
                float steer = GetSteerValue(input);
                if (steer != 0) {

                    if (isOnSlippery)
                    {
                        maxSteering = Mathf.Lerp(slipperySteeringMin, slipperySteeringMax, handling);
                        minSteering = maxSteering / 2;
                        steering = Time.fixedDeltaTime * Mathf.Lerp(maxSteering, minSteering, relativeVelocityMagnitude / 26);
                        SteerVelocity(steer * steering);
                    }
                    else {
                        maxSteering = Mathf.Lerp(groundSteeringMin, groundSteeringMax, handling);
                        minSteering = maxSteering / 2;
                        steering = Time.fixedDeltaTime * Mathf.Lerp(maxSteering, minSteering, relativeVelocityMagnitude / 26);
                        SteerVelocity(steer * steering);
                }

                    // Ang Vel.
                    if (isOnSlippery)
                    {
                        maxSteering = Mathf.Lerp(slipperySteeringAngularMin, slipperySteeringAngularMax, handling);
                        // On slippery ground min equals max, so angular steering does not fall off
                        // with speed.
                        minSteering = maxSteering;
                        steering = Time.fixedDeltaTime * Mathf.Lerp(maxSteering, minSteering, relativeVelocityMagnitude / 26);
                        SteerAngularVelocity(steer * steering);
                    }
                    else {
                        maxSteering = Mathf.Lerp(groundSteeringAngularMin, groundSteeringAngularMax, handling);
                        minSteering = maxSteering / 2;
                        steering = Time.fixedDeltaTime * Mathf.Lerp(maxSteering, minSteering, relativeVelocityMagnitude / 26);
                        SteerAngularVelocity(steer * steering);
                    }
                }

                // Add force
                float accelerationDirection = GetAccelerateDirectionValue(input);
                if (accelerationDirection != 0) {
                    float grip = GetGripValue();
                    float power = isOnSlippery ? Mathf.Lerp(slipperyAccelerationMin, slipperyAccelerationMax, handling) : Mathf.Lerp(groundAccelerationMin, groundAccelerationMax, handling);
                    // The thrust follows heading, not the input direction. The grip share below is
                    // applied as force, and the rest becomes torque about Cross(up, force), which
                    // spins the ball toward the push. With grip 0.9, that is 90% force and 10%
                    // torque.
                    Vector3 forceMove = heading * power * accelerationDirection * GetForceAttenuator(relativeVelocityMagnitude);
                    rigidBody.AddForce(forceMove * grip);

                    // Skipped only when the clamped grip is exactly 1.
                    if ((1 - grip) > 0) {
                        Vector3 inducedTorque = Vector3.Cross(Vector3.up, forceMove * (1 - grip));
                        rigidBody.AddTorque(inducedTorque);
                    }
                }
            }
        }

        /// <summary>
        /// Same structure as the ground handler, with the air values and no slippery branch.
        /// Angular steering in the air also has min equal to max.
        /// </summary>
        private void HandleDPadInputInAir(Vector2 input) {

            if (isInAir) {

                float handling = GetHandlingValue();
                float maxSteering;
                float minSteering;
                float steering;

                // Vel
                float steer = GetSteerValue(input);
                if (steer != 0) {
                    maxSteering = Mathf.Lerp(airSteeringMin, airSteeringMax, handling);
                    minSteering = maxSteering / 2;
                    steering = Time.fixedDeltaTime * Mathf.Lerp(maxSteering, minSteering, relativeVelocityMagnitude / 26);
                    SteerVelocity(steer * steering);


                    // Ang Vel
                    maxSteering = Mathf.Lerp(airSteeringAngularMin, airSteeringAngularMax, handling);
                    minSteering = maxSteering;
                    steering = Time.fixedDeltaTime * Mathf.Lerp(maxSteering, minSteering, relativeVelocityMagnitude / 26);
                    SteerAngularVelocity(steer * steering);
                }

                // Add force
                float accelerationDirection = GetAccelerateDirectionValue(input);
                if (accelerationDirection != 0) {
                    float grip = GetGripValue();
                    float power = Mathf.Lerp(airAccelerationMin, airAccelerationMax, handling);
                    Vector3 forceMove = heading * power * accelerationDirection * GetForceAttenuator(relativeVelocityMagnitude);
                    rigidBody.AddForce(forceMove * grip);

                    if ((1 - grip) > 0) {
                        Vector3 inducedTorque = Vector3.Cross(Vector3.up, forceMove * (1 - grip));
                        rigidBody.AddTorque(inducedTorque);
                    }
                }
            }
        }

        private float GetSteerValue(Vector2 input) {
            return input.x;
        }

        private float GetAccelerateDirectionValue(Vector2 input) {
            return input.y;
        }

        /// <summary>
        /// Rotates the spin vector about the ground normal, and only when the ball is moving.
        /// heading is not changed here.
        /// </summary>
        void SteerAngularVelocity(float angles) {
            Quaternion rRot = Quaternion.AngleAxis(angles, gyroTarget.groundNormal);

            if (velocityMagnitude > 0.0001) {
                rigidBody.angularVelocity = rRot * rigidBody.angularVelocity;
            }
        }

        /// <summary>
        /// heading is rotated even when the ball is still, so a still ball can turn in place. Once
        /// the ball moves, UpdatePhysicalProperties rebuilds heading from velocity again.
        /// </summary>
        void SteerVelocity(float angles) {
            Quaternion rRot = Quaternion.AngleAxis(angles, gyroTarget.groundNormal);

            if (velocityMagnitude > 0.0001) {
                rigidBody.velocity = rRot * rigidBody.velocity;
            }

            heading = rRot * heading;
        }

        float GetGripValue() {
            return Mathf.Clamp01(isOnSlippery ? gripSlippery : gripNormal);
        }

        /// <summary>
        /// Mathf.Lerp(0,1,x) clamps x to 0..1. Example with maxTopSpeed 25.5 and handling 1.25: at
        /// a relative speed of 12.75 the ratio is 0.5, which gives 1.075. At or above 25.5 it gives
        /// 1.25.
        /// </summary>
        float GetHandlingValue() {
            float speedRatio = Mathf.Lerp(0, 1, relativeVelocityMagnitude / maxTopSpeed);
            return Mathf.Lerp(0.9f, handling, speedRatio);
        }

        /// <summary>
        /// Against a moving platform, speed is measured relative to that platform's rigidbody.
        /// Without one, the absolute values are used.
        /// </summary>
        private void GetRelativeVelocity(out Vector3 relativeVelocity, out float relativeVelocityMagnitude) {
            relativeVelocity = velocity;
            relativeVelocityMagnitude = velocityMagnitude;

            if (relativeMovingBody != null) {
                relativeVelocity = velocity - relativeMovingBody.velocity;
                relativeVelocityMagnitude = relativeVelocity.magnitude;
            }
        }

        /// <summary>
        /// Returns 1 at zero speed and falls as tan grows (arguments in radians). At the speed cap
        /// the argument is PresetValues0.topSpeed / 15, whatever topSpeed is, so this instance's
        /// topSpeed only sets how fast that floor is reached.
        /// </summary>
        float GetForceAttenuator(float velocityMagnitude) {
            float KPH = 1.0f / (topSpeed / PresetValues0.topSpeed);
            return 1 - Mathf.Tan(Mathf.Clamp(velocityMagnitude, 0, topSpeed) / 15 * KPH) / 40;
        }

        /// <summary>
        /// Air control ignores grip; both force and torque scale with handling.
        /// </summary>
        void ApplyAirForce(Vector3 gyroInput) {
            if (isInAir)
            {
                float handling = GetHandlingValue();

                Vector3 force = gyroInput * GameConfig.FORCE_POWER_AIR * handling;
                Vector3 torque = Vector3.Cross(Vector3.up, gyroInput * GameConfig.TORQUE_POWER_AIR) * handling;
                rigidBody.AddForce(force);
                rigidBody.AddTorque(torque);
            }
        }

        /// <summary>
        /// Like the D-pad ground push, except the gyro force is first constrained and then scaled
        /// by handling as well as grip.
        /// </summary>
        void ApplyGroundForce(Vector3 gyroInput) {
            Vector3 force = Vector3.zero;
            Vector3 torque = Vector3.zero;

            if (isOnGround)
            {
                float handling = GetHandlingValue();
                float grip = GetGripValue();

                Vector3 constrainedForce = GetConstrainedForce(gyroInput);
                force = constrainedForce * grip * handling; 
                rigidBody.AddForce(force);

                if ((1 - grip) > 0)
                {
                    torque = Vector3.Cross(Vector3.up, constrainedForce * (1 - grip) * handling);
                    rigidBody.AddTorque(torque);
                }
            }
        }

        /// <summary>
        /// The input is expressed in a frame whose forward is set to the relative velocity, so
        /// local z is the part along the current motion. Only a positive z is attenuated, so
        /// braking and sideways pushes keep full strength.
        /// </summary>
        Vector3 GetConstrainedForce(Vector3 gyroInput)
        {
            Vector3 inputForce = gyroInput * GameConfig.FORCE_POWER;

            OrientedPoint currentRelativeOrientation = new OrientedPoint(this.transform.position, Quaternion.identity);
            if (relativeVelocity != Vector3.zero) {
                currentRelativeOrientation.forward = relativeVelocity;
            }

            Vector3 localInputForce = currentRelativeOrientation.InverseTransformDirection(inputForce);

            if (localInputForce.z > 0)
            {
                localInputForce.z = GetForceAttenuator(relativeVelocityMagnitude) * localInputForce.z;
            }
            inputForce = currentRelativeOrientation.TransformDirection(localInputForce);

            // Damps small pushes near rest. At a relative speed of 0 the force is scaled to 2%; at
            // 0.18 it is scaled to 20%. gyroInput is compared before FORCE_POWER is applied.
            if (relativeVelocityMagnitude < 0.2f && gyroInput.magnitude < 4)
            {
                float accumulator = relativeVelocityMagnitude + 0.02f;
                inputForce *= accumulator;
            }

            return inputForce;
        }

        /// <summary>
        /// Every enter, stay and exit callback recomputes the ground normal from the updated set.
        /// </summary>
        void OnCollisionEnter(Collision collisionInfo)
        {
            _activeCollisions.TryToAddCollision(collisionInfo, false);
			UpdateGroundNormal();
            FireSphereCollision(collisionInfo);
        }

		void OnCollisionStay(Collision collisionInfo)
		{
            _activeCollisions.TryToAddCollision(collisionInfo, true);
            UpdateGroundNormal();
        }

        void OnCollisionExit(Collision collisionInfo)
        {
            _activeCollisions.TryToRemoveCollision(collisionInfo);
			UpdateGroundNormal();
        }

        /// <summary>
        /// Removes entries for the collider given by the static event, so the ground normal and the
        /// moving body stop using it.
        /// </summary>
        void OnTemporaryTerrainDisappeared(Collider collider)
        {
            _activeCollisions.TryToRemoveCollisionCollider(collider);
            UpdateGroundNormal();
        }

        /// <summary>
        /// If there are collisions but none on a Ground layer, groundNormal keeps its previous
        /// value. Only an empty set resets it to up.
        /// </summary>
        void UpdateGroundNormal()
        {
			if (activeCollisions.GetCollisionsCount() > 0) {
				activeCollisions.GetCollisionsWithLayerMask(Layers.Ground, cachedCollisions);
				if (cachedCollisions.Count > 0) {
					gyroTarget.groundNormal = GetClosestNormalToUp(cachedCollisions);
				}
			} else {
				gyroTarget.groundNormal = Vector3.up;
			}
        }

        /// <summary>
        /// Only the first moving-layer collision is used. Its rigidbody is null when the hit
        /// collider has none.
        /// </summary>
        Rigidbody GetRelativeMovingBody()
        {
            if (activeCollisions.GetCollisionsCount() > 0)
            {
                activeCollisions.GetCollisionsWithLayerMask(Layers.MovingObjects, movingObjectsCollisions);
                if (movingObjectsCollisions.Count > 0)
                {
                    return movingObjectsCollisions[0].rigidbody;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the contact normal with the largest dot product with up; for example a floor
        /// (dot 1) beats a wall (dot 0). The search starts at -1 with a strict comparison, so
        /// contacts that all face straight down leave the result at up.
        /// </summary>
        Vector3 GetClosestNormalToUp(List<Collision> collisions)
        {
            float minFactor = -1f;
            Vector3 closestNormalToUp = Vector3.up;

            int collisionCount = collisions.Count;
            for (int i = 0; i < collisionCount; i++)
            {
                Collision collision = collisions[i];

                int contactCount = collision.contacts.Length;
                for (int j = 0; j < contactCount; j++)
                {
                    ContactPoint contactPoint = collision.contacts[j];

                    float currentFactor = Vector3.Dot(Vector3.up, contactPoint.normal);
                    if (currentFactor > minFactor)
                    {
                        minFactor = currentFactor;
                        closestNormalToUp = contactPoint.normal;
                    }
                }
            }

            return closestNormalToUp;
        }

        void SyncGyroTargetOnUpdate() {
            gyroTarget.position = transform.position;
        }

        void SyncGyroTargetOnFixedUpdate() {
            gyroTarget.position = rigidBody.position;
            gyroTarget.velocity = rigidBody.velocity;
            gyroTarget.angularVelocity = angularVelocity;

            gyroTarget.relativeVelocity = relativeVelocity;
            gyroTarget.relativeVelocityMagnitude = relativeVelocityMagnitude;

            gyroTarget.heading = heading;
            gyroTarget.headingDirection = headingDirection;

            Vector3 horizontalVelocity = rigidBody.velocity;
            horizontalVelocity.y = 0;

            // Measured from the velocity just written, which also includes the steering changes of
            // this step.
            gyroTarget.velocityMagnitude = gyroTarget.velocity.magnitude;
            gyroTarget.velocityHorizontalSqrMagnitude = horizontalVelocity.sqrMagnitude;

            gyroTarget.isOnMovingObject = relativeMovingBody != null;
            gyroTarget.isOnSlippery = isOnSlippery;
        }

        /// <summary>
        /// Example: radius 0.5 tests a sphere of 0.525, so surfaces within 0.025 of the ball's
        /// surface count as ground.
        /// </summary>
        bool IsGrounded() {
            return Physics.CheckSphere(transform.position, theCollider.radius * 1.05f, Layers.Ground.value);
        }

		private bool IsOnSlippery() {
			return _activeCollisions.HasCollisionWithTag(Tags.SLIPPERY);
		}

        private void FireCheckpointV2TriggerEnter(Collider collider) {
            if (OnCheckpointV2TriggerEnter != null) {
                OnCheckpointV2TriggerEnter(collider);
            }
        }

        private void FireCheckpointTriggerEnter(Collider collider) {
            if (OnCheckpointTriggerEnter != null) {
                OnCheckpointTriggerEnter(collider);
            }
        }

        private void FireSpawnpointTriggerEnter(Collider collider) {
            if (OnSpawnpointTriggerEnter != null) {
                OnSpawnpointTriggerEnter(collider);
            }
        }

        private void FireCollectableTriggerEnter(Collider collider) {
            if (OnCollectableTriggerEnter != null) {
                OnCollectableTriggerEnter(collider);
            }
        }

        private void FireKeyTriggerEnter(Collider collider) {
            if (OnKeyTriggerEnter != null) {
                OnKeyTriggerEnter(collider);
            }
        }

        private void FireFinishTriggerEntered(Collider collider) {
            if (OnFinishTriggerEnter != null) {
                OnFinishTriggerEnter(collider);
            }
        }

        /// <summary>
        /// Raises at most one event per trigger, for the first tag that matches in this order.
        /// Other tags are ignored.
        /// </summary>
        void OnTriggerEnter(Collider collider) {
            if (collider.CompareTag(Tags.COLLECTABLE))
            {
                FireCollectableTriggerEnter(collider);
            }
			else if (collider.CompareTag(Tags.FINISH)) 
			{
				FireFinishTriggerEntered(collider);
			}
			else if (collider.CompareTag(Tags.CHECKPOINTV2)) 
			{
				FireCheckpointV2TriggerEnter(collider);
			}
			else if (collider.CompareTag(Tags.CHECKPOINT)) 
			{
				FireCheckpointTriggerEnter(collider);
			} 
			else if (collider.CompareTag(Tags.SPAWNPOINT)) 
			{
				FireSpawnpointTriggerEnter(collider);
			}
            else if (collider.CompareTag(Tags.LEVEL_KEY))
            {
                FireKeyTriggerEnter(collider);
            }
		}

        #region DELEGATE_CALLS

        private void FireSphereFirstTouch() {
            if (OnSphereFirstTouch != null) {
                OnSphereFirstTouch();
            }
        }

        private void FireSphereCollision(Collision collisionInfo) {
            if (OnSphereCollision != null) {
                OnSphereCollision(collisionInfo);
            }
        }

        #endregion

        #region INTERACTION

        /// <summary>
        /// Deactivating makes the body kinematic, zeroes its motion and pushes those zero values
        /// into gyroTarget. If no rigidbody is set yet, only the flag changes.
        /// </summary>
        public void SetActive(bool active)
        {
            isActive = active;

            if (rigidBody)
            {
                rigidBody.isKinematic = !active;
                if (!active)
                {
                    rigidBody.velocity = Vector3.zero;
                    rigidBody.angularVelocity = Vector3.zero;

                    UpdatePhysicalProperties();
                    SyncGyroTargetOnFixedUpdate();
                }
            }
        }

        public void SetInteractable(bool state)
        {
            isInteractable = state;
        }
        #endregion

    }
}
