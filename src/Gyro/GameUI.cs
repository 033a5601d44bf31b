/*
 * Holds the in-game HUD and its two windows, and turns every button the player presses into one of
 * its C# events, so callers subscribe to events instead of to buttons. The pause and respawn
 * buttons are wired in Awake, while the pause and finish screens get fresh callbacks each time
 * they are shown. OnSessionStart clears the HUD for a new run. During the run, separate calls
 * update the time, the checkpoint count and the two timed labels.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The in-game UI: controls, run time, checkpoint labels, the pause and finish screens. What the
    /// player chooses leaves it as events.
    /// </summary>
    public class GameUI : MonoBehaviour
    {
        public UIItem currentGameTimeDisplay;
        public UIButton pauseButton;
        public UIButton respawnButton;
        public UIButton watchExitButton;
        public TextMeshProUGUI checkpointLabel;
        public TextMeshProUGUI spawnpointLabel;
        public TextMeshProUGUI checkpointsStateLabel;
        public TextMeshProUGUI levelNameLabel;
        public PauseScreen pauseScreen;
        public FinishScreen finishScreen;

        /// <summary>
        /// Every Fire method below raises one of these with ?.Invoke, so an event with no
        /// subscriber does nothing.
        /// </summary>
        public event Action OnPause;
        public event Action OnResume;
        public event Action OnRespawn;
        public event Action OnRestart;
        public event Action OnQuit;
        public event Action OnFinishQuit;
        public event Action OnFinishRestart;
        public event Action<float> OnSoundVolumeChanged;
        public event Action<float> OnMusicVolumeChanged;

        /// <summary>
        /// One tween per label, kept so a new message can cancel the pending hide of the previous
        /// one.
        /// </summary>
        private Tween checkpointLabelTween;
        private Tween spawnpointLabelTween;

        /// <summary>
        /// GameMain builds this object inactive, so these listeners are added the first time
        /// Activate turns it on.
        /// </summary>
        private void Awake()
        {
            pauseButton.AddListener(FirePause);
            respawnButton.AddListener(FireRespawn);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void ShowIngameControls()
        {
            pauseButton.Show();
            respawnButton.Show();
            currentGameTimeDisplay.Show();
        }

        public void HideIngameControls()
        {
            pauseButton.Hide();
            respawnButton.Hide();
            currentGameTimeDisplay.Hide();
        }

        /// <summary>
        /// Starts from a clear screen: the caller then shows the controls its objective needs.
        /// </summary>
        public void OnSessionStart(GameObjective gameObjective, LevelDefinition levelDefinition, bool[] checkpointsState, string playerName, float soundVolume, float musicVolume)
        {
            HideIngameControls();
            // Both labels are turned off directly, so one still showing from the last run is
            // cleared; a pending hide tween may still fire later and turn it off again.
            checkpointLabel.gameObject.SetActive(false);
            spawnpointLabel.gameObject.SetActive(false);
            levelNameLabel.text = levelDefinition.levelName;
            SetRunTime(0);
            SetRunCheckpointsState(checkpointsState);
        }

        public void SetRunTime(int timeInMilliseconds)
        {
            // The time text is the TextMeshProUGUI under the time display; passing true also finds
            // it while it is inactive.
            currentGameTimeDisplay.GetComponentInChildren<TextMeshProUGUI>(true).text = GameCommon.FormatGameTime(timeInMilliseconds, true);
        }

        public void SetRunCheckpointsState(bool[] checkpointsState)
        {
            // Counts the passed entries over all entries: [true, false, true] shows 2/3, and an
            // empty array shows 0/0.
            checkpointsStateLabel.text = Array.FindAll(checkpointsState, passed => passed).Length + "/" + checkpointsState.Length;
        }

        public void ShowCheckpointLabel(int checkpointNumber)
        {
            // Checkpoints count from 0 in code but from 1 on screen, so 0 shows Checkpoint 1.
            // Spawnpoint numbers below are shown as given.
            ShowLabel(checkpointLabel, "Checkpoint " + (checkpointNumber + 1), ref checkpointLabelTween);
        }

        public void ShowSpawnpointLabel(int spawnpointNumber)
        {
            ShowLabel(spawnpointLabel, "Spawnpoint " + spawnpointNumber, ref spawnpointLabelTween);
        }

        public void ShowPauseScreen(GameObjective gameObjective, LevelDefinition levelDefinition, float soundVolume, float musicVolume, bool runInProgress, bool instant)
        {
            // Shown first so its Init has run, and the volumes set before the listeners so they are
            // not reported back.
            pauseScreen.ResetListeners();
            pauseScreen.Show(instant);
            pauseScreen.SetDetails(gameObjective, levelDefinition, soundVolume, musicVolume, runInProgress);
            pauseScreen.SetListeners(FireResume, FireRestart, FireQuit, FireSoundVolumeChanged, FireMusicVolumeChanged);
        }

        public void ShowFinishScreen(RunFinishInfo info, LevelDefinition levelDefinition)
        {
            HideIngameControls();
            finishScreen.Show();
            finishScreen.SetDetails(info, levelDefinition);
            // Play again maps to the finish restart event, and the map button maps to the finish
            // quit event.
            finishScreen.SetListeners(FireFinishRestart, FireFinishQuit);
        }

        /// <summary>
        /// The label hides after 1.5 s of unscaled time; showing it again restarts the wait.
        /// </summary>
        private void ShowLabel(TextMeshProUGUI label, string text, ref Tween tween)
        {
            label.text = text;
            Debug.Log(text);
            label.gameObject.SetActive(true);
            // Killing the old tween stops it from hiding the new text early. The new tween runs on
            // unscaled time, so a zero Time.timeScale does not stop it.
            tween?.Kill();
            tween = DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() => label.gameObject.SetActive(false)).SetUpdate(true);
        }

        private void FirePause()
        {
            OnPause?.Invoke();
        }

        private void FireResume()
        {
            OnResume?.Invoke();
        }

        private void FireRespawn()
        {
            OnRespawn?.Invoke();
        }

        private void FireRestart()
        {
            OnRestart?.Invoke();
        }

        private void FireQuit()
        {
            OnQuit?.Invoke();
        }

        private void FireFinishQuit()
        {
            OnFinishQuit?.Invoke();
        }

        private void FireFinishRestart()
        {
            OnFinishRestart?.Invoke();
        }

        private void FireSoundVolumeChanged(float volume)
        {
            OnSoundVolumeChanged?.Invoke(volume);
        }

        private void FireMusicVolumeChanged(float volume)
        {
            OnMusicVolumeChanged?.Invoke(volume);
        }
    }
}
