create table Product (Id int, Name nvarchar(50), Category nvarchar(50), Price decimal(10,2))
GO
insert into Product (Id, Name, Category, Price) values
(1, 'Apple', 'Fruit', 3.50), (2, 'Banana', 'Fruit', 1.20), (3, 'Carrot', 'Vegetable', 0.80),
(4, 'Durian', 'Fruit', 25.00), (5, 'Eggplant', 'Vegetable', 2.10), (6, 'Fig', 'Fruit', 4.75), (7, 'Garlic', 'Vegetable', 0.60)
