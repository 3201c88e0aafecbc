/*
 * Tests DataView filtering, sorting and master-detail narrowing over a small Goods table.
 * CreateGoods builds four fruit rows from strings, which the table turns into decimal and int
 * values, plus one row with every field missing. Filter applies a row filter with positional @n
 * parameters and sorts by Name, so each result compares as an ordered list of names. Without
 * brackets the filter operators combine left to right, and a bad filter makes the call throw.
 */
using System;
using System.Collections.Generic;
using Galbenia.Data;
using Xunit;

namespace Galbenia.Tests.Data
{
    public class DataViewTests
    {
        private static DataTable CreateGoods()
        {
            DataTable table = new DataTable("Goods");
            table.Columns.Add(new DataColumn("Name", typeof(string)));
            table.Columns.Add(new DataColumn("Price", typeof(decimal)));
            table.Columns.Add(new DataColumn("Qty", typeof(int)));
            // The numbers are given as text. The numeric comparisons below, where 12 counts as
            // more than 3.5, rely on the table turning this text into decimal and int values.
            table.Rows.Add("Apple", "3.5", "10");
            table.Rows.Add("Banana", "2", "30");
            table.Rows.Add("Cherry", "12", "5");
            table.Rows.Add("Apricot", "7", "30");
            // A row with no values: it sorts first on an ascending key, and its Name reads back as
            // an empty string.
            table.Rows.Add(table.NewRow());
            return table;
        }

        private static List<string> Names(DataRowCollection rows)
        {
            List<string> names = new List<string>();
            foreach (DataRow row in rows)
            {
                names.Add(row.GetValue<string>("Name"));
            }
            return names;
        }

        private static List<string> Filter(string rowFilter, params object[] parameters)
        {
            DataView view = CreateGoods().DefaultView;
            view.RowFilter = rowFilter;
            view.RowFilterParameters = parameters;
            view.Sort = "Name";
            return Names(view.Rows);
        }

        [Fact]
        public void FiltersAndSortsThroughTheView()
        {
            DataView view = CreateGoods().DefaultView;
            // Price >= 3 keeps Apple (3.5), Cherry (12) and Apricot (7). Qty < 20 then drops
            // Apricot (30). Sorting by price descending leaves Cherry, then Apple.
            view.RowFilter = "Price >= @0 AND Qty < @1";
            view.RowFilterParameters = new object[] { 3, 20 };
            view.Sort = "Price DESC";

            Assert.Equal(new[] { "Cherry", "Apple" }, Names(view.Rows));
        }

        [Fact]
        public void SortsOnSeveralKeysWithMissingValuesFirst()
        {
            DataView view = CreateGoods().DefaultView;
            view.Sort = "Qty DESC, Name";

            // Descending Qty puts the two 30s first, ordered by Name (Apricot before Banana), then
            // Apple with 10 and Cherry with 5. The missing value comes last because the order is
            // reversed.
            Assert.Equal(new[] { "Apricot", "Banana", "Apple", "Cherry", "" }, Names(view.Rows));

            view.Sort = "Price ASC";
            // Ascending price puts the missing value first, then 2, 3.5, 7 and 12.
            Assert.Equal(new[] { "", "Banana", "Apple", "Apricot", "Cherry" }, Names(view.Rows));
        }

