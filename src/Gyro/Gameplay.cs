/*
 * Runs the player's sphere in a level: it owns the physical sphere, the camera operator and the
 * main GyroTarget that the visual sphere follows, and relays physical sphere events to its own
 * public events. Init deactivates and waits until Start has finished before raising OnLoaded.
 * Activate subscribes to the physical sphere's events and enables physics and camera; Deactivate
 * unsubscribes. Collisions also drive camera shake and hit particles scaled by impact strength,
 * and Respawn returns sphere, camera and visuals to the spawn point set earlier.
 */
namespace Gyro
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	
	public class Gameplay : Singleton<Gameplay>, IGameplay, ILoadable
	{
		public PhysicalSphere physicalSphere;
		public CameraOperator cameraOperator;
		public GyroTarget mainGyroTarget;

		VisualSphereGameController visualSphereGameController;
		VisualSphereView           visualSphereView;

		OrientedPoint spawnPoint; 
		bool standAlone = true; // if the controller is started directly from inside the current scene
		bool started;

		/// <summary>
		/// Tuning for collision feedback: impacts at or below the intensity limit cause no effect,
		/// and above it shake duration, shake magnitude and particle scale are interpolated between
		/// these bounds.
		/// </summary>
		static public float DintensityLimit   = 0.1f;  
		static public float DshkDurationMin   = 0.0f;
		static public float DshkMagnitudeMin  = 0.0f;
		static public float DshkDurationMax   = 0.1f;
		static public float DshkMagnitudeMax  = 0.4f;
		
		static public float DpartScaleMin    = 0.00001f;
		static public float DpartScaleMax    = 0.7f;


		/// <summary>
		/// The camera is toggled at once, but the mode only decides sphere creation if set before
		/// Start runs.
		/// </summary>
		public void SetStandaloneMode(bool value)
		{
			cameraOperator.theCamera.gameObject.SetActive(value);
			standAlone = value;
		}
		
		private void Awake()
		{
			// vSync is turned off because Unity ignores targetFrameRate while vSyncCount is
			// non-zero.
			Application.targetFrameRate = 200;
			QualitySettings.vSyncCount = 0;
		}

		// Use this for initialization
		void Start ()
		{
			cameraOperator.Init();

			if (standAlone) {
				AddStandAloneSphereController();
			}
			
			started = true;
		}

		/// <summary>
		/// Polls once per frame until Start has set started, so OnLoaded never fires before the
		/// camera is initialised.
		/// </summary>
		IEnumerator WaitForLoaded()
		{
			while(!started) {
				yield return null;
			}
			FireLoaded();
		}

		void RemoveGameController(VisualSphereView sphereView)
		{
			// there should be a single controller added from scripts
			var oldControllerComponent = sphereView.gameObject.GetComponent<VisualSphereBaseController>();
			if (oldControllerComponent) {
				Destroy(oldControllerComponent);
			}
		}

		/// <summary>
		/// Strips any script-added controller from the new view, hides the previous view, parents
		/// the new one under this object, and adds the controller type the view asks for, bound to
		/// the view and to mainGyroTarget.
		/// </summary>
		public void SetVisualSphereView(VisualSphereView sphereView, int tireLevel, int bodyLevel, int coreLevel)
		{
			RemoveGameController(sphereView);

			if (visualSphereView) {
				visualSphereView.gameObject.SetActive(false);
			}
			visualSphereView = sphereView;

			sphereView.gameObject.SetActive(true);
			sphereView.gameObject.transform.SetParent(this.gameObject.transform);
			
			visualSphereView.SetLevels(tireLevel, bodyLevel, coreLevel);
			
			// add a Game controller
			var controllerType = sphereView.GetGameControllerType();
			visualSphereGameController = sphereView.gameObject.AddComponent(controllerType) as VisualSphereGameController;
			visualSphereGameController.SetView(visualSphereView);
			visualSphereGameController.SetGyroTarget(mainGyroTarget);
		}
		
		/// <summary>
		/// Fallback sphere when the scene runs on its own: a fixed view type at levels 3, 3, 3 with
		/// a plain VisualSphereGameController.
		/// </summary>
		void AddStandAloneSphereController()
		{
			GameObject inGameModel = new GameObject();
			visualSphereView = inGameModel.AddComponent<VisualNova9View>();
			visualSphereView.Init(false, string.Empty); // no need for HC material here
			inGameModel.name = "StandAloneGyropSphere";
			inGameModel.transform.SetParent(this.gameObject.transform);
			
			visualSphereView.SetLevels(3, 3, 3);
			
			visualSphereGameController = inGameModel.gameObject.AddComponent<VisualSphereGameController>();
			visualSphereGameController.SetView(visualSphereView);
			visualSphereGameController.SetGyroTarget(mainGyroTarget);
		}
		
		public VisualSphereGameController GetVisualSphereGameController()
		{
			return visualSphereGameController;
		}
		
		public void SetMaxTopSpeed(float value)
		{
			physicalSphere.maxTopSpeed = value;
		}
		
		public void SetTopSpeed(float value)
		{
			physicalSphere.topSpeed = value;
		}
		
		public void SetHandling(float value)
		{
			physicalSphere.handling = value;
		}
		
		void Update()
		{
			CheckCameraModeChange();
		}

		void CheckCameraModeChange()
		{
			// Shift+V cycles the camera mode and blocks sphere input in modes where the camera
			// restricts player control.
			if (Input.GetKeyDown(KeyCode.V) && Input.GetKey(KeyCode.LeftShift)) {
				cameraOperator.ChangeMode();
				physicalSphere.allowInput = !cameraOperator.RestrictPlayerControl();
			}
		}

		/// <summary>
		/// With no target given, the camera goes back to following mainGyroTarget.
		/// </summary>
		public void EnableCamera(bool active, GyroTarget gyroTarget=null)
		{
			cameraOperator.theCamera.gameObject.SetActive(active);
			if (gyroTarget != null) {
				cameraOperator.GetGameCameraPoseProvider().gyroTarget = gyroTarget;
			} else {
				cameraOperator.GetGameCameraPoseProvider().gyroTarget = mainGyroTarget;
			}
		}

		public void ActivateCamera(bool state)
		{
			cameraOperator.SetActive(state);
		}
		
		public void SetCameraMode(CameraOperator.Mode mode)
		{
			cameraOperator.ChangeMode(mode);
		}

		public event Action OnLoaded;
		
		public event Action OnSphereStart;
		public event Action OnSphereDeath;
		public event Action OnSphereRespawned;

		public event IGameplayDelegates.CheckpointV2Reached OnCheckpointV2Reached;
		public event IGameplayDelegates.CheckpointReached OnCheckpointReached;
		public event IGameplayDelegates.SpawnpointReached OnSpawnpointReached;
		public event Action OnFinishReached;
		public event IGameplayDelegates.KeyReached OnKeyReached;
		public event IGameplayDelegates.CollectableReached OnCollectableReached;

		public event IGameplayDelegates.SphereCollision OnSphereCollision;
		
		public void SetInputType(int type)
		{
			// Writes a global setting, then resets the sphere's input processor.
			GameConfig.INPUT_TYPE = type;
			physicalSphere.inputProcessor.ResetInputs();
		}
		
		//--------------------------------------------------
		public void Init()
		{
			// Starts deactivated; removing handlers that were never added is harmless for C#
			// events.
			Deactivate();
			StartCoroutine(WaitForLoaded());
		}
		
		void PhysicalSphere_OnCollectableTriggerEnter(Collider collider)
		{
			FireCollectableReached(collider);
		}

		void PhysicalSphere_OnKeyTriggerEnter(Collider collider)
		{
			FireKeyReached(collider);
		}

		void PhysicalSphere_OnCheckpointV2TriggerEnter(Collider collider)
		{
			FireCheckpointV2Reached(collider);
		}
		
		void PhysicalSphere_OnCheckpointTriggerEnter(Collider collider)
		{
			FireCheckpointReached(collider);
		}
		
		void PhysicalSphere_OnSpawnpointTriggerEnter(Collider collider)
		{
			FireSpawnpointReached(collider);
		}
		
		void PhysicalSphere_OnFinishTriggerEnter(Collider collider)
		{
			FireFinishReached();
		}


		private void PhysicalSphere_OnSphereFirstTouch()
		{
			FireSphereStart();
		}

		private void PhysicalSphere_OnSphereCollision(Collision collisionInfo)
		{
			// Impact strength is the relative velocity's component along the first contact normal,
			// scaled so 20 units map to full intensity and negative values clamp to 0. Example: a
			// component of 12 gives intensity 0.6, lerp factor (0.6 - 0.1) / 0.9 ≈ 0.56, shake
			// duration ≈ 0.056 and magnitude ≈ 0.22; particle scale uses the cube of that factor,
			// ≈ 0.17 of the way to 0.7, about 0.12.
			ContactPoint contactPoint = collisionInfo.contacts[0];

			float dot = collisionInfo.relativeVelocity.x * contactPoint.normal.x + collisionInfo.relativeVelocity.y * contactPoint.normal.y + collisionInfo.relativeVelocity.z * contactPoint.normal.z;

			float intensity = Mathf.Clamp(dot / 20, 0, 1);

			if (intensity > DintensityLimit) {
				float lerpFactor = (intensity - DintensityLimit)/(1 - DintensityLimit);
				float shkDuration = Mathf.Lerp(DshkDurationMin, DshkDurationMax, lerpFactor);
				float shkPower = Mathf.Lerp(DshkMagnitudeMin, DshkMagnitudeMax, lerpFactor);

				cameraOperator.Shake(shkDuration, shkPower);
				
				float partScale = Mathf.Lerp(DpartScaleMin, DpartScaleMax, lerpFactor * lerpFactor * lerpFactor);
				
				var hitPart = ResourceHandler.LoadParticleHit();
				hitPart.transform.position = contactPoint.point;
				hitPart.SetScale(partScale);
				
				// A dust puff is added only when the contact normal is within about 26 degrees of
				// the ground normal (cosine above 0.9).
				if ( Vector3.Dot(contactPoint.normal, mainGyroTarget.groundNormal) > 0.9f ) {
					var puffPart = ResourceHandler.LoadParticlePuff();
					puffPart.transform.position = contactPoint.point;
					puffPart.SetScale(partScale);
				}
			}
			
			// Raised for every collision, including ones too weak for any effect.
			FireSphereCollision(collisionInfo);
		}
		
		/// <summary>
		/// Each Fire method raises its event only when it has subscribers.
		/// </summary>
		void FireSphereStart()
		{
			if (OnSphereStart != null) {
				OnSphereStart();
			}
		}
		
		void FireKeyReached(Collider collider)
		{
			if (OnKeyReached != null) {
				OnKeyReached(collider);
			}
		}

		void FireCollectableReached(Collider collider)
		{
			if (OnCollectableReached != null) {
				OnCollectableReached(collider);
			}
		}

		void FireCheckpointV2Reached(Collider collider)
		{
			if (OnCheckpointV2Reached != null) {
				OnCheckpointV2Reached(collider);
			}
		}
		
		void FireCheckpointReached(Collider collider)
		{
			if (OnCheckpointReached != null) {
				OnCheckpointReached(collider);
			}
		}
		
		void FireSpawnpointReached(Collider collider)
		{
			if (OnSpawnpointReached != null) {
				OnSpawnpointReached(collider);
			}
		}

		void FireSphereCollision(Collision collisionInfo)
		{
			if (OnSphereCollision != null) {
				OnSphereCollision(collisionInfo);
			}
		}

		void FireSphereRespawned()
		{
			if (OnSphereRespawned != null) {
				OnSphereRespawned();
			}
		}
		
		/// <summary>
		/// Needs SetSpawnPoint first; OnSphereRespawned fires only after physics, camera and
		/// visuals have all been reset to the spawn point.
		/// </summary>
		public void Respawn()
		{
			physicalSphere.SetToPositionAndOrientation(spawnPoint);
			physicalSphere.Reset();
			
			cameraOperator.Reset(spawnPoint);
			
			visualSphereGameController.Sync();

			FireSphereRespawned();
		}
		
		public void SetSpawnPoint(OrientedPoint spawnPoint)
		{
			this.spawnPoint = spawnPoint;
		}
		
		public float GetSphereSpeed()
		{
			return mainGyroTarget.velocityMagnitude;
		}
		
		/// <summary>
		/// A time scale of 0 also halts FixedUpdate, which stops GameRecorder sampling and
		/// GameRecordPlayer playback along with physics.
		/// </summary>
		public void Pause(bool state)
		{
			if (state)
				Time.timeScale = 0;
			else
				Time.timeScale = 1;
		}
		
		public void FireLoaded()
		{
			if (OnLoaded != null) {
				OnLoaded();
			}
		}
		
		public void FireFinishReached()
		{
			if (OnFinishReached != null) {
				OnFinishReached();
			}
		}
		
		public void SphereIsFallingForQuiteSomeTime()
		{
			FireOnSphereDeath();
		}

		public void FireOnSphereDeath()
		{
			if (OnSphereDeath != null) {
				OnSphereDeath();
			}
		}

		/// <summary>
		/// Each call adds one subscription per handler, so it should alternate with Deactivate; it
		/// also undoes Pause by setting time scale 1.
		/// </summary>
		public void Activate()
		{
			AddOrRemoveListeners(true);
			
			EnableCamera(true);
			physicalSphere.Reset();
			physicalSphere.SetActive(true);
			
			Time.timeScale = 1;
		}
		
		public void Deactivate()
		{
			AddOrRemoveListeners(false);
			physicalSphere.SetActive(false);
		}
		
		public void SetInteractable(bool state)
		{
			physicalSphere.SetInteractable(state);
		}

        /// <summary>
        /// Leaves the view object in the scene but strips its controller and forgets it, so the
        /// next SetVisualSphereView does not hide it.
        /// </summary>
        public void FinishGame()
		{
			physicalSphere.Reset();
			if (visualSphereGameController) {
				visualSphereGameController.Hide();
				RemoveGameController(visualSphereView);
				visualSphereView = null;
			}

			EnableCamera(false);
		}
		
		public GyroTarget GetGyroTarget()
		{
			return mainGyroTarget;
		}
		
		/// <summary>
		/// Both branches must list the same handlers so Deactivate removes everything Activate
		/// added.
		/// </summary>
		void AddOrRemoveListeners(bool add)
		{
			if (add) {
				physicalSphere.OnSphereFirstTouch         += PhysicalSphere_OnSphereFirstTouch;
				physicalSphere.OnFinishTriggerEnter       += PhysicalSphere_OnFinishTriggerEnter;
				physicalSphere.OnCheckpointV2TriggerEnter += PhysicalSphere_OnCheckpointV2TriggerEnter;
				physicalSphere.OnCheckpointTriggerEnter   += PhysicalSphere_OnCheckpointTriggerEnter;
				physicalSphere.OnSpawnpointTriggerEnter   += PhysicalSphere_OnSpawnpointTriggerEnter;
				physicalSphere.OnKeyTriggerEnter          += PhysicalSphere_OnKeyTriggerEnter;
				physicalSphere.OnCollectableTriggerEnter  += PhysicalSphere_OnCollectableTriggerEnter;
				physicalSphere.OnSphereCollision          += PhysicalSphere_OnSphereCollision;
			} else {
				physicalSphere.OnSphereFirstTouch         -= PhysicalSphere_OnSphereFirstTouch;
				physicalSphere.OnFinishTriggerEnter       -= PhysicalSphere_OnFinishTriggerEnter;
				physicalSphere.OnCheckpointV2TriggerEnter -= PhysicalSphere_OnCheckpointV2TriggerEnter;
				physicalSphere.OnCheckpointTriggerEnter   -= PhysicalSphere_OnCheckpointTriggerEnter;
				physicalSphere.OnSpawnpointTriggerEnter   -= PhysicalSphere_OnSpawnpointTriggerEnter;
				physicalSphere.OnKeyTriggerEnter          -= PhysicalSphere_OnKeyTriggerEnter;
				physicalSphere.OnCollectableTriggerEnter  -= PhysicalSphere_OnCollectableTriggerEnter;
				physicalSphere.OnSphereCollision          -= PhysicalSphere_OnSphereCollision;
			}
		}

	}
}
