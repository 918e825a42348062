using BookStore.Helper;
using BookStore.Helpers;
using BookStore.ViewModel;
using Plugin.Connectivity;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    /// <summary>
    /// Register Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : BasePage
    {
    }
}
