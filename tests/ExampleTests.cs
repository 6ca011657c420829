/*
 * Feeds each case's commands to Example.Run and compares the last printed line, the client copy's
 * state.
 */
using System.IO;
using Varwin.Types.VarwinAudio_5224d1b14af24efa86f01b8fcc1065c3;
using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        /// <summary>
        /// The cases with volume 0.5005 and seek 3.4 expect the client to keep 0.5 and 3, so small
        /// changes on the server are not expected to reach it.
        /// </summary>
        [Theory]
        [InlineData("volume 0.5\nspeed 2\nloop Looped", "playing=False paused=False muted=False volume=0.5 speed=2 loop=Looped time=0")]
        [InlineData("volume 0.5\nvolume 0.5005", "playing=False paused=False muted=False volume=0.5 speed=1 loop=NotLooped time=0")]
        [InlineData("play", "playing=True paused=False muted=False volume=1 speed=1 loop=NotLooped time=0")]
        [InlineData("play\npause", "playing=False paused=True muted=False volume=1 speed=1 loop=NotLooped time=0")]
        [InlineData("play\nstop", "playing=False paused=False muted=False volume=1 speed=1 loop=NotLooped time=0")]
        [InlineData("mute", "playing=False paused=False muted=True volume=1 speed=1 loop=NotLooped time=0")]
        [InlineData("seek 3\nseek 3.4", "playing=False paused=False muted=False volume=1 speed=1 loop=NotLooped time=3")]
        public void ClientFollowsServer(string commands, string expected)
        {
            var output = new StringWriter();
            Example.Run(new StringReader(commands), output);
            // Output ends with a newline, so the last split element is empty and [^2] is the final
            // status line.
            Assert.Equal("client: " + expected, output.ToString().Split('\n')[^2]);
        }
    }
}
