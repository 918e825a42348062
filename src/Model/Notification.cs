namespace BookStore.Model
{
    public class Notification
    {
        public string Description { get; set; }
        /// <summary>
        /// Held as text; nothing here parses it as a date.
        /// </summary>
        public string DattStr { get; set; }
        public string URL { get; set; }
    }
}
