/*
 * Does all its work in the constructor. It ends the run through the economy first, because the
 * returned RunFinishInfo decides whether the record is saved, offered as the fastest race and
 * uploaded with which status. It then hands the run to the finish animation and, after a
 * one-second tween delay, to the finish screen.
 */
using DG.Tweening;
using Gyro.AnalyticsEvent;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The end of a run: results, the record kept and uploaded, the finish animation, a sphere
    /// unlocked, then the finish screen.
    /// </summary>
    public class MediatorGameFinish
    {
        public MediatorGameFinish(SharedData shared)
        {
            IEconomy economy = shared.economy;
            int levelID = economy.GetSessionLevelID();
            LevelDefinition levelDefinition = economy.GetLevelSettings(levelID);
            // Passes in whether every checkpoint was reached, which FinishRun turns into the run's
            // completed flag, time, stars and best time.
            RunFinishInfo info = economy.FinishRun(shared.level.AllCheckpointsActivated());

            // Pausing before reading the record stops it at the finish, not during the animation
            // that follows.
            shared.gameRecorder.PauseRecording();
            GameRecord record = shared.gameRecorder.GetGameRecord();
            GyroSphereData sphere = economy.GetUserSphere(economy.GetSessionSphereIndex());
            record.sphereModel = sphere.model;
            record.sphereHandling = sphere.handling;
            record.sphereTopSpeed = sphere.topSpeed;
            // Milliseconds to seconds; for example, 83450 becomes 83.45.
            record.gameTimeInSeconds = info.gameTime / 1000f;
            if (info.completed)
            {
                if (info.isNewBestTime)
                {
                    // The local record is replaced only by a completed run that set a new best
                    // time.
                    GameRecordsHandler.SaveGameRecord(levelID, record.Encode());
                }
                shared.fastestRaceManager.OfferRace(levelID, levelDefinition.levelVersion, record, info.gameTime, economy.GetPlayerName());
                shared.fastestRaceManager.Save();
            }
            // Every run is uploaded, with the status telling a completed run from a failed one.
            new MediatorUploadGameRecord(shared, record, info.gameTime, info.deathCount, info.completed ? BackendRaceStatus.Finished : BackendRaceStatus.FinishedFail);

            shared.gameplay.SetInteractable(false);
            shared.gameplay.GetVisualSphereGameController().StartFinishAnimation(shared.level.GetFinishPoint());

            AnalyticsOnboarding onboarding = shared.analyticsController.AnalyticsOnboarding;
            onboarding.LogAction(OnboardingActionType.LevelXFinish, levelID);
            GyroSphereData unlocked = economy.TryUnlockUserSphere();
            if (unlocked != null)
            {
                // A newly unlocked sphere becomes the selected one at once.
                economy.SetSelectedSphere(unlocked.slotIndex);
                onboarding.LogAction(OnboardingActionType.SphereUnlocked, levelID);
            }

            Debug.Log(string.Format("Finish: time {0:0.00} s, stars {1}, best {2:0.00} s{3}", info.gameTime / 1000f, info.stars, info.bestTime / 1000f, info.unlockedLevelID > 0 ? ", level " + info.unlockedLevelID + " unlocked" : string.Empty));
            SessionManager.SetSessionStatus(GameSessionStatus.FinishAnimation);
            // The finish screen appears one second after the animation starts; info and
            // levelDefinition are captured by the callback.
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                SessionManager.SetSessionStatus(GameSessionStatus.FinishScreen);
                shared.gameUI.ShowFinishScreen(info, levelDefinition);
                onboarding.LogAction(OnboardingActionType.LevelXFinishScreen, levelID);
            });
        }
    }
}
