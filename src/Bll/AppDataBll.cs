/*
 * Sends app data, feedback, logs, errors and device details to the web service, and fetches
 * advertisements and notifications from it. Each method builds its URL by adding an endpoint
 * constant to the base URL and calls one shared GenericRepository. The post methods and GetAppData
 * catch every exception and return false or null. GetAdv and GetNotifications let exceptions
 * through and store their results in properties that raise change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BookStore.Constants;
using BookStore.Extensions;
using BookStore.Model;
using BookStore.Repository;
using Xamarin.Essentials;

namespace BookStore.Bll
{
    public class AppDataBll : BaseBll
    {

        ObservableCollection<Advertisement> _advs;
        ObservableCollection<Notification> _notf;
        /// <summary>
        /// Raises a change notification under its own name, so bound views refresh whenever GetAdv
        /// replaces the collection.
        /// </summary>
        public ObservableCollection<Advertisement> Advlstt
        {
            get
            {
                return _advs;

            }
            set
            {
                _advs = value;
                OnPropertyChanged("Advlstt");
            }
        }

        public ObservableCollection<Notification> NotiflSTT
        {
            get
            {
                return _notf;

            }
            set
            {
                _notf = value;
                OnPropertyChanged("NotiflSTT");
            }
        }
        /// <summary>
        /// One repository instance is shared by every call in this class.
        /// </summary>
        GenericRepository _genericRepository = new GenericRepository();
        public AppDataBll()
        {
        }


       


        public async Task<AppData> GetAppData()
        {
            var url = ApiConstants.BaseWCFUrl + ApiConstants.GetAppData;
            try
            {
                return await _genericRepository.GetAsync<AppData>(url, "");
            }
            catch
            {

                // Any failure, network or parsing, becomes null, so callers must check for null
                // before using the result.
                return null;
            }

         
        }
        public async Task<bool> InsertFeedBack(FeedBack b)
        {
            var url = ApiConstants.BaseWCFUrl + ApiConstants.InsertFeedBack;
            try
            {
                // False can mean either that the service answered false or that the call threw.
                var inserted = await _genericRepository.PostAsync<FeedBack, bool>(url, b, "");

                return inserted;
            }
            catch
            {

                return false;
            }
        }



        public async Task<bool> Insertlog(Log b)
        {
            var url = ApiConstants.BaseWCFUrl + ApiConstants.InsertLog;
            // The log's ID is overwritten only when a stored UserID exists; otherwise it is sent
            // as the caller set it.
            if (Preferences.ContainsKey("UserID"))
            {
                b.ID = Preferences.Get("UserID", 0);
            }
            try
            {
                var inserted = await _genericRepository.PostAsync<Log, bool>(url, b, "");

                return inserted;
            }
            catch
            {

                return false;
            }
        }


        public async Task<bool> InsertError(AppError b)
        {
            var url = ApiConstants.BaseWCFUrl + ApiConstants.InsertError;
            try
            {
                var inserted = await _genericRepository.PostAsync<AppError, bool>(url, b, "");

                return inserted;
            }
            catch
            {

                return false;
            }
        }






        public async Task<IEnumerable<Advertisement>> GetAdv()
        {
            var url = ApiConstants.BaseWCFUrl + ApiConstants.GetADV;
            var lst = await _genericRepository.GetAsync<List<Advertisement>>(url, "");
            // On a null reply the previous collection is kept and returned, which is null if no
            // earlier load succeeded.
            if (lst != null)
            {
                Advlstt = (lst.ToObservableCollection<Advertisement>());
            
            }
           
            return this.Advlstt;
        }



        public async Task<IEnumerable<Notification>> GetNotifications(string userid)
        {
            // The user ID is appended directly to the endpoint constant with no separator or
            // encoding.
            var url = ApiConstants.BaseWCFUrl + ApiConstants.GetNotifications + userid;
            var lst = await _genericRepository.GetAsync<List<Notification>>(url, "");
            if (lst != null)
            {
                NotiflSTT = (lst.ToObservableCollection<Notification>());

            }

            return this.NotiflSTT;
        }

        public async Task<bool> InsertDevice(DeviceData p)

        {
            var url = ApiConstants.BaseWCFUrl + ApiConstants.SaveDevice + "0";
            try
            {
                var inserted = await _genericRepository.PostAsync<DeviceData, bool>(url, p, "");

                return inserted;
            }
            catch
            {

                return false;
            }
        }

      

    }
}
