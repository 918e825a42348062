/*
 * Fixed values for paging sizes, the fallback image file name and the version labels for each
 * platform.
 */
namespace BookStore.Constants
{
    public class AppConstants
    {
        public const int NOofRows = 10;
        public const int NOofRowsSrch = 10;
        public const string DefaultImage = "default.png";
        public const string Androidversion = "Version 1.4";
        public const string iOSVersion = "Version 1.1";
    }
}
