using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Xunit;

namespace Galbenia.Tests.Controls
{
    // The list controls (ListBox, DropDownEdit, RadioButtonList ...) fill their items from a data
    // source through ListControl.FillItems; the controls themselves are WPF types.
    public class ListControlTests
    {
        [Fact]
        public void DictionaryEntriesGiveTheirKeyAndValueRowsTheirFields()
        {
            ListItemCollection items = new ListItemCollection();

            // DistributingChartAction's label angles: the value is read back as a double.
            Hashtable angles = new Hashtable();
            angles[-30d] = "-30";
            ListControl.FillItems(items, angles, null, null);
            Assert.Equal(-30d, Assert.Single(items).Value);
            Assert.Equal("-30", items[0].Text);

            // QueryConditionConfigAction's panels: key the tag, value the caption.
            ListControl.FillItems(items, new HashObject("<HPanel>", "横向面板"), null, null);
            Assert.Equal("<HPanel>", Assert.Single(items).Value);
            Assert.Equal("横向面板", items[0].Text);

            // CustomFieldAction's number kinds name the pair's parts: text the key, value the value.
            ListControl.FillItems(items, new HashObject("单价", "price"), "key", "value");
            Assert.Equal("price", Assert.Single(items).Value);
            Assert.Equal("单价", items[0].Text);

            // A list of rows gives each row's named fields; the row stays the item's data.
            HashObject row = new HashObject(new[] { "Caption", "DataField" }, new object[] { "金额", "amount" });
            ListControl.FillItems(items, new object[] { row }, "Caption", "DataField");
            Assert.Equal("amount", Assert.Single(items).Value);
            Assert.Equal("金额", items[0].Text);
            Assert.Same(row, items[0].Data);
        }
    }
}
