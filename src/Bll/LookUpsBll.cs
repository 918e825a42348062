using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BookStore.Constants;
using BookStore.Model;
using BookStore.Repository;

namespace BookStore.Bll
{
    /// <summary>
    /// Lookup lists from the server. None of these calls catches exceptions, so a failed call
    /// throws to the caller.
    /// </summary>
    public class LookUpsBll : BaseBll
    {
        GenericRepository _genericRepository = new GenericRepository();

        public async Task<IEnumerable<BookMainClassifiation>> GetMainClassification()
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetMainClassification;
            return await _genericRepository.GetAsync<List<BookMainClassifiation>>(URL, "");
        }

        public async Task<IEnumerable<BookClassifiation>> GetClassification(int mainclassid)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GeClassification + mainclassid;
            return await _genericRepository.GetAsync<List<BookClassifiation>>(URL, "");
        }

        public async Task<IEnumerable<Grades>> GetGrades()
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetGrades;
            return await _genericRepository.GetAsync<List<Grades>>(URL, "");
        }

        public async Task<IEnumerable<Subjects>> GetSubjects()
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetSubjects;
            return await _genericRepository.GetAsync<List<Subjects>>(URL, "");
        }

        public async Task<List<string>> GetSchools(int pageno, int noofrows, string srch)
        {
            // A null search becomes empty, so the key is still sent with no value. For example,
            // "Al Noor", page 2, 10 rows gives Al%20Noor&pageno=2&noofrows=10.
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.SearchSchools + Uri.EscapeDataString(srch ?? string.Empty) + "&pageno=" + pageno + "&noofrows=" + noofrows;
            return await _genericRepository.GetAsync<List<string>>(URL, "");
        }

        public async Task<IEnumerable<City>> GetCities(int cid)
        {
            string URL = ApiConstants.BaseWCFUrl + ApiConstants.GetCities + cid;
            return await _genericRepository.GetAsync<List<City>>(URL, "");
        }
    }
}
