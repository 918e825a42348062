// Stand-in for the Syncfusion.Core.XForms package (not served here): SfBorder and the
// OnPlatformOrientation markup extensions, with the members the app uses.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Border
{
    /// <summary>A ContentView with a border colour and corner radius (kept, not drawn).</summary>
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(SfBorder), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfBorder), default(Thickness));

        public Thickness CornerRadius
        {
            get { return (Thickness)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}

namespace Syncfusion.XForms.Core
{
    // The app runs on a phone held upright, so these give their phone-portrait value.

    public class OnPlatformOrientationIntValue : IMarkupExtension<int>
    {
        public int Desktop { get; set; }
        public int PhonePortrait { get; set; }
        public int PhoneLandscape { get; set; }
        public int TabletPortrait { get; set; }
        public int TabletLandscape { get; set; }

        public int ProvideValue(IServiceProvider serviceProvider) => PhonePortrait;
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class OnPlatformOrientationLayoutOptions : IMarkupExtension<LayoutOptions>
    {
        public LayoutOptions AndroidPhonePortrait { get; set; }
        public LayoutOptions AndroidPhoneLandscape { get; set; }
        public LayoutOptions iOSPhonePortrait { get; set; }
        public LayoutOptions iOSPhoneLandscape { get; set; }
        public LayoutOptions AndroidTabletPortrait { get; set; }
        public LayoutOptions AndroidTabletLandscape { get; set; }
        public LayoutOptions iOSTabletPortrait { get; set; }
        public LayoutOptions iOSTabletLandscape { get; set; }

        public LayoutOptions ProvideValue(IServiceProvider serviceProvider) =>
            Device.RuntimePlatform == Device.iOS ? iOSPhonePortrait : AndroidPhonePortrait;
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
