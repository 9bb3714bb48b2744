// Stand-in for FFImageLoading.Forms' CachedImage: an Image, since nothing here renders pixels.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}
