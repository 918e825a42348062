/*
 * Offers a fixed list of two country dial codes, both with the same image, for a registration view
 * to bind to. The constructor fills the list, and the CollectionCollection setter only stores
 * whatever collection it is given.
 */
using BookStore.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BookStore.ViewModel
{
    public class RegisterViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<Country> country;
        public ObservableCollection<Country> CountryCollection
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }
        public RegisterViewModel()
        {
            country = new ObservableCollection<Country>();
            // The IDs 1 and 2 tell apart entries that share the same image.
            country.Add(new Country() { ID = 1, Title = "+966", Image = "home.png" });
            country.Add(new Country() { ID = 2, Title = "+2", Image = "home.png" });
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
