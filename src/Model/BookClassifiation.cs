namespace BookStore.Model
{
    /// <summary>
    /// LookUpsBll.GetClassification returns these for one main classification id.
    /// </summary>
    public class BookClassifiation
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
