// Plain stand-in for the Unity engine: ParticleSystem. No particles: it only keeps whether it plays.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool mPlaying;
        public bool isPlaying => mPlaying;
        public void Play() => mPlaying = true;
        public void Clear() { }
    }
}
