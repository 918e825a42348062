/*
 * Modal page bound to a Book that closes itself when its tap gesture fires.
 */
using System;
using BookStore.Model;

namespace BookStore.Views.ModalPages
{
    public partial class ShowImgsPage : BasePage
    {
        public ShowImgsPage(Book book)
        {
            InitializeComponent();
            // The XAML bindings resolve against the passed Book.
            BindingContext = book;
        }        

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
