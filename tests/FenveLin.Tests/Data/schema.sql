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
