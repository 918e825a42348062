namespace BookStore.Model
{
    /// <summary>
    /// The top level of the classification lookup, from LookUpsBll.GetMainClassification.
    /// </summary>
    public class BookMainClassifiation
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
