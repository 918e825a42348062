namespace BookStore.Model
{
    public class Grades
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string TitleAr { get; set; }
    }
}
