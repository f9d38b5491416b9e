// Stand-in for iTunesLib, iTunes' COM library (iTunes is a host program and is not rebuilt):
// its library source keeps the user playlists and their files in memory, so the MP3 export
// runs through it.
using System.Collections.Generic;
using System.Linq;

namespace iTunesLib
{
    public enum ITPlaylistKind
    {
        ITPlaylistKindUnknown,
        ITPlaylistKindLibrary,
        ITPlaylistKindUser
    }

    public interface IITPlaylist
    {
        string Name { get; }
        ITPlaylistKind Kind { get; }
        void Delete();
    }

    public interface IITUserPlaylist : IITPlaylist
    {
        void AddFile(string filePath);
    }

    public class iTunesApp
    {
        private readonly IITSource library = new IITSource();

        /// <summary>
        /// 1-based, as on the COM side; 1 is the library.
        /// </summary>
        public IITSourceCollection Sources => new IITSourceCollection(library);

        public IITPlaylist CreatePlaylist(string playlistName)
        {
            UserPlaylist playlist = new UserPlaylist(playlistName, library.Playlists);
            library.Playlists.Add(playlist);
            return playlist;
        }
    }

    public class IITSourceCollection
    {
        private readonly IITSource[] sources;

        internal IITSourceCollection(params IITSource[] sources)
        {
            this.sources = sources;
        }

        public IITSource this[int index] => sources[index - 1];
    }

    public class IITSource
    {
        public IITPlaylistCollection Playlists { get; } = new IITPlaylistCollection();
    }

    public class IITPlaylistCollection
    {
        private readonly List<IITPlaylist> playlists = new List<IITPlaylist>();

        /// <summary>
        /// The playlist of that name; null when there is none.
        /// </summary>
        public IITPlaylist this[string name] => playlists.FirstOrDefault(p => p.Name == name);

        internal void Add(IITPlaylist playlist) => playlists.Add(playlist);

        internal void Remove(IITPlaylist playlist) => playlists.Remove(playlist);
    }

    internal class UserPlaylist : IITUserPlaylist
    {
        private readonly IITPlaylistCollection owner;
        private readonly List<string> files = new List<string>();

        public string Name { get; }
        public ITPlaylistKind Kind => ITPlaylistKind.ITPlaylistKindUser;

        public UserPlaylist(string name, IITPlaylistCollection owner)
        {
            Name = name;
            this.owner = owner;
        }

        public void AddFile(string filePath) => files.Add(filePath);

        public void Delete() => owner.Remove(this);
    }
}
