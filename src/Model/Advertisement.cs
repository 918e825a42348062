namespace BookStore.Model
{
    public class Advertisement
    {
        public string ImagePath { get; set; }
        public string Title { get; set; }
    }
}
