using Xamarin.Forms;

namespace BookStore.Renderers
{
    /// <summary>
    /// The entry the forms draw inside their own frames; the platform renderer would drop the
    /// native underline.
    /// </summary>
    public class BorderlessEntry : Entry
    {
        public int BorderWidth { get; set; }
    }
}
