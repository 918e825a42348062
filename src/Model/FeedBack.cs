namespace BookStore.Model
{
    public class FeedBack
    {
    }
}
