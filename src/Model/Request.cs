namespace BookStore.Model
{
    public class Request
    {
        public int ID { get; set; }
        public string ISBN { get; set; }
        public string Title { get; set; }
        public int UserID { get; set; }
    }
}
