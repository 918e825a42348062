namespace BookStore.Contracts.Services.General
{
    /// <summary>
    /// A toast, shown by the platform.
    /// </summary>
    public interface IMessage
    {
        void LongTime(string message);
        void ShortTime(string message);
    }
}
