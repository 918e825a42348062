namespace BookStore.Model
{
    public class Person
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Customerbll sends the whole Person, password included, to log in, sign up and change the
        /// password.
        /// </summary>
        public string Password { get; set; }
        public string Mobile { get; set; }
        public int CityID { get; set; }
        public string City { get; set; }
        public int CountryID { get; set; }
    }
}
