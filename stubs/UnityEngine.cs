// A plain stand-in for the Unity engine: no player loop, and AudioSource makes no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        private readonly List<Component> _components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            foreach (var component in _components)
            {
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine up to its first yield; no frames resume it.
        public void StartCoroutine(IEnumerator routine) => routine.MoveNext();
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public float pitch = 1;
        public float time;
        public bool mute, loop, isPlaying;

        /// <summary>
        /// isPlaying changes only through these calls, so a source never stops by itself, unlike
        /// Unity, where it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }

    public static class Mathf
    {
        public static float Abs(float value) => Math.Abs(value);
    }
}
