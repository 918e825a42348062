// Stand-in for FFImageLoading.Forms (the CachedImage view), which no registry here serves.
// It shows its Source as a Xamarin.Forms Image does; nothing is cached.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public TimeSpan CacheDuration { get; set; }
    }
}
