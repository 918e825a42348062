/*
 * Builds the XAML-defined page, then sets one label's text from code.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace BookStore
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Must run first, because it creates lbltest, which would otherwise be null below.
            InitializeComponent();
            lbltest.Text = "gggggggg";

        }
    }
}
