/*
 * An ASP.NET page where a student ticks books in a grid, fills in contact fields and gets an order
 * summary, or views a sales report. The first request binds the Books table to gvBooks. Submit
 * clears the validation labels and checks the contact fields. If they pass, gridValidate walks the
 * ticked rows, prices each one through bookFunc and builds order objects. Only when every ticked
 * row is accepted are sales recorded and the summary grid shown in place of gvBooks. The
 * validation label texts are shared state: formValidateInfo sets the phone label and then reads it
 * back.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using Utilities;

namespace bookstore
{
    public class frmBookstore : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TextBox txtName;
        protected Label validationNameLabel;
        protected TextBox txtStudentID;
        protected Label validationIDLabel;
        protected TextBox txtAddress;
        protected Label validationAddressLabel;
        protected TextBox txtPhoneNumber;
        protected Label validationPhoneLabel;
        protected DropDownList dropDownCampus;
        protected Label validationCampusLabel;
        protected Label LabelEmptyGrid;
        protected GridView gvBooks;
        protected Label outputStudentInfo;
        protected Label outputName;
        protected Label outputStudentID;
        protected Label outputAddress;
        protected Label outputPhoneNumber;
        protected Label outputCampus;
        protected GridView gvOutput;
        protected Label gvReportLabel;
        protected GridView gvReport;
        protected Button btnSubmit;
        protected Button btnReport;
        protected Button btnBack;

        /// <summary>
        /// One connection object per page instance. ShowBooks closes it after binding, and the
        /// report handler creates its own.
        /// </summary>
        Utilities.DBConnect objDB = new Utilities.DBConnect();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the ticks, dropdown choices and quantities
            // in gvBooks across postbacks, because rebinding would recreate those controls with
            // their default values.
            if (!IsPostBack)
            {
                ShowBooks();
            }
        }

        public void ShowBooks()
        {
          string strSQL = "SELECT * FROM dbo.Books";
          gvBooks.DataSource = objDB.GetDataSet(strSQL);
          gvBooks.DataBind();
          objDB.CloseConnection();
          // The Back button and the report heading stay hidden until a summary or the report is
          // shown.
          btnBack.Visible = false;
          gvReportLabel.Visible = false;
          LabelEmptyGrid.Text = "Make sure all fields are entered.";
        }

        public void studentInfoOutput (string output, string name, string id, string address,
         string number, string campus)
        {
          outputStudentInfo.Text = output;
          // Text from the user is HTML-encoded because Label text is rendered as markup; campus is
          // not encoded here, so gridValidate encodes it before passing it in.
          outputName.Text = "Name: " + HttpUtility.HtmlEncode(name);
          outputStudentID.Text = "Student ID: " + HttpUtility.HtmlEncode(id);
          outputAddress.Text = "Address: " + HttpUtility.HtmlEncode(address);
          outputPhoneNumber.Text = "Phone Number: " + HttpUtility.HtmlEncode(number);
          outputCampus.Text = "Campus: " + campus;
        }

        public void formValidateInfo (string name, string id, string phone, string address, string campus)
        {
          // "Select" is the campus dropdown's placeholder, so it counts as no choice.
          if (name != "" && id != "" && phone != "" && address != "" && campus != "Select")
          {
            // The pattern accepts only strings made of digits.
            if (!System.Text.RegularExpressions.Regex.IsMatch(
            phone, @"(^([0-9]*|\d*\d{1}?\d*)$)"))
            {
              validationPhoneLabel.Text = "Enter 10-digit phone number";
            }

            if(!System.Text.RegularExpressions.Regex.IsMatch(
            id, @"(^([0-9]*|\d*\d{1}?\d*)$)"))
            {
              validationIDLabel.Text = "TUID is a 9-digit number";
            }
            else if (validationPhoneLabel.Text == "")
            {
              // The grid is processed only when the ID and the phone number contain nothing but digits.
              gridValidate();
            }
          }
          else
          {
            // Each empty field gets its own message, so every missing field is reported in one
            // submit.
            if (name == "")
            {
              validationNameLabel.Text = "Please enter your Name";
            }
            if (id == "")
            {
              validationIDLabel.Text = "Please enter your Student ID";
            }
            if (address == "")
            {
              validationAddressLabel.Text = "Please enter your Address";
            }
            if (phone == "")
            {
              validationPhoneLabel.Text = "Please enter your Phone Number";
            }
            if (campus == "Select")
            {
              validationCampusLabel.Text = "Please select your campus";
            }
          }
        }

        /// <summary>
        /// Returns the text "true" or "false". int.TryParse fails on blank text, on non-digits and
        /// on values outside Int32, so "3000000000" gives "false"; "-2" gives "true" and is
        /// rejected later by the quantity &lt;= 0 check.
        /// </summary>
        public string isNumeric(string value)
        {
          int number;
          string output;
          bool isNumber = int.TryParse(value, out number);

          if (isNumber == false)
          {
            output = "false";
          }else{
            output = "true";
          }
          return output;
        }

        public void gridValidate()
        {
          // orderList collects the accepted rows, and totalQuantity and totalCost accumulate
          // alongside it.
          ArrayList orderList = new ArrayList();
          BookLibrary.bookFunc objBook = new BookLibrary.bookFunc();
          int quantity = 0;
          int totalQuantity = 0;
          double totalCost = 0.0;
          bool booleanValid = false;

          // Unticked rows are skipped. The first rejected ticked row stops the loop with
          // booleanValid false, so no partial order is shown. If nothing is ticked, booleanValid
          // also stays false.
          for (int i=0; i < gvBooks.Rows.Count; i++)
          {
            CheckBox chk = (CheckBox)gvBooks.Rows[i].FindControl("chkSelect");
            if (chk.Checked)
            {
                // Title, authors and ISBN are read from the rendered text of cells 1 to 3.
                string bookTitle = gvBooks.Rows[i].Cells[1].Text;
                string authors = gvBooks.Rows[i].Cells[2].Text;
                string isbn = gvBooks.Rows[i].Cells[3].Text;
                DropDownList bookType = (DropDownList)gvBooks.Rows[i].FindControl("bookType");
                DropDownList orderType = (DropDownList)gvBooks.Rows[i].FindControl("orderType");
                TextBox quantityNumber = (TextBox)gvBooks.Rows[i].FindControl("txtQuantity");
                string quantityText = quantityNumber.Text.Trim();

                if (isNumeric(quantityText) == "false")
                {
                  LabelEmptyGrid.Text = "Please enter a numeric value quantity for: " + bookTitle + " by " + authors;
                  booleanValid = false;
                  break;
                }

                // The untrimmed text is safe to convert here because Int32 parsing allows
                // surrounding whitespace.
                quantity = Convert.ToInt32(quantityNumber.Text);
                if (quantity <= 0)
                {
                  LabelEmptyGrid.Text = "Please enter a numeric value quantity for: " + bookTitle + " by " + authors;
                  booleanValid = false;
                  break;
                }

                booleanValid = true;

                // booleanValid is already true at this point, so the test depends only on both
                // dropdowns having a real choice.
                if (bookType.Text != "Select" && orderType.Text != "Select" && booleanValid != false)
                {
                    //create a new object to append to orderList array
                    BookLibrary.bookOrder newOrder = new BookLibrary.bookOrder();
                    newOrder.Title = bookTitle;
                    newOrder.Authors = authors;
                    newOrder.ISBN = isbn;
                    newOrder.Quantity = quantity;
                    newOrder.Type = bookType.Text;
                    newOrder.Order = orderType.Text;
                    // Line cost is the unit price times the quantity; for example 12.50 × 3 =
                    // 37.50, which is also added to totalCost.
                    newOrder.Price = objBook.getBookPrice(isbn, bookType.Text, orderType.Text);
                    newOrder.TotalCost = newOrder.Price * quantity;
                    totalQuantity = totalQuantity + quantity;
                    totalCost = totalCost + newOrder.TotalCost;


                    //append newOrder object to orderList array
                    orderList.Add(newOrder);
                }

                else
                {
                  // A row missing a type or order choice ends the scan without changing
                  // LabelEmptyGrid's text.
                  booleanValid = false;
                  break;
                }
            }
          }

          // booleanValid is true only when every checked row was accepted. A row left at "Select"
          // in either list or with a bad quantity sets it false and hides the summary.
          if (booleanValid)
          {
            // Sales are recorded only for an order whose summary is shown.
            foreach (BookLibrary.bookOrder order in orderList)
            {
              objBook.finalPrice(order.ISBN, order.Order, order.Quantity, order.TotalCost);
            }

            // Footer texts are set before DataBind so the bound grid renders them.
            gvOutput.Columns[0].FooterText = "<b>Totals</b>";
            gvOutput.Columns[5].FooterText = totalQuantity.ToString();
            // "C" formats the total as currency for the current culture; for example, 37.5 becomes
            // $37.50 under en-US.
            gvOutput.Columns[6].FooterText = totalCost.ToString("C");
            // The campus is encoded here and given a line break, because studentInfoOutput writes
            // it as is.
            studentInfoOutput("<h2><b>ORDER SUMMARY</b></h2>", txtName.Text, txtStudentID.Text,
            txtAddress.Text, txtPhoneNumber.Text, HttpUtility.HtmlEncode(dropDownCampus.Text) + "</br>");
            gvOutput.DataSource = orderList;
            gvOutput.DataBind();

            // The order grid and the summary grid swap places. Only Back remains, so the order
            // cannot be submitted again from this view.
            gvBooks.Visible = false;
            gvOutput.Visible = true;
            LabelEmptyGrid.Text = "";
            btnBack.Visible = true;
            btnSubmit.Visible = false;
            btnReport.Visible = false;
          }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string name = txtName.Text;
            string id = txtStudentID.Text;
            string phone = txtPhoneNumber.Text;
            string address = txtAddress.Text;
            string campus = dropDownCampus.Text;
            // The labels must be cleared first, because formValidateInfo only processes the grid
            // when validationPhoneLabel is empty. A message left over from the previous postback
            // would otherwise block it.
            validationIDLabel.Text = "";
            validationNameLabel.Text = "";
            validationPhoneLabel.Text = "";
            validationAddressLabel.Text = "";
            validationCampusLabel.Text = "";

            formValidateInfo(name, id, phone, address, campus);
        }

        protected void btnReport_Click(object sender, EventArgs e)
        {
            // The report view replaces the order grid and hides Submit and Report until Back is
            // used.
            gvReport.Visible = true;
            gvBooks.Visible = false;
            gvReportLabel.Visible = true;
            LabelEmptyGrid.Visible = false;
            btnSubmit.Visible = false;
            btnReport.Visible = false;
            btnBack.Visible = true;
            // This local connection hides the page field and is closed right after binding.
            DBConnect objDB = new DBConnect();
            // Books are listed with the highest TotalSales first.
            string strSQL = "SELECT * FROM dbo.Books Order By TotalSales DESC";
            gvReport.DataSource = objDB.GetDataSet(strSQL);
            gvReport.DataBind();
            objDB.CloseConnection();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
          // The redirect issues a new request, so state from this postback is not carried over.
          Response.Redirect("BookOrderForm.aspx");
        }

    }
}
