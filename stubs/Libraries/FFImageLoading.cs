// Stand-in of Xamarin.FFImageLoading (image loading and caching): the service the app reaches through ImageService.Instance.
namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
    }
}
