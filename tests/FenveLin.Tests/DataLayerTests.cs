/*
 * Integration tests that drive CTable, CView and SQLDbHelper against a database holding Person and
 * Pet tables and stored procedures such as Person_Save, Person_Rename and Person_WithPets. Each
 * test writes rows through CTable's Save, Update or Delete, or through raw SQL, then reads them
 * back through CView or scalar queries to check each column type, nullable ones included. Tests in
 * the Database collection run one at a time rather than in parallel, since they share tables and
 * row names. Names go into SQL conditions by string concatenation, so a quote inside a value must
 * already be doubled by the caller, as in Save''One.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FenveLin.Business.Frames;
using FenveLin.Business.Method;
using Xunit;

namespace FenveLin.Tests
{
    /// <summary>
    /// Properties match Person's columns by name and cover Guid, string, int, decimal, bool,
    /// DateTime and their nullable forms, so every conversion path is exercised. Saves are expected
    /// to succeed with _Note set even though its value says it is not a column.
    /// </summary>
    public class Person
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
        public decimal Salary { get; set; }
        public bool Active { get; set; }
        public DateTime Born { get; set; }
        public int? Rank { get; set; }
        public DateTime? Left { get; set; }
        public Guid? Code { get; set; }
        public string _Note { get; set; }
    }

    /// <summary>
    /// Owner is a column of the Pet table but not a property here, so rows are tied to an owner
    /// through raw SQL inserts or recordExistWhere.
    /// </summary>
    public class Pet
    {
        public string PetName { get; set; }
        public int Legs { get; set; }
    }

    [Collection("Database")]
    public class DataLayerTests
    {
        /// <summary>
        /// Fills every property except Left and Code, so one saved row checks both filled and null
        /// columns; Born carries a time of day to show it survives a save.
        /// </summary>
        static Person NewPerson(string name, int age)
        {
            return new Person { Id = Guid.NewGuid(), Name = name, Age = age, Salary = 1234.5m, Active = true, Born = new DateTime(1990, 5, 6, 7, 8, 9), Rank = 3, _Note = "not a column" };
        }

        /// <summary>
        /// Reads one row by name and returns null when nothing matched; the name is placed inside
        /// the quotes as given, so callers double any quote themselves.
        /// </summary>
        static Person Load(string name)
        {
            CView<Person> view = new CView<Person>(new Person());
            view.GetData("Name='" + name + "'", "*");
            return view.hasData ? (Person)view.objectUnit : null;
        }

        [Fact]
        public void SaveInsertsThenUpdatesWithNulls()
        {
            Person person = NewPerson("Save'One", 30);
            // recordExistWhere selects the branch: the first Save finds no matching row and
            // inserts, the later Save finds it and updates.
            CTable<Person> table = new CTable<Person>(person) { recordExistWhere = "Name='Save''One'" };
            // Save reports success as an empty string.
            Assert.Equal("", table.Save());

            Person back = Load("Save''One");
            Assert.Equal(person.Id, back.Id);
            Assert.Equal(30, back.Age);
            Assert.Equal(1234.5m, back.Salary);
            Assert.True(back.Active);
            Assert.Equal(person.Born, back.Born);
            Assert.Equal(3, back.Rank);
            Assert.Null(back.Left);
            Assert.Null(back.Code);

            // update branch: a null value between other columns
            person.Age = 31;
            person.Active = false;
            person.Rank = null;
            person.Left = new DateTime(2020, 1, 2);
            person.Code = Guid.NewGuid();
            Assert.Equal("", table.Save());

            back = Load("Save''One");
            Assert.Equal(31, back.Age);
            Assert.False(back.Active);
            Assert.Null(back.Rank);
            Assert.Equal(new DateTime(2020, 1, 2), back.Left);
            Assert.Equal(person.Code, back.Code);
            // Exactly one matching row shows that the second Save updated the row rather than
            // inserting another.
            Assert.Single(new CView<Person>(new Person()).GetDatas("Name='Save''One'", "*"));

            // a null string through Save(), then null values through Save(dic), on an existing row
            SQLDbHelper helper = new SQLDbHelper();
            // The row is inserted with raw SQL so that Save on a Pet finds it and takes the update
            // path.
            helper.funString_SQLExecuteNonQuery("insert into Pet (Owner, PetName, Legs) values ('NullPet', 'Kitty', 4)");
            // A null PetName on the model must reach the row as SQL NULL; the check uses is null,
            // because = null never matches in SQL.
            CTable<Pet> pet = new CTable<Pet>(new Pet { PetName = null, Legs = 3 }) { recordExistWhere = "Owner='NullPet'" };
            Assert.Equal("", pet.Save());
            Assert.Equal("1", helper.funString_SQLExecuteScalar("select count(*) from Pet where Owner='NullPet' and PetName is null and Legs = 3"));
            CDictionary<string, object> dic = new CDictionary<string, object>();
            // Both values are null; the check on Legs shows that a null for a non-string column is
            // written as NULL through the dictionary overload.
            dic.Add("Legs", null);
            dic.Add("PetName", null);
            Assert.Equal("", pet.Save(dic));
            Assert.Equal("1", helper.funString_SQLExecuteScalar("select count(*) from Pet where Owner='NullPet' and Legs is null"));
        }

        [Fact]
        public void UpdateAndSaveDictionaryWriteOnlyTheirColumns()
        {
            Person person = NewPerson("Partial", 40);
            CTable<Person> table = new CTable<Person>(person) { recordExistWhere = "Name='Partial'" };
            table.Save();

            person.Age = 41;
            person.Salary = 99m;
            // Update with a column list writes only Age, so the Salary of 99 set on the model is
            // not stored and the row keeps 1234.5.
            Assert.Equal("", table.Update(new[] { "Age" }));
            Person back = Load("Partial");
            Assert.Equal(41, back.Age);
            Assert.Equal(1234.5m, back.Salary);

            CDictionary<string, object> dic = new CDictionary<string, object>();
            dic.Add("Born", new DateTime(2001, 2, 3));
            dic.Add("Code", Guid.Empty);
            dic.Add("Rank", null);
            dic.Add("Salary", 7.25m);
            // Save(dic) writes only the four listed columns: Born, Code, Rank and Salary take the
            // new values, including the null Rank, while Age keeps the 41 written by Update.
            Assert.Equal("", table.Save(dic));
            back = Load("Partial");
            Assert.Equal(new DateTime(2001, 2, 3), back.Born);
            Assert.Equal(Guid.Empty, back.Code);
            Assert.Null(back.Rank);
            Assert.Equal(7.25m, back.Salary);
            Assert.Equal(41, back.Age);

            // insert branch of Save(dic): a plain DateTime and Guid are written too
            CDictionary<string, object> insert = new CDictionary<string, object>();
            insert.Add("Name", "PartialNew");
            insert.Add("Born", new DateTime(2002, 3, 4));
            insert.Add("Id", person.Id);
            insert.Add("Age", 5);
            insert.Add("Salary", 1m);
            // Active is passed as the text True, and it reads back as the bool true.
            insert.Add("Active", "True");
            Assert.Equal("", new CTable<Person>(new Person()) { recordExistWhere = "Name='PartialNew'" }.Save(insert));
            back = Load("PartialNew");
            Assert.Equal(new DateTime(2002, 3, 4), back.Born);
            Assert.Equal(person.Id, back.Id);
            Assert.True(back.Active);
        }

        [Fact]
        public void DeleteByRecordConditionAndProcedure()
        {
            // One row per delete overload, so each delete is checked on its own row.
            foreach (string name in new[] { "Del1", "Del2", "Del3" })
            {
                new CTable<Person>(NewPerson(name, 50)) { recordExistWhere = "Name='" + name + "'" }.Save();
            }
            // Deletes by recordExistWhere, then by an explicit condition, then by a stored
            // procedure with the name as its only parameter; Load returning null confirms each.
            Assert.Equal("", new CTable<Person>(new Person()) { recordExistWhere = "Name='Del1'" }.Delete());
            Assert.Equal("", new CTable<Person>(new Person()).Delete("Name='Del2'"));
            Assert.Equal("", new CTable<Person>(new Person()).Delete("Person_Delete", new List<object> { "Del3" }));
            Assert.Null(Load("Del1"));
            Assert.Null(Load("Del2"));
            Assert.Null(Load("Del3"));
        }

        [Fact]
        public void SaveThroughProcedure()
        {
            Person person = NewPerson("ProcSaved", 60);
            // The procedure overload needs no recordExistWhere; the read-back shows Id, Salary,
            // Born and Active all reached Person_Save from the model.
            Assert.Equal("", new CTable<Person>(person).Save("Person_Save"));
            Person back = Load("ProcSaved");
            Assert.Equal(person.Id, back.Id);
            Assert.Equal(1234.5m, back.Salary);
            Assert.Equal(person.Born, back.Born);
            Assert.True(back.Active);

            Dictionary<object, object> dic = new Dictionary<object, object>();
            dic.Add("Name", "ProcSaved");
            dic.Add("NewName", "ProcRenamed");
            // With a dictionary, only its name/value pairs are passed to the procedure, here the
            // current and the new name.
            Assert.Equal("", new CTable<Person>(new Person()).Save("Person_Rename", dic));
            Assert.NotNull(Load("ProcRenamed"));
        }

        [Fact]
        public void SaveThroughProcedureRejectsUnsetDateAndGuid()
        {
            // An unset Born, and below an unset Id, make the procedure save throw OPException;
            // Load returning null shows that nothing was written in either case.
            Person noDate = NewPerson("NoDate", 1);
            noDate.Born = default(DateTime);
            Assert.Throws<OPException>(() => new CTable<Person>(noDate).Save("Person_Save"));
            Person noId = NewPerson("NoId", 1);
            noId.Id = Guid.Empty;
            Assert.Throws<OPException>(() => new CTable<Person>(noId).Save("Person_Save"));
            Assert.Null(Load("NoDate"));
            Assert.Null(Load("NoId"));
        }

        [Fact]
        public void GetDataFillsTheModel()
        {
            Person person = NewPerson("Reader", 70);
            // Saved through SecondConnString but read below through the default connection too, so
            // both connections must reach the same database for the asserts to hold.
            new CTable<Person>(person, "SecondConnString") { recordExistWhere = "Name='Reader'" }.Save();

            CView<Person> view = new CView<Person>(new Person());
            // Only Name and Age are selected, so Id keeps its default on the fresh model: GetData
            // fills only the columns the query returns.
            view.GetData("Name='Reader'", "Name, Age");
            Assert.True(view.hasData);
            Assert.Equal(70, ((Person)view.objectUnit).Age);
            Assert.Equal(Guid.Empty, ((Person)view.objectUnit).Id);

            view = new CView<Person>(new Person(), "SecondConnString");
            // A single argument is run as a full SQL statement instead of a where condition.
            view.GetData("select * from Person where Name='Reader'");
            Assert.Equal(person.Id, ((Person)view.objectUnit).Id);

            view = new CView<Person>(new Person());
            // A procedure name plus a parameter list runs the stored procedure and maps its first
            // row.
            view.GetData("Person_ByName", new List<object> { "Reader" });
            Assert.True(view.hasData);
            Assert.Equal(1234.5m, ((Person)view.objectUnit).Salary);

            // The same view is reused: a lookup without a match sets hasData back to false, so it
            // reflects only the latest call.
            view.GetData("Name='Nobody'", "*");
            Assert.False(view.hasData);
            view.GetData("Person_ByName", new List<object> { "Nobody" });
            Assert.False(view.hasData);
        }

        [Fact]
        public void GetDatasReadsLists()
        {
            new CTable<Person>(NewPerson("Many1", 181)) { recordExistWhere = "Name='Many1'" }.Save();
            new CTable<Person>(NewPerson("Many2", 182)) { recordExistWhere = "Name='Many2'" }.Save();
            CView<Person> view = new CView<Person>(new Person());

            // The condition may end with an order by clause; ordering by Age fixes Many1 before
            // Many2, so lst[1] is the 182-year-old.
            List<Person> lst = view.GetDatas("Name like 'Many%' order by Age", "Name, Age");
            Assert.Equal(new[] { "Many1", "Many2" }, lst.ConvertAll(p => p.Name));
            Assert.Equal(182, lst[1].Age);
            // A condition that matches nothing gives an empty list and clears hasData.
            Assert.Empty(view.GetDatas("Name='Nobody'", "*"));
            Assert.False(view.hasData);

            Assert.Equal(2, view.GetDatas("select * from Person where Name like 'Many%'").Count);
            lst = view.GetDatas("Person_Older", new List<object> { 180 });
            Assert.Equal(new[] { "Many1", "Many2" }, lst.ConvertAll(p => p.Name));
            // Util.SP_GetDataGrid takes the table, the column list and the condition as its three
            // parameters.
            lst = view.GetDatas(Util.SP_GetDataGrid, new List<object> { "Person", "Name, Age", "Age = 182" });
            Assert.Equal("Many2", lst[0].Name);
            // A procedure with no rows gives null here, unlike the empty list from a condition
            // above.
            Assert.Null(view.GetDatas("Person_Older", new List<object> { 1000 }));
        }

        [Fact]
        public void GetDatasReadsTwoResultSetsIntoTwoModels()
        {
            new CTable<Person>(NewPerson("Owner", 33)) { recordExistWhere = "Name='Owner'" }.Save();
            SQLDbHelper helper = new SQLDbHelper();
            helper.funString_SQLExecuteNonQuery("insert into Pet (Owner, PetName, Legs) values ('Owner', 'Tweety', 2)");
            helper.funString_SQLExecuteNonQuery("insert into Pet (Owner, PetName, Legs) values ('Owner', 'Rex', 4)");

            // Each extra model maps one result set in order: the first set becomes Person objects,
            // the second Pet objects, returned as one list per set.
            List<List<object>> lst = new CView<Person>(new Person()).GetDatas("Person_WithPets", new List<object> { "Owner" }, new Person(), new Pet());
            Assert.Equal(2, lst.Count);
            Assert.Equal(33, ((Person)lst[0][0]).Age);
            // Rex before Tweety is the procedure's output order, not insertion order; Legs of 2 at
            // index 1 shows that Tweety's columns mapped to the same object.
            Assert.Equal(new[] { "Rex", "Tweety" }, lst[1].ConvertAll(p => ((Pet)p).PetName));
            Assert.Equal(2, ((Pet)lst[1][1]).Legs);
        }

        [Fact]
        public void SetValuesConvertsText()
        {
            Guid id = Guid.NewGuid();
            CDictionary<string, object> dic = new CDictionary<string, object>();
            // Every value is text and SetValues converts each to its property's type; Code, a
            // nullable Guid given no text, ends up null, and Missing, with no matching property,
            // is ignored.
            dic.Add("Id", id.ToString());
            dic.Add("Name", "Text");
            dic.Add("Age", "42");
            dic.Add("Salary", "12.5");
            dic.Add("Active", "true");
            dic.Add("Born", "2000-01-02 03:04:05");
            dic.Add("Rank", "7");
            dic.Add("Left", "2010-10-10");
            dic.Add("Code", "");
            dic.Add("Missing", "ignored");
            CView<Person> view = new CView<Person>(new Person());
            view.SetValues(dic);
            Person p = (Person)view.objectUnit;
            Assert.Equal(id, p.Id);
            Assert.Equal(42, p.Age);
            Assert.Equal(12.5m, p.Salary);
            Assert.True(p.Active);
            Assert.Equal(new DateTime(2000, 1, 2, 3, 4, 5), p.Born);
            Assert.Equal(7, p.Rank);
            Assert.Equal(new DateTime(2010, 10, 10), p.Left);
            Assert.Null(p.Code);

            dic = new CDictionary<string, object>();
            // Text that cannot be parsed is not skipped: SetValues throws FormatException.
            dic.Add("Id", "not a guid");
            Assert.Throws<FormatException>(() => view.SetValues(dic));
        }

        [Fact]
        public void SqlDbHelperCalls()
        {
            SQLDbHelper helper = new SQLDbHelper();
            // Legs 1 to 5 on P1 to P5 give known rows for the paging overloads below.
            for (int i = 1; i <= 5; i++)
            {
                helper.funString_SQLExecuteNonQuery("insert into Pet (Owner, PetName, Legs) values ('Helper', 'P" + i + "', " + i + ")");
            }
            string sql = "select PetName, Legs from Pet where Owner='Helper' order by Legs";

            // Without a DataSet to fill, the helper returns a new one whose single table has the
            // given name.
            Assert.Equal("Pets", helper.funDataset_SQLExecuteNonQuery(sql, "Pets").Tables[0].TableName);
            DataSet ds = new DataSet();
            ds.Tables.Add("Pets");
            helper.funDataset_SQLExecuteNonQuery(sql, "Pets", ref ds);
            Assert.Equal(5, ds.Tables["Pets"].Rows.Count);
            // The two numbers act as rows to skip and rows to take: skipping 1 of P1 to P5 and
            // taking 2 gives P2 and P3 in a table named TempTable.
            ds = helper.funDataset_SQLExecuteNonQuery(sql, 1, 2);
            Assert.Equal("P2", ds.Tables["TempTable"].Rows[0]["PetName"]);
            Assert.Equal(2, ds.Tables["TempTable"].Rows.Count);
            int total = 0;
            // total receives the full row count of 5 whatever the page; skipping 3 and taking up
            // to 10 leaves only P4 and P5.
            ds = helper.funDataset_SQLExecuteNonQuery(ref total, sql, 3, 10);
            Assert.Equal(5, total);
            Assert.Equal(2, ds.Tables["TempTable"].Rows.Count);
            // The last argument names the result table instead of TempTable; skipping 4 leaves P5
            // alone.
            ds = helper.funDataset_SQLExecuteNonQuery(ref total, sql, 4, 10, "Last");
            Assert.Equal("P5", ds.Tables["Last"].Rows[0]["PetName"]);

            Assert.Equal("5", helper.funString_SQLExecuteScalar("select count(*) from Pet where Owner='Helper'"));
            new CTable<Person>(NewPerson("Scalar", 90)) { recordExistWhere = "Name='Scalar'" }.Save();
            // Parameters are passed by their position in the list, the null second one included.
            Assert.Equal("1", helper.funString_SPExecuteScalar(new List<object> { 89, null }, "Person_CountOlder"));
            ds = helper.funDataSet_SPExecuteNonQuery(new List<object> { "Helper" }, "Person_WithPets");
            // Tables[1] is the procedure's second result set, the five Pet rows of this owner.
            Assert.Equal(5, ds.Tables[1].Rows.Count);
            Assert.Equal("", helper.funString_SPExecuteNonQuery(new List<object> { "Scalar", "Scalar2" }, "Person_Rename"));
            Assert.NotNull(Load("Scalar2"));
        }

        [Fact]
        public void SharedInstanceServesTwoThreadsAtOnce()
        {
            int failures = 0;
            // Both threads use the one instance from GetInstance at the same time; a wrong count
            // from either thread, or a join that runs past 60 seconds, fails the test.
            System.Threading.ThreadStart work = () =>
            {
                for (int i = 0; i < 200; i++)
                {
                    if (SQLDbHelper.GetInstance().funString_SQLExecuteScalar("select count(*) from Pet where Owner='Grid'") != "5")
                    {
                        System.Threading.Interlocked.Increment(ref failures);
                    }
                }
            };
            System.Threading.Thread one = new System.Threading.Thread(work) { IsBackground = true };
            System.Threading.Thread other = new System.Threading.Thread(work) { IsBackground = true };
            one.Start();
            other.Start();
            Assert.True(one.Join(60000) && other.Join(60000), "a query hung on the shared connection");
            Assert.Equal(0, failures);
        }

        [Fact]
        public void SqlDbHelperFailuresGiveTheDocumentedValue()
        {
            SQLDbHelper helper = new SQLDbHelper();
            // Each helper method reports failure through its return value rather than an
            // exception: null for DataSet and DataTable calls, an empty string for scalar calls,
            // and error text naming the missing object for non-query calls.
            Assert.Null(helper.funDataset_SQLExecuteNonQuery("select * from NoSuchTable"));
            Assert.Equal("", helper.funString_SQLExecuteScalar("select * from NoSuchTable"));
            Assert.Contains("NoSuchTable", helper.funString_SQLExecuteNonQuery("delete NoSuchTable where 1=1"));
            Assert.Null(helper.funDataSet_SPExecuteNonQuery(new List<object>(), "NoSuchProcedure"));
            Assert.Null(helper.funDataTable_SPExecuteNonQuery(new List<object>(), "NoSuchProcedure"));
            Dictionary<object, object> dic = new Dictionary<object, object>();
            dic.Add("Name", "x");
            Assert.Contains("NoSuchProcedure", helper.funString_SPExecuteNonQuery(dic, "NoSuchProcedure"));
        }
    }
}
