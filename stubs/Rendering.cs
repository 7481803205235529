// Stand-in for the Unity engine's camera, animation, rendering and audio components (UnityEngine:
// Camera, Animator, LineRenderer, Material, Texture, Texture2D, Sprite, ParticleSystem,
// AudioClip, AudioSource, Gizmos; UnityEngine.Audio.AudioMixerGroup). The camera projects as a
// perspective or orthographic camera does; the others only record what the scripts ask of them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        private float PixelsPerUnit(float depth)
        {
            return orthographic ? Screen.height / 2f / orthographicSize
                : Screen.height / 2f / (depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var scale = PixelsPerUnit(local.z);
            return new Vector3(Screen.width / 2f + local.x * scale, Screen.height / 2f + local.y * scale, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var scale = PixelsPerUnit(position.z);
            var local = new Vector3((position.x - Screen.width / 2f) / scale, (position.y - Screen.height / 2f) / scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<int, string> states = new Dictionary<int, string>();
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string lastTrigger;

        /// <summary>
        /// Layer -1 is recorded as layer 0, whereas in Unity it plays the first state of that name
        /// on any layer.
        /// </summary>
        public void Play(string stateName, int layer = -1) { states[Math.Max(layer, 0)] = stateName; }
        public void SetTrigger(string name) { lastTrigger = name; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class LineRenderer : Component
    {
        public Color startColor = Color.white, endColor = Color.white;
        public Vector3[] positions = new Vector3[0];
        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second unless a script sets length, where Unity reports the audio's
        /// real length.
        /// </summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        private float endTime = float.NegativeInfinity;

        /// <summary>
        /// A looping source reports playing once Play is called, even with no clip, as nothing here
        /// stops it; Unity reports false without a clip.
        /// </summary>
        public bool isPlaying { get { return loop ? endTime > float.NegativeInfinity : Time.time < endTime; } }

        public void Play() { endTime = Time.time + (clip != null ? clip.length : 0f); }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
