using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BookStore.Constants;
using BookStore.Model;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BookStore.ViewModel
{
    /// <summary>
    /// The signed-in user's books, paged ten at a time as in ProductListViewModel.
    /// </summary>
    public abstract class UserBooksViewModel : INotifyPropertyChanged
    {
        int totalItems;
        public ObservableCollection<Book> Products { get; set; }
        public Command<object> LoadMoreItemsCommand { get; set; }
        bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected UserBooksViewModel(INavigation navigation)
        {
            this.Products = new ObservableCollection<Book>();
            LoadMoreItemsCommand = new Command<object>(this.LoadMoreItems, CanLoadMoreItems);
            // Starts the first page without awaiting it, so Products fills after construction.
            // This calls the abstract GetBooks before a subclass's constructor body runs.
            _ = AddProducts(1, AppConstants.NOofRows);
        }

        protected abstract Task<IEnumerable<Book>> GetBooks(string custid, int index, int count);

        bool CanLoadMoreItems(object obj)
        {
            // totalItems stays 0 until a page arrives, so no further load is allowed before then.
            return Products.Count < totalItems;
        }
        async void LoadMoreItems(object obj)
        {
            IsBusy = true;
            int startindex = Products.Count;
            // The count is the remaining rows, and the index is the 1-based page. For example,
            // with 10 of 25 loaded: 10 rows of page 2; with 20 loaded: 5 rows of page 3.
            int Count = (startindex + AppConstants.NOofRows) >= totalItems ? totalItems - startindex : AppConstants.NOofRows;
            int Index = ((startindex + 1) / AppConstants.NOofRows) + 1;
            await AddProducts(Index, Count);
            // AddProducts swallows every exception, so this line always runs.
            IsBusy = false;
        }

        async Task AddProducts(int index, int count)
        {
            try
            {
                // A missing UserID gives "0".
                var res = await GetBooks(Preferences.Get("UserID", 0).ToString(), index, count);
                if (res == null || !res.Any())
                {
                    return;
                }
                // The total is taken from the first book of the page.
                totalItems = res.First().TotalNo;
                foreach (var i in res)
                    Products.Add(i);
            }
            catch (Exception) { }
        }
    }
}
