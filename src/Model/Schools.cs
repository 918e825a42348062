namespace BookStore.Model
{
    public class Schools
    {
    }
}
