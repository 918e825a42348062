using Xamarin.Forms;

namespace BookStore.Renderers
{
    /// <summary>
    /// The register page's submit button; its look comes from the "buttonStyle" resource.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
