<%@ Page Language="C#" Inherits="Welsano.Example.DefaultPage" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><title>Welsano task boards</title></head>
<body style="font-family: arial">
<form runat="server">
  <h3>New task</h3>
  <p>List <asp:DropDownList ID="TaskList" EnableViewState="false" runat="server" />
    Title <asp:TextBox ID="TaskTitle" runat="server" />
    Priority <asp:DropDownList ID="Priority" runat="server">
      <asp:ListItem>(1) High</asp:ListItem><asp:ListItem Selected="True">(2) Normal</asp:ListItem><asp:ListItem>(3) Low</asp:ListItem>
    </asp:DropDownList>
    % complete <asp:TextBox ID="PercentComplete" Text="0" Columns="3" runat="server" />
    Status <asp:TextBox ID="Status" Text="Not Started" runat="server" /></p>
  <p>Description <asp:TextBox ID="Body" Columns="60" runat="server" /></p>
  <p>Assigned to <asp:TextBox ID="AssignedTo" runat="server" />
    Picture URL <asp:TextBox ID="Picture" Columns="40" runat="server" />
    <asp:Button Text="Add task" OnClick="AddTask" runat="server" /></p>
  <h3>eBoard</h3>
  <asp:PlaceHolder ID="EBoardZone" runat="server" />
  <h3>Scrum task board</h3>
  <asp:PlaceHolder ID="ScrumZone" runat="server" />
  <h3>Site features</h3>
  <p>Web part gallery: <asp:Literal ID="Gallery" runat="server" /></p>
  <p><asp:Button Text="Deactivate eBoard" OnClick="Deactivate" runat="server" />
    <asp:Button Text="Activate eBoard" OnClick="Activate" runat="server" /></p>
</form>
</body>
</html>
