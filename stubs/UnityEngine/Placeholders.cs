// Stand-ins for what the engine draws and plays (no engine is served here): cameras, lights,
// renderers, meshes, animations and audio keep their state only; nothing is rendered or heard.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;
        public RenderTexture targetTexture;

        public void Render()
        {
        }
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    public class Renderer : Component
    {
        public bool isPartOfStaticBatch;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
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
    }

    public class Animation : Behaviour
    {
        public bool Play() => true;
    }

    /// <summary>
    /// The sound is never played, so nothing of its file is read.
    /// </summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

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
