/*
 * Code-behind for a resource dictionary whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace BookStore.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuStyle : Xamarin.Forms.ResourceDictionary
    {
        public MenuStyle()
        {
            // Loads the dictionary's entries from its XAML; without this it stays empty.
            InitializeComponent();
        }
    }
}
