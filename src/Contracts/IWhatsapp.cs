namespace BookStore.Contracts.Services.General
{
    public interface IWhatsapp
    {
        /// <summary>
        /// Only the number is passed; no message text goes with it.
        /// </summary>
        void sendMessage(string number);
    }
}
