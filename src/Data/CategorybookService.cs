using BookStore.Models;
using System.Collections.Generic;
using System.Linq;

namespace BookStore.Data
{
    public class CategorybookService
    {
        /// <summary>
        /// Static, so every instance shares the context passed to the latest constructor.
        /// </summary>
        private static AppDataContext appDataContext;

        public CategorybookService(AppDataContext appDataContext)
        {
            CategorybookService.appDataContext = appDataContext;
        }

        /// <summary>
        /// Returns null-reference failure until some instance has been constructed.
        /// </summary>
        public static List<Categorybook> GetAllCategorybook()
        {
            return appDataContext.Categorybook.ToList();
        }
    }
}
