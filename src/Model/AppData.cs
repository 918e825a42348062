namespace BookStore.Model
{
    public class AppData
    {
        public string AndroidUrl { get; set; }
        public string IosURL { get; set; }
        public string UserAgrrement { get; set; }
        public string SupportNo { get; set; }
    }
}
