using Xamarin.Forms;

namespace BookStore.Views.CustomView
{
    /// <summary>
    /// A rounded container for one view: a Frame (CornerRadius, HasShadow, Padding) with the
    /// Elevation the pages set.
    /// </summary>
    public class PancakeView : Frame
    {
        public int Elevation { get; set; }
    }
}
