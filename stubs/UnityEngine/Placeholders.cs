// Stand-ins for what the engine draws and plays (no engine is served here): cameras, lights,
// renderers, meshes, animations and audio keep their state only; nothing is rendered or heard.
using System;
using System.Text;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum LightType { Spot, Directional, Point }

    public enum LightShadows { None, Hard, Soft }

    public class Camera : Behaviour
    {
        public float depth;
        public RenderTexture targetTexture;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;

        public static Camera main => Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));

        public void Render()
        {
        }
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Directional;
        public Color color = Color.white;
        public float intensity = 1f;
        public LightShadows shadows;
        public int cullingMask = -1;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool isPartOfStaticBatch;
        public Material sharedMaterial = new Material();

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public int vertexCount => vertices.Length;

        public int[] GetTriangles(int submesh) => triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Animation : Behaviour
    {
        public int playCount { get; private set; }

        public bool Play()
        {
            playCount++;
            return true;
        }

        public void Stop()
        {
        }
    }

    public class AudioClip : Object
    {
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples { get; private set; }

        public float length => (float)samples / frequency;

        /// <summary>
        /// Reads the format and length from a WAV header; the sound itself is never played.
        /// </summary>
        internal static AudioClip FromWav(byte[] wav)
        {
            var clip = new AudioClip { channels = BitConverter.ToInt16(wav, 22), frequency = BitConverter.ToInt32(wav, 24) };
            int bytesPerSample = BitConverter.ToInt16(wav, 34) / 8;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (Encoding.ASCII.GetString(wav, i, 4) == "data")
                {
                    clip.samples = BitConverter.ToInt32(wav, i + 4) / (bytesPerSample * clip.channels);
                }
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Pause() => isPlaying = false;

        public void UnPause() => isPlaying = true;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }
}
