<%@ Page Language="C#" AutoEventWireup="true" Inherits="bookstore.frmBookstore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Book Order Form</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Book Order Form</h1>
        <p>Name: <asp:TextBox ID="txtName" runat="server" /> <asp:Label ID="validationNameLabel" runat="server" /></p>
        <p>Student ID: <asp:TextBox ID="txtStudentID" runat="server" /> <asp:Label ID="validationIDLabel" runat="server" /></p>
        <p>Address: <asp:TextBox ID="txtAddress" runat="server" /> <asp:Label ID="validationAddressLabel" runat="server" /></p>
        <p>Phone Number: <asp:TextBox ID="txtPhoneNumber" runat="server" /> <asp:Label ID="validationPhoneLabel" runat="server" /></p>
        <p>Campus:
            <asp:DropDownList ID="dropDownCampus" runat="server">
                <asp:ListItem>Select</asp:ListItem>
                <asp:ListItem>Main</asp:ListItem>
                <asp:ListItem>Ambler</asp:ListItem>
                <asp:ListItem>Center City</asp:ListItem>
            </asp:DropDownList>
            <asp:Label ID="validationCampusLabel" runat="server" /></p>
        <p><asp:Label ID="LabelEmptyGrid" runat="server" /></p>
        <asp:GridView ID="gvBooks" runat="server" AutoGenerateColumns="False">
            <Columns>
                <asp:TemplateField HeaderText="Select">
                    <ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="Title" HeaderText="Title" />
                <asp:BoundField DataField="Authors" HeaderText="Authors" />
                <asp:BoundField DataField="ISBN" HeaderText="ISBN" />
                <asp:TemplateField HeaderText="Type">
                    <ItemTemplate>
                        <asp:DropDownList ID="bookType" runat="server">
                            <asp:ListItem>Select</asp:ListItem>
                            <asp:ListItem>Hardcover</asp:ListItem>
                            <asp:ListItem>Paperback</asp:ListItem>
                        </asp:DropDownList>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Order">
                    <ItemTemplate>
                        <asp:DropDownList ID="orderType" runat="server">
                            <asp:ListItem>Select</asp:ListItem>
                            <asp:ListItem>Buy</asp:ListItem>
                            <asp:ListItem>Rent</asp:ListItem>
                        </asp:DropDownList>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Quantity">
                    <ItemTemplate><asp:TextBox ID="txtQuantity" runat="server" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="outputStudentInfo" runat="server" /><br />
        <asp:Label ID="outputName" runat="server" /><br />
        <asp:Label ID="outputStudentID" runat="server" /><br />
        <asp:Label ID="outputAddress" runat="server" /><br />
        <asp:Label ID="outputPhoneNumber" runat="server" /><br />
        <asp:Label ID="outputCampus" runat="server" />
        <asp:GridView ID="gvOutput" runat="server" AutoGenerateColumns="False" ShowFooter="True">
            <Columns>
                <asp:BoundField DataField="Title" HeaderText="Title" />
                <asp:BoundField DataField="Authors" HeaderText="Authors" />
                <asp:BoundField DataField="Type" HeaderText="Type" />
                <asp:BoundField DataField="Order" HeaderText="Order" />
                <asp:BoundField DataField="Price" HeaderText="Price" DataFormatString="{0:C}" />
                <asp:BoundField DataField="Quantity" HeaderText="Quantity" />
                <asp:BoundField DataField="TotalCost" HeaderText="Total Cost" DataFormatString="{0:C}" />
            </Columns>
        </asp:GridView>
        <asp:Label ID="gvReportLabel" runat="server" Text="<h2>Sales Report</h2>" />
        <asp:GridView ID="gvReport" runat="server" />
        <p>
            <asp:Button ID="btnSubmit" runat="server" Text="Submit Order" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnReport" runat="server" Text="Sales Report" OnClick="btnReport_Click" />
            <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        </p>
    </form>
</body>
</html>
