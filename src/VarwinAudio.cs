/*
 * Wraps the AudioSource on the same object, passing volume, pitch (as Speed), mute, loop and time
 * straight through. A paused source reports isPlaying false, so Pause sets its own flag, which
 * PlaySound and Stop clear. PlaySound's coroutine stays alive while that flag is set.
 */
using System.Collections;
using UnityEngine;

namespace Varwin.Types.VarwinAudio_5224d1b14af24efa86f01b8fcc1065c3
{
    public class VarwinAudio : MonoBehaviour
    {
        public enum SetLoopedOptions
        {
            Looped,
            NotLooped
        }

        private bool _isPaused;

        private AudioSource Source => GetComponent<AudioSource>();

        public SetLoopedOptions SetLoopedOption
        {
            get => Source.loop ? SetLoopedOptions.Looped : SetLoopedOptions.NotLooped;
            set => Source.loop = value == SetLoopedOptions.Looped;
        }

        public float Volume { get => Source.volume; set => Source.volume = value; }

        public float Speed { get => Source.pitch; set => Source.pitch = value; }

        public bool IsMuted { get => Source.mute; set => Source.mute = value; }

        public double CurrentTime => Source.time;

        public IEnumerator PlaySound()
        {
            _isPaused = false;
            Source.Play();
            // Ends only once the source neither plays nor is paused, for example after Stop or
            // when a non-looping clip finishes.
            while (Source.isPlaying || _isPaused)
            {
                yield return null;
            }
        }

        public void Pause()
        {
            _isPaused = true;
            Source.Pause();
        }

        public void Stop()
        {
            _isPaused = false;
            Source.Stop();
        }

        public void Seek(float time) => Source.time = time;

        public bool IsPlaying() => Source.isPlaying;

        public bool IsPaused() => _isPaused;
    }
}
