/*
 * On Enter, fills the map screen from the economy's level settings, with each level's stars and
 * lock state. The screen's level selection and settings button are wired only while the state is
 * current; Exit undoes both and hides the screen. The settings window reads the player name and
 * volumes and writes them straight back to the economy and sound controller.
 */
using System;

namespace Gyro
{
    /// <summary>
    /// The menu shows the map with every level; its settings button opens the settings window.
    /// </summary>
    public class StateMap : BaseState
    {
        private readonly MapScreen mapScreen;
        private readonly Action<int> onSelectLevel;

        public StateMap(StateMachine stateMachine, SharedData shared, MapScreen mapScreen, Action<int> onSelectLevel) : base(stateMachine, shared)
        {
            this.mapScreen = mapScreen;
            this.onSelectLevel = onSelectLevel;
        }

        public override void Enter()
        {
            base.Enter();
            IEconomy economy = shared.economy;
            foreach (LevelDefinition level in economy.GetAllLevelSettings().Values)
            {
                mapScreen.SetLevel(level.levelID, level.levelName, economy.GetUserLevelDetails(level.levelID).stars, Economy.IsLevelLocked(economy, level));
            }
            // Paired with the removal in Exit, so entering the state again does not stack
            // handlers.
            mapScreen.OnLevelSelected += onSelectLevel;
            mapScreen.settingsButton.AddListener(OnSettings);
            mapScreen.Show();
        }

        public override void Exit()
        {
            mapScreen.OnLevelSelected -= onSelectLevel;
            mapScreen.settingsButton.RemoveListener(OnSettings);
            mapScreen.Hide();
            base.Exit();
        }

        private void OnSettings()
        {
            SoundController sound = shared.soundController;
            shared.menuUI.ShowSettings(shared.economy.GetPlayerName(), false, sound.SoundVolume, sound.MusicVolume, mapScreen.settingsButton.transform.position);
            // The volume listeners set the sound controller's properties directly on each change.
            shared.menuUI.settingsWindow.SetListeners(shared.economy.SetPlayerName, volume => sound.SoundVolume = volume, volume => sound.MusicVolume = volume);
        }
    }
}
