// Stand-in for the Unity engine (UnityEngine): renderers, materials, the animator, the camera and
// sound. Nothing is drawn; a played sound prints its clip's name, standing in for a sound device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
    }

    public class SpriteRenderer : Renderer { }

    public class MeshRenderer : Renderer
    {
        public Material sharedMaterial { get; set; }
    }

    public class Material : Object { }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play() => Console.WriteLine("[sound] " + clip.name);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip.name);
    }
}
