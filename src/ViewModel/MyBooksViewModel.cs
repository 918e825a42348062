using System.Collections.Generic;
using System.Threading.Tasks;
using BookStore.Bll;
using BookStore.Model;
using Xamarin.Forms;

namespace BookStore.ViewModel
{
    public class MyBooksViewModel : UserBooksViewModel
    {
        public MyBooksViewModel(INavigation navigation) : base(navigation)
        {
        }

        protected override Task<IEnumerable<Book>> GetBooks(string custid, int index, int count)
        {
            // The same paging as FavViewModel; only the list fetched differs.
            return new Bookbll().GetMyBooks(custid, index, count);
        }
    }
}
