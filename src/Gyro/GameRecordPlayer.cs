/*
 * Replays loaded game records as ghost spheres, advancing all of them on one shared frame counter
 * in FixedUpdate. Each loaded record gets one entry at the same index in five parallel lists:
 * record, finish flag, finished flag, ghost target and ghost controller. While playing, each
 * unfinished ghost's target is set from its record's samples interpolated at the current frame,
 * and every ghost's squared distance to the player's target is refreshed. StartPlaying rewinds and
 * shows the ghosts, StopPlaying hides them, and UnloadGameRecords destroys them.
 */
namespace Gyro
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	public class GameRecordPlayer : MonoBehaviour
	{
		static GameRecordPlayer instance = null;
		
		bool playing = false;
		int currentFrame;

		GyroTarget       playerGyroTarget;
		OrientedPoint    finishPoint;

		int recordsCount;
		List<GameRecord>             gameRecords;
		List<bool>                   reachedFinish;
		List<GyroTarget>             ghostTargets;
		List<VisualSphereGameController> ghostControllers;

		List<bool>                   finishedPlaying;

		public event Action OnStartedPlaying;
		
		/// <summary>
		/// AddComponent runs Awake at once, so the lists exist by the time Init returns.
		/// </summary>
		public static GameRecordPlayer Init()
		{
			if (instance == null) {
				GameObject go = new GameObject("GameRecordPlayer");
				instance = go.AddComponent<GameRecordPlayer>();
			}
			
			return instance;
		}
		
		void Awake()
		{
			gameRecords     = new List<GameRecord>();
			ghostTargets    = new List<GyroTarget>();
			ghostControllers  = new List<VisualSphereGameController>();
			finishedPlaying = new List<bool>();
			reachedFinish   = new List<bool>();
		}

		public void SetFinishPoint(OrientedPoint finishPoint)
		{
			this.finishPoint = finishPoint;
		}
		
		public void SetGyroTarget(GyroTarget gyroTarget)
		{
			playerGyroTarget = gyroTarget;
		}
		
		void FixedUpdate()
		{
			if (playing && recordsCount > 0) {
				for (int i=0; i<gameRecords.Count; i++) {
					if (gameRecords[i].isValid) {
						if (!finishedPlaying[i]) {
							UpdateTarget(ghostTargets[i], gameRecords[i], currentFrame);
							// Once the frame reaches the last position sample the ghost stops
							// being updated, and it plays the finish animation only if its run
							// reached the finish.
							if (HasReachedGameRecordFinish(gameRecords[i], currentFrame)) {
								finishedPlaying[i] = true;
								if (reachedFinish[i]) {
									ghostControllers[i].StartFinishAnimation(finishPoint);
								}
							}
						}

						// Also runs for finished ghosts, since the player keeps moving; needs
						// SetGyroTarget beforehand.
						UpdateTargetDistanceFromPlayer(ghostTargets[i]);
					}
				}

				// Raised once per StartPlaying, after the first frame of ghost poses is applied.
				if (currentFrame == 0 && OnStartedPlaying != null) {
					OnStartedPlaying();
				}
			
			currentFrame++;
			}
		}
		
		void UpdateTarget(GyroTarget gyroTarget, GameRecord gameRecord, int frame)
		{
			gyroTarget.position        = GetInterpolatedValue(gameRecord.positions, 			 gameRecord.positionRezolution,       frame);
			gyroTarget.angularVelocity = GetAngularVelocity(gameRecord.angularVelocities,          gameRecord.angularVelocityRezolution,frame);
			gyroTarget.groundNormal    = GetInterpolatedValue(gameRecord.groundNormals, gameRecord.groundNormalRezolution,   frame);
			
			gyroTarget.velocity        = GetVelocity(gameRecord.positions,      gameRecord.positionRezolution,       frame);
			gyroTarget.relativeVelocity= gyroTarget.velocity;
			gyroTarget.heading         = GetHeading(gyroTarget.velocity);
			gyroTarget.headingDirection= 1;
			gyroTarget.velocityMagnitude= gyroTarget.velocity.magnitude;
			gyroTarget.relativeVelocityMagnitude = gyroTarget.velocityMagnitude;
			Vector3 velocity = gyroTarget.velocity;
			velocity.y = 0;
			gyroTarget.velocityHorizontalSqrMagnitude = velocity.sqrMagnitude;
		}
		
		void UpdateTargetDistanceFromPlayer(GyroTarget gyroTarget)
		{
			gyroTarget.sqrDistanceFromPlayer = (playerGyroTarget.position - gyroTarget.position).sqrMagnitude;
		}

		bool HasReachedGameRecordFinish(GameRecord gameRecord, int frame)
		{
			int count = gameRecord.positions.Count;
			// With 10 samples at interval 5 this turns true at frame 45, the frame that shows the
			// last sample.
			int index = frame / gameRecord.positionRezolution;
			if (index < count - 1) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Interval 5, frame 12 gives index 2 and t = 0.4, i.e. 40% of the way from sample 2 to
		/// sample 3; from the last sample on, that sample is held.
		/// </summary>
		Vector3 GetInterpolatedValue(List<Vector3> vectors, int rezolution, int frame)
		{
			int count = vectors.Count;
			int index = frame / rezolution;
			if (index < count - 1) {
				float t = (frame % rezolution) / (float)rezolution;
				return Vector3.Lerp(vectors[index], vectors[index + 1], t);
			}
			return vectors[count-1];
		}

		/// <summary>
		/// Like GetInterpolatedValue, but past the last sample it returns zero, so a ghost at rest
		/// stops spinning.
		/// </summary>
		Vector3 GetAngularVelocity(List<Vector3> vectors, int rezolution, int frame)
		{
			int count = vectors.Count;
			int index = frame / rezolution;
			if (index < count - 1) {
				float t = (frame % rezolution) / (float)rezolution;
				return Vector3.Lerp(vectors[index], vectors[index + 1], t);
			}
			return Vector3.zero;
		}
		
		/// <summary>
		/// Uses the position segment containing the frame: interval 5, frame 7 gives ceil(1.4) = 2,
		/// the segment from sample 1 to sample 2 (frames 5 to 10). The difference is divided by
		/// that segment's duration, interval times the fixed time step; frame 0 returns zero, and
		/// the clamp keeps the last segment after the run ends.
		/// </summary>
		Vector3 GetVelocity(List<Vector3> positions, int rezolution, int frame)
		{
			if (frame == 0) {
				return Vector3.zero;
			}
			int count = positions.Count;
			int index = Mathf.CeilToInt((float)frame / rezolution);
			index = Mathf.Clamp(index, 1, count-1);
			return (positions[index] - positions[index-1]) / (Time.fixedDeltaTime * rezolution);
		}
		
		Vector3 GetHeading(Vector3 velocity)
		{
			if (velocity == Vector3.zero) {
				return Vector3.forward;
			} else {
				return velocity.normalized;
			}
		}
		
		/// <summary>
		/// Shows each ghost, stops any running animation and clears its finished flag before
		/// rewinding to frame 0.
		/// </summary>
		public void StartPlaying()
		{
			if (recordsCount > 0) {
				for (int i=0; i<recordsCount; i++) {
					if (gameRecords[i].isValid) {
						ghostTargets[i].gameObject.SetActive(true);
						ghostControllers[i].gameObject.SetActive(true);

						ghostControllers[i].StopAnimations();
						finishedPlaying[i] = false;
					}
				}

				currentFrame = 0;
				playing = true;
			}
		}
		
		public void StopPlaying()
		{
			if (recordsCount > 0) {
				for (int i=0; i<recordsCount; i++) {
					if (gameRecords[i].isValid) {
						ghostTargets[i].gameObject.SetActive(false);
						ghostControllers[i].gameObject.SetActive(false);
					}
				}

				playing = false;
			}
		}
		
		/// <summary>
		/// Freezes the frame counter and poses without hiding the ghosts; ContinuePlaying resumes
		/// on the same frame.
		/// </summary>
		public void PausePlaying()
		{
			playing = false;
		}
		
		public void ContinuePlaying()
		{
			playing = true;
		}
		
		public void UnloadGameRecords()
		{
			StopPlaying();

			for (int i=0; i<ghostTargets.Count; i++) {
				Destroy(ghostTargets[i].gameObject);
				Destroy(ghostControllers[i].gameObject);
			}

			gameRecords.Clear();
			ghostTargets.Clear();
			ghostControllers.Clear();
			finishedPlaying.Clear();
			reachedFinish.Clear();
			recordsCount = 0;

			playing = false;
		}

		/// <summary>
		/// Returns null and changes nothing for a null or invalid record; otherwise returns the
		/// ghost's target, which stays inactive with its sphere until StartPlaying.
		/// </summary>
		public GyroTarget LoadGameRecord(GameRecord gameRecord, bool finishReached, GyroSphereModels model, int tireLevel, int bodyLevel, int coreLevel, string playerName="")
		{
			if (gameRecord == null) {
				return null;
			}
			if (!gameRecord.isValid) {
				return null;
			}

			gameRecords.Add(gameRecord);
			reachedFinish.Add(finishReached);
			finishedPlaying.Add(false);
			GyroTarget target = LoadGhost(model, tireLevel, bodyLevel, coreLevel, playerName);
			
			recordsCount++;

			return target;
		}

		private GyroTarget LoadGhost(GyroSphereModels model, int tireLevel, int bodyLevel, int coreLevel, string playerName="")
		{
			GameObject ghostObject = new GameObject("GhostGyroTarget");
			GyroTarget ghostTarget = ghostObject.AddComponent<GyroTarget>();
			ghostTargets.Add(ghostTarget);
			
			VisualSphereGameController ghostController = SphereManager.CreateGhostSphere(model, tireLevel, bodyLevel, coreLevel, playerName);
			ghostController.SetGyroTarget(ghostTarget);
			
			ghostControllers.Add(ghostController);
			ghostController.gameObject.SetActive(false);
			ghostObject.SetActive(false);
			
			return ghostTarget;
		}
	}
}
