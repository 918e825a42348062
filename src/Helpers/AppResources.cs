namespace BookStore.Helpers
{
    public static class AppResources
    {
        /// <summary>
        /// Static fields, not constants, so code can replace them at run time.
        /// </summary>
        public static string BooksMarket = "Books Market";
        public static string NoInternet = "No internet connection";
        public static string TryAgain = "Try again";
        public static string Cancel = "Cancel";
    }
}
