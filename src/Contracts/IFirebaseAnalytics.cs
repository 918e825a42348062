namespace BookStore.Contracts.Services.General
{
    public interface IFirebaseAnalytics
    {
        /// <summary>
        /// Sends one analytics event carrying a single named parameter and its value.
        /// </summary>
        void SendEvent(string eventName, string paramName, string value);
    }
}
