/*
 * A Grid control whose XAML layout loads on construction, with an extra object-valued bindable
 * property, ParentBindingContext.
 */
using Xamarin.Forms;

namespace BookStore.Templates
{
    public partial class ProducTiletTemplate2 : Grid
    {
        /// <summary>
        /// Registered with no default value or change callback, so it accepts any object or null.
        /// </summary>
        public static BindableProperty ParentBindingContextProperty =
            BindableProperty.Create(nameof(ParentBindingContext), typeof(object), typeof(ProducTiletTemplate2));

        public object ParentBindingContext
        {
            get { return GetValue(ParentBindingContextProperty); }
            set { SetValue(ParentBindingContextProperty, value); }
        }
        public ProducTiletTemplate2()
        {
            InitializeComponent();
        }
    }
}
