// Stand-in for ImageCircle's CircleImage: an Image, since nothing here renders pixels.
namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Xamarin.Forms.Image
    {
    }
}
