/*
 * Pages search results into an observable collection for a Syncfusion list view that loads more
 * items on scroll. The results come either from search text or from a filter, chosen by the
 * constructor. ShownoResult reports an empty outcome to the view. When the text is empty or the
 * filter is null, no fetch starts, EnableLoadMore is set to None, and LoadMoreItemsCommand and
 * TapCommand stay null. Later pages reuse the same source, and totalItems, shared between the
 * fetches and CanLoadMoreItems, limits how far paging goes.
 */
using BookStore.Bll;
using BookStore.Constants;
using BookStore.Extensions;
using BookStore.Model;
using FFImageLoading.Forms;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BookStore.ViewModel
{
    public class SearchListViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Taken from TotalNo on the first row of the latest page. It is 0 until a page arrives, so
        /// no further page can load before then.
        /// </summary>
        int totalItems;
        BookFilter filter;
        /// <summary>
        /// Set only by the text constructor. LoadMoreItems prefers it whenever it is non-empty.
        /// </summary>
        string srch = string.Empty;
        public ObservableCollection<Book> Products { get; set; }
        public Command<object> LoadMoreItemsCommand { get; set; }
        int noofresults;
        bool shownoresult;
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
        public bool ShownoResult
        {
            get { return shownoresult; }
            set
            {
                shownoresult = value;
                RaisePropertyChanged("ShownoResult");
            }
        }
        /// <summary>
        /// This class raises PropertyChanged for it but never assigns it.
        /// </summary>
        public int NoofResults
        {
            get { return noofresults; }
            set
            {
                noofresults = value;

                RaisePropertyChanged("NoofResults");
            }
        }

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
        public INavigation Navigation { get; set; }

        public SearchListViewModel(INavigation navigation, string txtsrch)
        {
            this.EnableLoadMore = LoadMoreOption.AutoOnScroll;
            this.Products = new ObservableCollection<Book>();
            srch = txtsrch;
            // Null or empty text means no search runs and the load-more commands are not created.
            if (!string.IsNullOrEmpty(srch))
            {
                _ = AddProducts(srch, 1, AppConstants.NOofRowsSrch);
                LoadMoreItemsCommand = new Command<object>(this.LoadMoreItems, CanLoadMoreItems);
                tapCommand = new Command(OnItemTapped);
            }
            else
            {
                // Replaces the AutoOnScroll value set above, so the list asks for no more items.
                this.EnableLoadMore = LoadMoreOption.None;
            }
            Navigation = navigation;
        }
        public SearchListViewModel(INavigation navigation, BookFilter f)
        {
            // Any exception during setup is caught, so the object can be left without Products or
            // Navigation assigned.
            try
            {
                this.EnableLoadMore = LoadMoreOption.AutoOnScroll;
                this.Products = new ObservableCollection<Book>();
                filter = f;
                if (f != null)
                {
                    _ = AddProducts(f, 1, AppConstants.NOofRowsSrch);
                    LoadMoreItemsCommand = new Command<object>(this.LoadMoreItems, CanLoadMoreItems);
                    tapCommand = new Command(OnItemTapped);
                }
                else
                {
                    this.EnableLoadMore = LoadMoreOption.None;
                }
                Navigation = navigation;

            }
            catch (Exception ex) { }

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

        /// <summary>
        /// Text mode also needs non-empty search text. Filter mode checks only the count against
        /// totalItems.
        /// </summary>
        bool CanLoadMoreItems(object obj)
        {
            if (filter == null)
            {
                if (Products.Count >= totalItems || string.IsNullOrEmpty(srch))
                    return false;
            }
            else if (Products.Count >= totalItems)
                return false;
            return true;
        }
        async void LoadMoreItems(object obj)
        {
            IsBusy = true;
            await Task.Delay(2500);
            int startindex = Products.Count;
            // Example with NOofRowsSrch 10, totalItems 25 and 20 results loaded: 20 + 10 >= 25, so
            // Count is 5.
            int Count = (startindex + AppConstants.NOofRowsSrch) >= totalItems ? totalItems - startindex : AppConstants.NOofRowsSrch;
            // With 20 loaded and NOofRowsSrch 10, Index is 21 / 10 + 1 = 3, using integer
            // division.
            int Index = ((startindex + 1) / AppConstants.NOofRowsSrch) + 1;
            // Search text wins over the filter. Each constructor fills only one of them. Busy
            // until the page has arrived, so the list does not ask for the same page again.
            if (!string.IsNullOrEmpty(srch))
            {
                await AddProducts(srch, Index, Count);
            }
            else
            {
                await AddProducts(filter, Index, Count);

            }

            IsBusy = false;
        }


        async Task AddProducts(string srch, int index, int count)
        {
            try
            {
                Bookbll bb = new Bookbll();
                // Asks for the 1-based page index holding count rows of matches for the text.
                var res = await bb.SearchBooks(srch, index, count);
                // A null page, even a later one, sets ShownoResult. An empty non-null page throws
                // at First(), and the catch leaves ShownoResult as it was.
                if (res != null)
                {
                    totalItems = res.First().TotalNo;
                    foreach (var i in res)
                        Products.Add(i);
                    // A total of 0 means the search matched nothing, and the view is told to show
                    // its no-result state. Any positive total hides that state again.
                    if (totalItems == 0)
                        ShownoResult = true;
                    else
                        ShownoResult = false;
                }
                else
                    ShownoResult = true;


            }
            catch (Exception ex) { }

        }

        async Task AddProducts(BookFilter f, int index, int count)
        {
            try
            {
                Bookbll bb = new Bookbll();
                // Uses the same paging as the text search, with the same filter on every request.
                var res = await bb.FilterBooks(f, index, count);
                if (res != null)
                {
                    totalItems = res.First().TotalNo;
                    foreach (var i in res)
                        Products.Add(i);
                    // Follows the same rule as the text search: a total of 0 shows the no-result
                    // state, and any other total hides it.
                    if (totalItems == 0)
                        ShownoResult = true;
                    else
                        ShownoResult = false;

                }
                else
                {
                    // A null page, even a later one, switches the no-result state on.
                    ShownoResult = true;
                }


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
