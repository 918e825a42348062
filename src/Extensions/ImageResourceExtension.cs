using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Extensions
{
    /// <summary>
    /// {local:ImageResource Source=BookStore.Images.x.png}: an image embedded in this assembly.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }
            // Looks only in this class's assembly, so Source must be the full resource name there,
            // e.g. BookStore.Images.x.png.
            return ImageSource.FromResource(Source, typeof(ImageResourceExtension).Assembly);
        }
    }
}
