/*
 * Exercises ClientDb against a real database file, one file per test, which Dispose deletes after
 * each test. The tests create tables with SQL, write through Insert, Update, Delete and
 * BatchImport, and read back through Select, SelectSingleRow and SelectFirstRow. They check the
 * .NET types that values come back as, that numbers are written the same under any culture, and
 * that a failing import leaves the table as it was.
 */
using System;
using System.IO;
using Galbenia.Collections;
using Galbenia.Data;
using Xunit;

namespace Galbenia.Tests.Data
{
    public class ClientDbTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for each test, so this per-instance name means no two tests
        /// share a file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "galbenia-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void WritesAndReadsRowsThroughTheDatabaseService()
        {
            using (ClientDb db = new ClientDb(file))
            {
                db.ExecuteNonQuerySQL("create table Goods (Id integer, Name varchar(20), Price double, Made datetime, OnSale boolean)");
                // The name holds an apostrophe, so Insert has to cope with a quote inside a value.
                // Price is the decimal 3.5m, and the date is a leap day at 18:30.
                db.Insert("Goods", new HashObject(new[] { "Id", "Name", "Price", "Made", "OnSale" }, 1, "O'Hara tea", 3.5m, new DateTime(2024, 2, 29, 18, 30, 0), true));
                // Made and OnSale are left out, so row 2 is expected to read back null for made.
                db.Insert("Goods", new HashObject(new[] { "Id", "Name", "Price" }, 2, "Rice", 12));
                // Update matches on the Id column and is expected to report one row changed: row
                // 2's price goes from 12 to 11.25.
                Assert.Equal(1, db.Update("Goods", "Id", new HashObject(new[] { "Id", "Price" }, 2, 11.25)));

                // @min is bound from the HashObject. The lookups below use lower-case names (id,
                // name, price) for the columns created as Id, Name and Price.
                IHashObjectList rows = db.Select("select * from Goods where Id >= @min order by Id", new HashObject("min", 1));

                Assert.Equal(2, rows.Count);
                Assert.Equal(1, rows[0]["id"]);
                Assert.Equal("O'Hara tea", rows[0]["name"]);
                // Price is declared double but is expected back as a decimal: 3.5m here and 11.25m
                // for row 2.
                Assert.Equal(3.5m, rows[0]["price"]);
                Assert.Equal(new DateTime(2024, 2, 29, 18, 30, 0), rows[0].GetValue<DateTime>("made"));
                // The boolean column is expected to come back as the bool true itself.
                Assert.Equal(true, rows[0]["onsale"]);
                Assert.Equal(11.25m, rows[1]["price"]);
                Assert.Null(rows[1]["made"]);

                Assert.Equal("Rice", db.SelectSingleRow("select Name from Goods where Id = 2")["name"]);
                Assert.Null(db.SelectFirstRow("select Name from Goods where Id = 3"));
                // A query that yields two rows makes SelectSingleRow throw, whereas SelectFirstRow
                // above gives null when its query yields none.
                Assert.Throws<InvalidOperationException>(() => db.SelectSingleRow("select Name from Goods"));

                // Deleting by Id 1 reports one row removed, which leaves only Rice.
                Assert.Equal(1, db.Delete("Goods", "Id", 1));
                Assert.Single(db.Select("select Id from Goods"));
            }
        }

        [Fact]
        public void WritesNumbersWithAPointWhateverTheCulture()
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // In de-DE the decimal separator is a comma, so a number written with the current
            // culture would read 3,5. The test expects 3.5m to round-trip. The finally block
            // restores the culture so later tests run under the one they began with.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (ClientDb db = new ClientDb(file))
                {
                    db.ExecuteNonQuerySQL("create table Goods (Id integer, Price double)");
                    db.Insert("Goods", new HashObject(new[] { "Id", "Price" }, 1, 3.5m));
                    Assert.Equal(3.5m, db.SelectSingleRow("select Price from Goods")["price"]);
                }
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RollsBackABatchImportThatFails()
        {
            using (ClientDb db = new ClientDb(file))
            {
                db.ExecuteNonQuerySQL("create table Units (Name varchar(10), Rate integer)");
                db.ExecuteNonQuerySQL("insert into Units values('box', 12)");

                MemoryStream data = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(data);
                // BinaryWriter writes each int as four bytes and each string with a length prefix.
                writer.Write(new[] { (byte)'C', (byte)'P', (byte)'T', (byte)1 });
                writer.Write(2);
                writer.Write("Name"); writer.Write(10); writer.Write((byte)2);
                writer.Write("Rate"); writer.Write(4); writer.Write((byte)3);
                writer.Write(2);
                writer.Write((byte)2); writer.Write("bag"); writer.Write((byte)3); writer.Write(5);
                // The second row breaks off after "cup": a byte 99 stands where the first row had
                // 3 followed by an int, so the import fails after "bag" has already been read.
                writer.Write((byte)2); writer.Write("cup"); writer.Write((byte)99);
                data.Position = 0;

                // The import throws, and the table is expected to hold only its one earlier row,
                // box. A row read before the failure must therefore not remain.
                Assert.Throws<InvalidOperationException>(() => db.BatchImport("Units", data));
                IHashObjectList rows = db.Select("select * from Units");
                Assert.Single(rows);
                Assert.Equal("box", rows[0]["name"]);
            }
        }
    }
}
