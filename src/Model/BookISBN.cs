namespace BookStore.Model
{
    public class BookISBN
    {
        public string title { get; set; }
        public string edition { get; set; }
        public string publisher { get; set; }
    }
}
