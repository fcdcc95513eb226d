// Stand-in for the Unity engine: sound, particles, cameras and meshes, which have no device or
// renderer here and only keep their state.
namespace UnityEngine
{
    public class AudioClip
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        // No sound device: a source plays from Play until Stop.
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            isPlaying = false;
        }
    }

    public class Camera : Component
    {
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class MeshRenderer : Component
    {
        public Bounds bounds;
    }
}
