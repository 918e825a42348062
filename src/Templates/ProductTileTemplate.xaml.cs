using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Templates
{
    /// <summary>
    /// The smaller book tile of the three-column list; ProducTiletTemplate2 is the two-column one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductTileTemplate : Grid
    {
        public static BindableProperty ParentBindingContextProperty =
            BindableProperty.Create(nameof(ParentBindingContext), typeof(object), typeof(ProductTileTemplate));

        public object ParentBindingContext
        {
            get { return GetValue(ParentBindingContextProperty); }
            set { SetValue(ParentBindingContextProperty, value); }
        }
        public ProductTileTemplate()
        {
            InitializeComponent();
        }
    }
}
