/*
 * These tests check that ファイル判別 sorts a path by its extension alone, through the static Is_ tests
 * and through FileType. An upper-case extension in a full Windows path still counts, and an
 * unknown extension gives 不明.
 */
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    public class FileKindTests
    {
        [Fact]
        public void SortsPathsByExtension()
        {
            Assert.True(ファイル判別.Is_Movie(@"C:\v\clip.MKV"));
            Assert.True(ファイル判別.Is_Image("photo.jpeg"));
            Assert.True(ファイル判別.Is_Music("song.m4a"));
            Assert.Equal("Movie", new ファイル判別("a.mp4").FileType);
            Assert.Equal("Image", new ファイル判別("a.png").FileType);
            Assert.Equal("Music", new ファイル判別("a.wav").FileType);
            Assert.Equal("不明", new ファイル判別("notes.txt").FileType);
            Assert.False(ファイル判別.Is_Movie("notes.txt"));
        }
    }
}
