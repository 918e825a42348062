namespace BookStore.Model
{
    /// <summary>
    /// ID fields hold a single ID or a comma-joined list; -1 in lessthan (minimum price) or
    /// Greaterthan (maximum price) means no bound.
    /// </summary>
    public class BookFilter
    {
        public string MainClass { get; set; }
        public string Classification { get; set; }
        public string Grade { get; set; }
        public string Subject { get; set; }
        public string Status { get; set; }
        public string City { get; set; }
        public string cityname { get; set; }
        public string Schoolname { get; set; }
        public float lessthan { get; set; }
        public float Greaterthan { get; set; }
        public string Searchfor { get; set; }
    }
}
