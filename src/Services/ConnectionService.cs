using Plugin.Connectivity;

namespace BookStore.Services.General
{
    public class ConnectionService
    {
        public bool IsConnected
        {
            // Asks the Connectivity plugin on every read; the value is not cached.
            get { return CrossConnectivity.Current.IsConnected; }
        }
    }
}
