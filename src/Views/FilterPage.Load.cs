/*
 * Prepares the filter page's lists once a connection is available, and reacts when a main-class
 * chip is selected. Each Load overload loops: when connected, it awaits LoadMainClass, calls
 * LoadStatus, awaits LoadSchools(null), hides both busy indicators and returns. When not
 * connected, it hides the indicators and asks the user to retry or cancel, and Cancel pops the
 * page. The overloads differ only in what they store first (srchfor and page, lstpage, or nothing)
 * and in whether they replay a previous filter. The selection handler fetches classifications for
 * the chosen main class and resets the dependent text fields.
 */
using System;
using BookStore.Bll;
using BookStore.Extensions;
using BookStore.Model;
using Syncfusion.Buttons.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BookStore.Views
{
    public partial class FilterPage : BasePage
    {
        /// <summary>
        /// Stores the search text and calling page before the first await, so they are set while
        /// the lists load. Being async void, this method cannot be awaited by its caller.
        /// </summary>
        async void Load(string srch, SearchPage p, BookFilter filter)
        {
            while (true)
            {
                if (IsConnected())
                {
                    srchfor = srch;
                    page = p;
                    await LoadMainClass();
                    LoadStatus();
                    await LoadSchools(null);
                    busyindicator1.IsVisible = false;
                    busyindicator.IsVisible = false;
                    if (filter != null)
                    {
                        // Runs only after the main classes, statuses and schools have been loaded,
                        // and only when a previous filter was passed in.
                        await LoadPrevFilter(filter);
                    }
                    return;
                }
                else
                {
                    busyindicator1.IsVisible = false;
                    busyindicator.IsVisible = false;
                    // DisplayAlert returns true for "Try again", which restarts the loop and
                    // checks the connection again. Cancel pops this page and ends the method.
                    bool tryAgain = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                    if (tryAgain)
                    {
                        continue;
                    }
                    else
                    {
                        await Navigation.PopAsync();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same flow as the overload above, but records only lstpage and leaves srchfor
        /// and page unchanged.
        /// </summary>
        async void Load(FilterListPage p, BookFilter filter)
        {
            while (true)
            {
                if (IsConnected())
                {
                    lstpage = p;

                    await LoadMainClass();
                    LoadStatus();
                    await LoadSchools(null);
                    busyindicator1.IsVisible = false;
                    busyindicator.IsVisible = false;
                    if (filter != null)
                    { await LoadPrevFilter(filter); }
                    return;
                }
                else
                {
                    busyindicator1.IsVisible = false;
                    busyindicator.IsVisible = false;
                    bool tryAgain = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                    if (tryAgain)
                    {
                        continue;
                    }
                    else
                    {
                        await Navigation.PopAsync();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same flow without storing a caller or replaying a filter.
        /// </summary>
        async void Load()
        {
            while (true)
            {
                if (IsConnected())
                {
                    await LoadMainClass();
                    LoadStatus();
                    await LoadSchools(null);
                    busyindicator1.IsVisible = false;
                    busyindicator.IsVisible = false;
                    return;
                }
                else
                {
                    busyindicator1.IsVisible = false;
                    busyindicator.IsVisible = false;
                    bool tryAgain = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                    if (tryAgain)
                    {
                        continue;
                    }
                    else
                    {
                        await Navigation.PopAsync();
                        return;
                    }
                }
            }
        }
        async void MainclassSelectionChanged(object sender, Syncfusion.Buttons.XForms.SfChip.SelectionChangedEventArgs e)
        {
            // Only the connection check is retried. Once connected, the body runs a single time
            // and returns.
            while (true)
            {
                if (IsConnected())
                {
                    // Does nothing to the lists or fields when no item was added or while
                    // loadfilter is set.
                    if (e.AddedItem != null && !loadfilter)
                    {
                        try
                        {
                            var maincl = (BookMainClassifiation)e.AddedItem;
                            // If the connection drops between the two checks, the classification
                            // list is not refreshed, but the text fields below are still reset.
                            if (IsConnected())
                            {
                                this.dblstclass = await new LookUpsBll().GetClassification(maincl.ID);
                                radclass.ItemsSource = this.dblstclass.ToObservableCollection();
                                radclass.IsVisible = true;
                                // For main class ID 2, the grade frame, grade and subject chips
                                // and grade stack are hidden. For any other ID, their visibility
                                // is left as it was.
                                if (maincl.ID == 2)
                                {
                                    framegrade.IsVisible = false;
                                    chipGrades.IsVisible = false;
                                    chipSubjects.IsVisible = false;
                                    stkgrade.IsVisible = false;
                                }

                            }
                            // Records the selected ID as text (ID 3 becomes "3") and clears the
                            // class, grade and subject fields.
                            txtmaincalss.Text = "" + maincl.ID;
                            txtcalss.Text = "";
                            txtgrade.Text = "";
                            txtsubj.Text = "";

                            maincl = null;
                        }
                        catch (Exception ex)
                        {
                            // A failed cast or lookup shows only a generic alert, and the
                            // exception itself is not surfaced.
                            await DisplayAlert("Books Market", "Error occured, please try again later..", "Ok");
                        }

                    }
                    // Runs whether or not an item was added.
                    ShowClrFilter();
                    return;
                }
                else
                {
                    // Unlike the Load overloads, Cancel here leaves the page open and simply
                    // returns.
                    bool tryAgain = await DisplayAlert("Books Market", "No internet connection", "Try again", "Cancel");
                    if (!tryAgain)
                    {
                        return;
                    }
                }
            }
        }
    }
}
