/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Styles
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class WhiteTheme : ResourceDictionary
    {
        public WhiteTheme ()
        {
            // Fills the dictionary with the resources declared in its XAML.
            InitializeComponent ();
        }
    }
}
