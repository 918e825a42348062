/*
 * Plain data holder with a settable property for each field: the book (title, authors, ISBN), its
 * quantity, type and order, and its price and total cost.
 */
namespace BookLibrary
{
    // One priced line of an order.
    public class bookOrder
    {
        public string Title { get; set; }
        public string Authors { get; set; }
        public string ISBN { get; set; }
        public int Quantity { get; set; }
        public string Type { get; set; }
        public string Order { get; set; }
        public double Price { get; set; }
        public double TotalCost { get; set; }
    }
}
