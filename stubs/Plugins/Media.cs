// Stand-in for Plugin.Media's gallery picker: it returns the file that the phone's `photo PATH`
// command chose (NextPickedPhoto), once, else none.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
        public bool RotateImage { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> implementation = new Lazy<IMedia>(() => new GalleryPicker());

        public static IMedia Current => implementation.Value;

        /// <summary>The file the next pick returns; set by the phone's `photo PATH` command.</summary>
        public static string NextPickedPhoto { get; set; }

        class GalleryPicker : IMedia
        {
            public Task<bool> Initialize() => Task.FromResult(true);

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
            {
                var path = NextPickedPhoto;
                NextPickedPhoto = null;
                Console.WriteLine("gallery: " + (path ?? "nothing picked"));
                return Task.FromResult(path == null ? null : new MediaFile(path));
            }
        }
    }
}
