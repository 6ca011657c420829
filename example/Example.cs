/*
 * Drives a server and a client copy of the audio component from text commands, one per input line,
 * and prints the client copy's state after each line. Create builds both objects the same way and
 * Spawn pairs them. Every command goes to the server's VarwinAudio only, and a FixedUpdate message
 * to the server object follows it before the client's values are read.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Varwin.Types.VarwinAudio_5224d1b14af24efa86f01b8fcc1065c3
{
    public static class Example
    {
        public static void Main()
        {
            Run(Console.In, Console.Out);
        }

        public static void Run(TextReader input, TextWriter output)
        {
            var network = Create();
            var client = Create();
            // network becomes the server and client its copy, so audio is what commands change and
            // copy is what gets printed.
            network.Spawn(client);
            var audio = network.GetComponent<VarwinAudio>();
            var copy = client.GetComponent<VarwinAudio>();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var words = line.Split(' ');
                // The last word is parsed on every line, so for "play" number is false, and "seek"
                // or "volume" without a valid number falls to the null case and changes nothing.
                var number = float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
                Action command = words[0] switch
                {
                    "play" => () => audio.StartCoroutine(audio.PlaySound()),
                    "pause" => audio.Pause,
                    "stop" => audio.Stop,
                    "mute" => () => audio.IsMuted = !audio.IsMuted,
                    "seek" when number => () => audio.Seek(value),
                    "volume" when number => () => audio.Volume = value,
                    "speed" when number => () => audio.Speed = value,
                    "loop" when Enum.TryParse(words[^1], out VarwinAudio.SetLoopedOptions option) => () => audio.SetLoopedOption = option,
                    _ => null
                };
                command?.Invoke();
                network.gameObject.SendMessage("FixedUpdate");
                // Invariant formatting keeps 0.5 as "0.5" in any culture, which the tests compare
                // against.
                output.WriteLine(FormattableString.Invariant($"client: playing={copy.IsPlaying()} paused={copy.IsPaused()} muted={copy.IsMuted} volume={copy.Volume} speed={copy.Speed} loop={copy.SetLoopedOption} time={copy.CurrentTime}"));
            }
            network.Despawn();
        }

        private static NetworkVarwinAudio Create()
        {
            var gameObject = new GameObject();
            gameObject.AddComponent<AudioSource>();
            gameObject.AddComponent<VarwinAudio>();
            return gameObject.AddComponent<NetworkVarwinAudio>();
        }
    }
}
