namespace BookStore.Model
{
    /// <summary>
    /// LookUpsBll.GetCities returns a list of these for a given cid.
    /// </summary>
    public class City
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
