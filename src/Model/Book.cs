namespace BookStore.Model
{
    public class Book
    {
        /// <summary>
        /// International is the only member and its value is 0, so a new Book's BookAcademicType is
        /// International.
        /// </summary>
        public enum AcademicPath
        {
            International
        }

        public int ID { get; set; }
        public string Title { get; set; }
        public string SerialNo { get; set; }
        public bool IsAcademic { get; set; }
        public AcademicPath BookAcademicType { get; set; }
        public int MainClassificationID { get; set; }
        public string MainClassification { get; set; }
        public int ClassificationID { get; set; }
        public string Classification { get; set; }
        public int GradeID { get; set; }
        public string Grade { get; set; }
        public int SubjectsID { get; set; }
        public string Subject { get; set; }
        public int StatusID { get; set; }
        public string Publisher { get; set; }
        public string Edition { get; set; }
        /// <summary>
        /// float cannot hold amounts like 0.1 exactly.
        /// </summary>
        public float Price { get; set; }
        public string Cuurency { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public int OwnerID { get; set; }
        public string SchoolName { get; set; }
        public string ImagePath { get; set; }
        public string BookImagesString { get; set; }
        public string[] BookImages { get; set; }
        public bool IsFavourite { get; set; }
        /// <summary>
        /// UserBooksViewModel reads the first book's TotalNo as the total number of books across
        /// all pages.
        /// </summary>
        public int TotalNo { get; set; }
        public string OwnerName { get; set; }
        public string OwnerMobile { get; set; }
        public string OwnerEmail { get; set; }
        public string OwnerCity { get; set; }
        public string Pricestr { get; set; }
        public string Datetimeago { get; set; }
    }
}
