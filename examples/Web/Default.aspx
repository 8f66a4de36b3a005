<%@ Page Language="C#" %>
<html>
<body>
<p>jqGrid: Grid.ashx?page=1&amp;rows=10&amp;sidx=Name&amp;sord=asc</p>
<p>Page <%= Request.Path %></p>
</body>
</html>
