namespace BookStore.Model
{
    public class Log
    {
        public int ID { get; set; }
        public string Action { get; set; }
        public int BookID { get; set; }
    }
}
