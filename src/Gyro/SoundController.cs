/*
 * Awake adds three audio sources, one each for music, one-shot effects and the rolling loop. Init
 * then loads the saved volumes, and every volume change goes through ApplyVolumes, which sets them
 * on the sources and saves them again. A level is expected to call PrepareForSphere and
 * SetTopSpeed before EnterLevel; after that, Update ties the rolling loop's pitch and volume to
 * the sphere's speed, and ExitLevel stops the loop and forgets the level's emitters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Music by state on one source, one-shots on another, and in a level a rolling loop that
    /// follows the sphere's speed. Volumes are saved.
    /// </summary>
    public class SoundController : MonoBehaviour
    {
        [System.Serializable]
        private class Volumes
        {
            public float sound = 1f;
            public float music = 1f;
        }

        public Gameplay gameplay;

        private AudioSource music, effects, rolling;
        /// <summary>
        /// Both volumes stay at 1 until Init overwrites them from the saved JSON.
        /// </summary>
        private Volumes volumes = new Volumes();
        /// <summary>
        /// Emitters are registered by OnSoundEmitterCreated, so volume changes reach them; the list
        /// is cleared on ExitLevel.
        /// </summary>
        private readonly List<SoundEmitter> emitters = new List<SoundEmitter>();
        private BackgroundMusicState musicState;
        private int environment;
        private float topSpeed;

        public float SoundVolume
        {
            get { return volumes.sound; }
            set { volumes.sound = value; ApplyVolumes(); }
        }

        public float MusicVolume
        {
            get { return volumes.music; }
            set { volumes.music = value; ApplyVolumes(); }
        }

        private void Awake()
        {
            music = gameObject.AddComponent<AudioSource>();
            effects = gameObject.AddComponent<AudioSource>();
            rolling = gameObject.AddComponent<AudioSource>();
            // Music and rolling loop; effects only plays one-shots.
            music.loop = rolling.loop = true;
        }

        private void OnEnable()
        {
            // Subscribing while enabled and unsubscribing when disabled keeps a disabled
            // controller from playing the unlock sound.
            UIPublicEvents.OnUISphereUnlocked += OnSphereUnlocked;
        }

        private void OnDisable()
        {
            UIPublicEvents.OnUISphereUnlocked -= OnSphereUnlocked;
        }

        public void Init()
        {
            // The default "{}" leaves the current values in place, and a field missing from the
            // saved JSON keeps its value as well.
            JsonUtility.FromJsonOverwrite(UserPrefs.GetString(PlayerPrefsKeys.STORED_SOUNDCONTROLLER_DATA, "{}"), volumes);
            ApplyVolumes();
        }

        public void SetBackgroundMusicState(BackgroundMusicState state)
        {
            // Repeating the current state is ignored, so the music is not reloaded.
            if (state != musicState)
            {
                musicState = state;
                Debug.Log("Music: " + state);
                PlayMusic();
            }
        }

        public void PrepareForEnvironment(int environment)
        {
            this.environment = environment;
            PlayMusic();
        }

        public void PrepareForSphere(GyroSphereData sphere)
        {
            // Only sets the clip; playback starts in EnterLevel.
            rolling.clip = Load("Roll" + sphere.model);
        }

        public void SetTopSpeed(float topSpeed)
        {
            this.topSpeed = topSpeed;
        }

        public void EnterLevel()
        {
            rolling.Play();
        }

        public void ExitLevel()
        {
            rolling.Stop();
            emitters.Clear();
        }

        public void OnPause()
        {
            rolling.Pause();
        }

        public void OnResume()
        {
            rolling.UnPause();
        }

        public void OnCheckpoint()
        {
            PlayEffect("Checkpoint");
        }

        public void OnSpawnPoint()
        {
            PlayEffect("Spawnpoint");
        }

        public void OnSphereDeath()
        {
            PlayEffect("Death");
        }

        /// <summary>
        /// Also goes on with the rolling loop, which a pause followed by a restart leaves paused.
        /// </summary>
        public void OnSphereStartMoving()
        {
            // Unpausing a source that is not paused leaves it as it is.
            rolling.UnPause();
            PlayEffect("Start");
        }

        public void OnSphereCollision(Collision collision)
        {
            // Impact speed scales the effect's loudness: 5 gives 0.5, and 10 or more gives the
            // full 1.
            PlayEffect("Collision", Mathf.Clamp01(collision.relativeVelocity.magnitude / 10f));
        }

        public void OnSoundEmitterCreated(SoundEmitter emitter)
        {
            emitter.audioSource.clip = Load(emitter.type.ToString());
            // The volume is set at registration; later changes arrive through ApplyVolumes.
            emitter.audioSource.volume = volumes.sound;
            emitters.Add(emitter);
        }

        private void OnSphereUnlocked()
        {
            PlayEffect("Unlock");
        }

        private void Update()
        {
            if (rolling.isPlaying)
            {
                // With speed 6 and topSpeed 12, speed is 0.5, giving pitch 1.0 and half the sound
                // volume. topSpeed must be set with SetTopSpeed before EnterLevel.
                float speed = Mathf.Clamp01(gameplay.GetSphereSpeed() / topSpeed);
                rolling.pitch = 0.5f + speed;
                rolling.volume = speed * volumes.sound;
            }
        }

        private void PlayMusic()
        {
            // During gameplay the clip is "Arena" followed by the environment number; every other
            // state uses the state's own name.
            AudioClip clip = Load(musicState == BackgroundMusicState.Gameplay ? "Arena" + environment : musicState.ToString());
            // The same asset loads as the same object, so an unchanged clip keeps playing rather
            // than restarting.
            if (music.clip != clip)
            {
                music.clip = clip;
                music.Play();
            }
        }

        private void PlayEffect(string name, float scale = 1f)
        {
            // scale multiplies effects.volume for this one shot only.
            effects.PlayOneShot(Load(name), scale);
        }

        private void ApplyVolumes()
        {
            effects.volume = volumes.sound;
            music.volume = volumes.music;
            emitters.ForEach(e => e.audioSource.volume = volumes.sound);
            Debug.Log(string.Format("Volumes: sound {0:0.00}, music {1:0.00}", volumes.sound, volumes.music));
            // Saved on every change, including the call from Init.
            UserPrefs.SetString(PlayerPrefsKeys.STORED_SOUNDCONTROLLER_DATA, JsonUtility.ToJson(volumes));
        }

        private static AudioClip Load(string name)
        {
            // The path is under a Resources/Sounds folder; a missing clip loads as null.
            return Resources.Load<AudioClip>("Sounds/" + name);
        }
    }
}
