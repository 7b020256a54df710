// Stand-in for the Unity engine (not rebuilt): assets and the sound, animation and particle
// components. Nothing is drawn or heard: sound prints a line, the others keep their state.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public enum FilterMode { Point, Bilinear }

    public class Material : Object
    {
        public Texture mainTexture = new Texture();
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; Console.WriteLine("music: play"); }
        public void Pause() { isPlaying = false; Console.WriteLine("music: pause"); }
        public void UnPause() { isPlaying = true; Console.WriteLine("music: unpause"); }
        public void Stop() { isPlaying = false; Console.WriteLine("music: stop"); }
        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("sound: " + oneShot.name);
    }

    public class Animator : Component
    {
        public string state { get; private set; }

        /// <summary>
        /// Only the name is stored: a name that matches no state is kept as given, where Unity's
        /// Animator logs a warning that the state could not be found.
        /// </summary>
        public void Play(string stateName) => state = stateName;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => emitted += count;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}
