/*
 * Plays scene music through an AudioSource it adds to its own persistent object. Static methods
 * set volume or pause on every AudioSource in the scene. The static volumes are read only when a
 * sound or the music starts or when SetAllSoundVolume runs, so changing them alone leaves playing
 * sources as they are. PauseSceneMusic and StartSceneMusic do nothing without an Instance.
 */
using UnityEngine;

namespace game
{
    /// <summary>
    /// Звуки и музыка сцены
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        static SoundManager Instance;

        public static float musicVolume = 1f;
        public static float soundVolume = 1f;

        public SoundManagerConfig config;
        AudioSource music;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            music = gameObject.AddComponent<AudioSource>();
        }

        void Start()
        {
            // Start runs once per object, and this object persists across loads, so music starts
            // here only for the scene it first wakes in.
            StartSceneMusic();
        }

        public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float delay = 0f)
        {
            // A missing source or clip is skipped silently.
            if (!source || !clip)
                return;
            source.clip = clip;
            source.volume = soundVolume;
            // Reassigning the clip and calling PlayDelayed replaces whatever the source was
            // playing.
            source.PlayDelayed(delay);
        }

        public static void SetAllSoundVolume()
        {
            // Only the music source gets musicVolume. Every other source in the scene, including
            // ones this class did not create, gets soundVolume.
            foreach (var source in FindObjectsOfType<AudioSource>())
                source.volume = Instance && source == Instance.music ? musicVolume : soundVolume;
        }

        public static void SetAllSoundPause(bool pause)
        {
            foreach (var source in FindObjectsOfType<AudioSource>())
            {
                if (pause)
                    source.Pause();
                else
                    source.UnPause();
            }
        }

        public static void PauseSceneMusic()
        {
            if (Instance)
                Instance.music.Pause();
        }

        public static void StartSceneMusic()
        {
            if (!Instance || !Instance.config)
                return;
            // The config's MainMenu clip plays whatever the current scene is.
            Instance.music.clip = Instance.config.MainMenu;
            Instance.music.volume = musicVolume;
            Instance.music.Play();
        }
    }
}
