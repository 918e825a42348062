using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCatalogStyle : ResourceDictionary
    {
        public ProductCatalogStyle()
        {
            // Loads the XAML-defined styles; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
