using System;
using Utilities;

namespace BookLibrary
{
    // Prices order lines and records sales in dbo.Books.
    public class bookFunc
    {
        // Unit price of the book for a type (Hardcover, Paperback) and an order (Buy, Rent),
        // from its price column, e.g. HardcoverRentPrice.
        public double getBookPrice(string isbn, string type, string order)
        {
            DBConnect objDB = new DBConnect();
            var row = objDB.GetDataSet("SELECT * FROM dbo.Books WHERE ISBN = @p0", isbn).Tables[0].Rows[0];
            objDB.CloseConnection();
            return Convert.ToDouble(row[type + order + "Price"]);
        }

        // Adds the sale to the book's TotalSales and to its bought or rented count.
        public void finalPrice(string isbn, string order, int quantity, double totalCost)
        {
            DBConnect objDB = new DBConnect();
            string quantityColumn = order == "Rent" ? "QuantityRented" : "QuantityBought";
            objDB.DoUpdate("UPDATE dbo.Books SET TotalSales = TotalSales + @p0, " + quantityColumn + " = " + quantityColumn + " + @p1 WHERE ISBN = @p2",
                totalCost, quantity, isbn);
            objDB.CloseConnection();
        }
    }
}
