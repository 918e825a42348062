/*
 * Pages a list of books into an observable collection for a Syncfusion list view that loads more
 * items as the user scrolls. The constructor starts the first page without waiting for it. Later
 * pages come through LoadMoreItemsCommand, and its CanLoadMoreItems check compares the number of
 * loaded books with the total the service reported. totalItems is shared between the fetches and
 * that check. filter decides whether the latest-books call or the filter call is used.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BookStore.Bll;
using BookStore.Constants;
using BookStore.Extensions;
using BookStore.Model;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace BookStore.ViewModel
{
    public class ProductListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Comes from TotalNo on the first book of the latest page. It stays 0 until a page
        /// arrives, so CanLoadMoreItems returns false before then.
        /// </summary>
        int totalItems;
        /// <summary>
        /// Null for the latest-books list. When it is set, every page goes through FilterBooks.
        /// </summary>
        BookFilter filter;
        public ObservableCollection<Book> Products { get; set; }
        public Command<object> LoadMoreItemsCommand { get; set; }
        bool isBusy;
        Command tapCommand;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        INavigation _Navigation;
        LoadMoreOption enableLoadMore;

        public LoadMoreOption EnableLoadMore
        {
            get { return enableLoadMore; }
            set
            {
                enableLoadMore = value;
                this.RaisePropertyChanged("EnableLoadMore");
            }
        }
        Command<object> loadMoreEnableCommand;

        public Command<object> LoadMoreEnableCommand
        {
            get { return loadMoreEnableCommand; }
            set
            {
                loadMoreEnableCommand = value;
                this.RaisePropertyChanged("LoadMoreEnableCommand");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public INavigation Navigation { get { return _Navigation; } set { _Navigation = value; } }

        public ProductListViewModel(INavigation navigation)
        {
            this.EnableLoadMore = LoadMoreOption.AutoOnScroll;
            this.Products = new ObservableCollection<Book>();
            // AddProducts is not awaited, so the constructor returns before the first page has
            // arrived.
            _ = AddProducts(1, AppConstants.NOofRows);
            // CanLoadMoreItems serves as this command's can-execute check.
            LoadMoreItemsCommand = new Command<object>(this.LoadMoreItems, CanLoadMoreItems);
            tapCommand = new Command(OnItemTapped);

            Navigation = navigation;
        }
        public ProductListViewModel(INavigation navigation, BookFilter f)
        {
            this.EnableLoadMore = LoadMoreOption.AutoOnScroll;
            this.Products = new ObservableCollection<Book>();
            filter = f;
            _ = AddProducts(1, AppConstants.NOofRows, f);
            LoadMoreItemsCommand = new Command<object>(this.LoadMoreItems, CanLoadMoreItems);
            tapCommand = new Command(OnItemTapped);

            Navigation = navigation;
        }

        /// <summary>
        /// Switches between no load-more and manual load-more. Any other option, AutoOnScroll
        /// included, becomes None.
        /// </summary>
        void OnEnableClicked(object obj)
        {
            if (this.EnableLoadMore == LoadMoreOption.None)
                this.EnableLoadMore = LoadMoreOption.Manual;
            else
                this.EnableLoadMore = LoadMoreOption.None;
        }

        bool CanLoadMoreItems(object obj)
        {
            if (Products.Count >= totalItems)
                return false;
            return true;
        }
        async void LoadMoreItems(object obj)
        {
            IsBusy = true;
            // The fixed 2.5 second wait runs before the fetch, while IsBusy is already true.
            await Task.Delay(2500);
            int startindex = Products.Count;
            // Example with NOofRows 10, totalItems 25 and 20 books loaded: 20 + 10 >= 25, so Count
            // is 25 - 20 = 5.
            int Count = (startindex + AppConstants.NOofRows) >= totalItems ? totalItems - startindex : AppConstants.NOofRows;
            // With 20 books loaded and NOofRows 10, Index is 21 / 10 + 1 = 3, the third page,
            // using integer division.
            int Index = ((startindex + 1) / AppConstants.NOofRows) + 1;
            // Busy until the page has arrived, so the list does not ask for the same page again.
            if (filter == null)
                await AddProducts(Index, Count);
            else
                await AddProducts(Index, Count, filter);
            IsBusy = false;
        }

        async Task AddProducts(int index, int count)
        {
            try
            {
                Bookbll bb = new Bookbll();
                // Pages are numbered from 1. The constructor asks for page 1.
                var res = await bb.GetLatesBooks(index, count);
                if (res == null)
                {
                    return;
                }
                // Each row carries the grand total, and it is read from the first row. An empty
                // non-null result throws at First(), and the catch leaves Products and totalItems
                // unchanged.
                totalItems = res.First().TotalNo;
                foreach (var i in res)
                    Products.Add(i);
            }
            catch (Exception ex) { }


        }
        async Task AddProducts(int index, int count, BookFilter f)
        {
            try
            {
                Bookbll bb = new Bookbll();
                // Same paging as the latest-books fetch, but every request passes the same filter.
                var res = await bb.FilterBooks(f, index, count);
                if (res == null)
                {
                    return;
                }
                totalItems = res.First().TotalNo;
                foreach (var i in res)
                    Products.Add(i);
            }
            catch (Exception ex) { }

        }

        public Command TapCommand
        {
            get { return tapCommand; }
            protected set { tapCommand = value; }
        }

        public async void OnItemTapped(object obj)
        {
        }
    }
}
