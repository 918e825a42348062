using System;
using System.Threading.Tasks;
using BookStore.Constants;
using BookStore.Model;
using BookStore.Repository;

namespace BookStore.Bll
{
    /// <summary>
    /// Customer calls to the server. Most of them turn any exception into a failure value;
    /// chkmobile, chkemail and SetFav let it reach the caller.
    /// </summary>
    public class Customerbll : BaseBll
    {
        GenericRepository _genericRepository = new GenericRepository();

        /// <summary>
        /// Null when the server rejects the e-mail and password, or when the call fails.
        /// </summary>
        public async Task<Person> Login(Person person)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.Login;
            try
            {
                return await _genericRepository.PostAsync<Person, Person>(URL, person, "");
            }
            catch (Exception)
            {
                // A network or server failure reaches the caller the same way as wrong
                // credentials.
                return null;
            }
        }

        public async Task<bool> InsertTmp(Person p)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.InsertTmpCustomer;
            try
            {
                return await _genericRepository.PostAsync<Person, bool>(URL, p, "");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The new user's id, or 0 when the user was not inserted.
        /// </summary>
        public async Task<int> Insert(Person p)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.InsertCustomer;
            try
            {
                return await _genericRepository.PostAsync<Person, int>(URL, p, "");
            }
            catch (Exception)
            {
                // A failed call reads the same as an insert the server refused.
                return 0;
            }
        }

        /// <summary>
        /// The number is escaped so that a leading + or spaces survive in the query. A null mob
        /// makes Uri.EscapeDataString throw ArgumentNullException.
        /// </summary>
        public async Task<bool> chkmobile(string mob)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.chkmobile + Uri.EscapeDataString(mob);
            return await _genericRepository.GetAsync<bool>(URL, "");
        }

        public async Task<bool> chkemail(string email)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.chkemail + Uri.EscapeDataString(email);
            return await _genericRepository.GetAsync<bool>(URL, "");
        }

        public async Task<bool> ChangePassword(Person person)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.UpdateCustomerPassword;
            try
            {
                return await _genericRepository.PostAsync<Person, bool>(URL, person, "");
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> Update(Person person)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.UpdateCustomerData;
            try
            {
                return await _genericRepository.PostAsync<Person, bool>(URL, person, "");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the book to the user's favourites (fav true) or removes it (fav false).
        /// </summary>
        public async Task<bool> SetFav(string bookid, string userid, bool fav)
        {
            // fav.ToString() gives "True" or "False", and lowering it gives fav=true or fav=false.
            // The ids are appended as given.
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.AddFavEndpoint + userid + "&bid=" + bookid + "&fav=" + fav.ToString().ToLower();
            return await _genericRepository.GetAsync<bool>(URL, "");
        }
    }
}
