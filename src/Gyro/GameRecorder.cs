/*
 * Samples one GyroTarget into a GameRecord on fixed updates, each stream at its own interval:
 * every 5th step for positions, every 20th for angular velocity and ground normal, all three at
 * step 0. Over 100 steps that gives 20 positions and 5 of each other sample.
 */
namespace Gyro
{
	using UnityEngine;

	public class GameRecorder : MonoBehaviour
	{
		private const int positionRezolution		= 5;
		private const int positionPrecision			= 3;
		private const int angularVelocityRezolution = 20;
		private const int angularVelocityPrecision	= 3;
		private const int groundNormalRezolution	= 20;
		private const int groundNormalPrecision		= 3;
		
		static GameRecorder instance = null;
		
		private GyroTarget gyroTarget;

		private bool    recording = false;
		private int     currentFrame;
		private GameRecord gameRecord;

		public static GameRecorder Init()
		{
			if (instance == null) {
				GameObject go = new GameObject("GameRecorder");
				instance = go.AddComponent<GameRecorder>();
			}

			return instance;
		}
		
		void FixedUpdate()
		{
			if (recording) {
				if (currentFrame % positionRezolution == 0) {
					gameRecord.positions.Add(gyroTarget.position);
				}
				if (currentFrame % angularVelocityRezolution == 0) {
					gameRecord.angularVelocities.Add(gyroTarget.angularVelocity);
				}
				if (currentFrame % groundNormalRezolution == 0) {
					gameRecord.groundNormals.Add(gyroTarget.groundNormal);
				}

				currentFrame++;
			}
		}
		
		public void SetGyroTarget(GyroTarget gyroTarget)
		{
			this.gyroTarget = gyroTarget;
		}
		
		/// <summary>
		/// Reuses and clears the same record, so a record fetched earlier from GetGameRecord is
		/// emptied. Intervals and precisions are copied in because playback and encoding read them
		/// from the record; model, handling, speed and time are left to the caller.
		/// </summary>
		public void StartRecording()
		{
			if (gameRecord == null) {
				gameRecord = new GameRecord();
			} else {
				gameRecord.Clear();
			}

			gameRecord.positionPrecision       = positionPrecision;
			gameRecord.positionRezolution      = positionRezolution;
			gameRecord.angularVelocityPrecision  = angularVelocityPrecision;
			gameRecord.angularVelocityRezolution = angularVelocityRezolution;
			gameRecord.groundNormalPrecision     = groundNormalPrecision;
			gameRecord.groundNormalRezolution    = groundNormalRezolution;
			currentFrame = 0;
			recording = true;
		}
		
		/// <summary>
		/// Keeps the frame counter, so sampling resumes on the same interval phase.
		/// </summary>
		public void PauseRecording()
		{
			recording = false;
		}
		
		public void ContinueRecording()
		{
			recording = true;
		}
		
		public GameRecord GetGameRecord()
		{
			return gameRecord;
		}
	}
}