        [Fact]
        public void EvaluatesComparisonsLikeNotOrAndBrackets()
        {
            Assert.Equal(new[] { "Banana" }, Filter("Name = @0", "Banana"));
            Assert.Equal(new[] { "Apricot", "Cherry" }, Filter("Price > @0", 3.5));
            Assert.Equal(new[] { "Apple", "Banana" }, Filter("Price <= @0", 3.5));
            // "ap%" is expected to match Apple and Apricot, so the % matches any tail and case is
            // ignored.
            Assert.Equal(new[] { "Apple", "Apricot" }, Filter("Name LIKE @0", "ap%"));
            // NOT applies to the comparison right after it: rows other than Cherry that have Qty
            // of at least 10.
            Assert.Equal(new[] { "Apple", "Apricot", "Banana" }, Filter("NOT Name = @0 AND Qty >= @1", "Cherry", 10));
            Assert.Equal(new[] { "Banana", "Cherry" }, Filter("Qty < @0 OR Name = @1", 6, "Banana"));
            // Without brackets the operators apply in the order they come.
            Assert.Equal(new[] { "Apricot", "Banana" }, Filter("Name = @0 OR Qty > @1 AND Price < @2", "Cherry", 20, 10));
            // With brackets the AND is applied first: Cherry matches by name, and Apricot and
            // Banana each have Qty 30 with a price under 10. Without the brackets, the line above
            // reads as (Name = Cherry OR Qty > 20) AND Price < 10, which drops Cherry at 12.
            Assert.Equal(new[] { "Apricot", "Banana", "Cherry" }, Filter("Name = @0 OR (Qty > @1 AND Price < @2)", "Cherry", 20, 10));
        }

        [Fact]
        public void RejectsABadFilter()
        {
            // => is no operator, @x has no index, and @1 points past the single parameter. An
            // unknown column is expected to give ArgumentOutOfRangeException instead.
            Assert.Throws<InvalidOperationException>(() => Filter("Price => @0", 1));
            Assert.Throws<InvalidOperationException>(() => Filter("Price > @x", 1));
            Assert.Throws<InvalidOperationException>(() => Filter("Price > @1", 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => Filter("Weight > @0", 1));
        }

        [Fact]
        public void KeepsOnlyTheChildRowsOfTheMasterRowsInADataSet()
        {
            DataSet dataSet = new DataSet();
            DataTable master = dataSet.Tables.Add(new DataTable("Orders"));
            master.Columns.Add(new DataColumn("masterid", typeof(int)));
            master.Rows.Add(1);
            master.Rows.Add(2);
            DataTable detail = CreateGoods();
            detail.Columns.Add(new DataColumn("detailid", typeof(int)));
            detail.Rows[0]["detailid"] = 1;
            detail.Rows[1]["detailid"] = 2;
            detail.Rows[2]["detailid"] = 3;
            dataSet.Tables.Add(detail);
            // The relation links masterid to detailid. Apple, Banana and Cherry get detail ids 1
            // to 3, and the other rows get none.
            dataSet.Relations.Add(new DataRelation("OrderGoods", master, new[] { master.Columns["masterid"] }, detail, new[] { detail.Columns["detailid"] }));

            DataView masterView = new DataView(master);
            masterView.RowFilter = "masterid = @0";
            masterView.RowFilterParameters = new object[] { 2 };
            DataView detailView = new DataView(detail);
            dataSet.Views.Add(masterView);
            dataSet.Views.Add(detailView);

            // With both views added to the data set, the detail view keeps only rows whose
            // detailid matches a master row that the master view lets through. The master filter
            // keeps masterid 2, so only Banana is left.
            Assert.Equal(new[] { "Banana" }, Names(detailView.Rows));
        }

        [Fact]
        public void ConvertsRowsWhenAColumnChangesTypeOrGoes()
        {
            DataTable table = CreateGoods();
            table.Columns["Qty"].DataType = typeof(short);
            DataView view = table.DefaultView;
            view.Sort = "Qty, Name";
            // As short, Qty still sorts as a number: the empty row first, then 5, then 10, then
            // the two 30s ordered by name.
            Assert.Equal(new[] { "", "Cherry", "Apple", "Apricot", "Banana" }, Names(view.Rows));

            table.Columns["Qty"].DataType = typeof(string);
            // Changing the type to string converts each stored value, so Banana's 30 becomes the
            // text "30".
            Assert.Equal("30", table.Rows[1]["Qty"]);

            table.Columns.Remove(table.Columns["Price"]);
            // Removing Price moves the later columns down one place, so index 1 now holds Qty in
            // every row.
            Assert.Equal("30", table.Rows[1][1]);
            Assert.Equal("Qty", table.Columns[1].ColumnName);
        }
    }
}
