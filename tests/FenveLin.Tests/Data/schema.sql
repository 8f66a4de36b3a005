create table Person (Id uniqueidentifier, Name nvarchar(50), Age int, Salary decimal(18,2), Active bit, Born datetime, Rank int, Left datetime, Code uniqueidentifier)
GO
create table Pet (Owner nvarchar(50), PetName nvarchar(50), Legs int)
GO
create procedure Person_Save @Id uniqueidentifier, @Name nvarchar(50), @Age int, @Salary decimal(18,2), @Active bit, @Born datetime, @Rank int, @Left datetime, @Code uniqueidentifier
as insert into Person (Id, Name, Age, Salary, Active, Born, Rank, Left, Code) values (@Id, @Name, @Age, @Salary, @Active, @Born, @Rank, @Left, @Code)
GO
create procedure Person_Rename @Name nvarchar(50), @NewName nvarchar(50)
as update Person set Name = @NewName where Name = @Name
GO
create procedure Person_Delete @Name nvarchar(50)
as delete Person where Name = @Name
GO
create procedure Person_ByName @Name nvarchar(50)
as select * from Person where Name = @Name
GO
create procedure Person_Older @Age int
as select Name, Age from Person where Age > @Age order by Age
GO
create procedure Person_WithPets @Owner nvarchar(50)
as select Name, Age from Person where Name = @Owner; select PetName, Legs from Pet where Owner = @Owner order by PetName
GO
create procedure Person_CountOlder @Age int, @Total int output
as select @Total = count(*) from Person where Age > @Age; select count(*) from Person where Age > @Age
GO
insert into Pet (Owner, PetName, Legs) values ('Grid', 'G1', 1), ('Grid', 'G2', 2), ('Grid', 'G3', 3), ('Grid', 'G4', 4), ('Grid', 'G5', 5)
GO
create procedure Pet_Pages @Tables nvarchar(max), @ColName nvarchar(max), @Fields nvarchar(max), @Pageindex int, @PageSize int, @Filter nvarchar(max), @Sort nvarchar(max), @SQLCont nvarchar(max), @SColumns nvarchar(max), @TotalCount int output
as select @TotalCount = count(*) from Pet where Owner = 'Grid'; select PetName, Legs, @SColumns as Extra from Pet where Owner = 'Grid' order by PetName limit @PageSize offset (@Pageindex - 1) * @PageSize
