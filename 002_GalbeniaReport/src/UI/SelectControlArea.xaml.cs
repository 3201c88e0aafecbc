/*
 * Offers a radio list of the three page band areas (header, detail and footer), with each item
 * carrying its BandKind value; the list is filled once in the constructor.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;
using ListItem = Galbenia.Windows.Controls.ListItem;

namespace Galbenia.Report.UI
{
    public partial class SelectControlArea : Form
    {
        public SelectControlArea()
        {
            InitializeComponent();
            this.BindRadioButtonList();
        }


        /// <summary>
        /// Items are built in page order, header then detail then footer, and handed to
        /// radControlArea in a single AddRange call.
        /// </summary>
        private void BindRadioButtonList()
        {
            List<ListItem> items_list = new List<ListItem>( );

            ListItem pageHeader = new ListItem { Text = "页眉区", Value = BandKind.PageHeader };
            items_list.Add( pageHeader );

            ListItem PageDetail = new ListItem { Text = "页明细区", Value = BandKind.PageDetail };
            items_list.Add( PageDetail );


            ListItem pageFooter = new ListItem { Text = "页脚区", Value = BandKind.PageFooter };
            items_list.Add( pageFooter );

            this.radControlArea.Items.AddRange( items_list );
        }


    }
}
