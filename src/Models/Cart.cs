/*
 * Links a user ID to a book ID with an Amount, all plain integers.
 */
namespace BookStore.Models
{
    public class Cart
    {
        public int UserId { get; set; }
        public int BookId { get; set; }
        public int Amount { get; set; }
    }
}
