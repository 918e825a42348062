/*
 * Holds the file name of the video icon image.
 */
namespace BookStore.Constants
{
    public class ImagesPathConstants
    {

        public const string vedioImageSource = "Videoicon.png";
    }
}
