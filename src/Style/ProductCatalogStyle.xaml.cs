using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCatalogStyle : ResourceDictionary
    {
        public ProductCatalogStyle()
        {
            // Builds the styles (ProductCatalogStyle.cs); without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
