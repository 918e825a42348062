// Stand-in for the Syncfusion.SfBusyIndicator.XForms package (not served here): SfBusyIndicator,
// with the members the app uses. It shows only its busy state, as a "Loading..." label.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { Ball, Box }

    public class SfBusyIndicator : ContentView
    {
        readonly Label label = new Label { Text = "Loading..." };

        public SfBusyIndicator()
        {
            Content = label;
        }

        /// <summary>Busy from the start: the pages show the indicator to tell that they load.</summary>
        public bool IsBusy
        {
            get { return label.IsVisible; }
            set { label.IsVisible = value; }
        }

        public Color TextColor
        {
            get { return label.TextColor; }
            set { label.TextColor = value; }
        }

        public AnimationTypes AnimationType { get; set; }
        public double ViewBoxHeight { get; set; }
        public double ViewBoxWidth { get; set; }
        public bool EnableAnimation { get; set; }
        public double Duration { get; set; }
    }
}
