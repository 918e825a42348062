namespace BookStore.Model
{
    public class AppError
    {
        public string Description { get; set; }
        public string Page { get; set; }
    }
}
