/*
 * Gives callers every Categorybook record read through the AppDataContext passed to its
 * constructor.
 */
using BookStore.Models;
using System.Collections.Generic;
using System.Linq;

namespace BookStore.Data
{
    public class CategorybookService
    {
        /// <summary>
        /// The context passed to this instance's constructor.
        /// </summary>
        private readonly AppDataContext appDataContext;

        public CategorybookService(AppDataContext appDataContext)
        {
            this.appDataContext = appDataContext;
        }

        public List<Categorybook> GetAllCategorybook()
        {
            // ToList runs the query at once, so callers get a filled list rather than a deferred
            // query.
            return appDataContext.Categorybook.ToList();
        }
    }
}
