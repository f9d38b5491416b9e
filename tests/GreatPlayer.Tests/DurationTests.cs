using System.Diagnostics;
using System.IO;
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    /// <summary>
    /// FFなんとか runs "DLL\ffprobe.exe" from the working folder: on Linux that is one file name,
    /// here a link to the system's ffprobe (Debian's ffmpeg package).
    /// </summary>
    public class DurationTests : DatabaseTest
    {
        public DurationTests()
        {
            string link = Path.Combine(Directory.GetCurrentDirectory(), "DLL\\ffprobe.exe");
            if (!File.Exists(link))
            {
                File.CreateSymbolicLink(link, "/usr/bin/ffprobe");
            }
        }

        private string Make(string name, string input)
        {
            string file = Path.Combine(Root, name);
            using var p = Process.Start("ffmpeg", $"-v error -f lavfi -i {input} -t 3 \"{file}\"");
            p.WaitForExit();
            return file;
        }

        [Fact]
        public void MatroskaAndMusicLengthsAreReadInMilliseconds()
        {
            Assert.InRange(new FFなんとか(Make("clip.mkv", "testsrc=size=64x48:rate=10")).再生時間, 2900, 3100);
            Assert.InRange(new FFなんとか(Make("tone.mp3", "sine")).再生時間, 2900, 3100);
        }
    }
}
