/*
 * Lets the user pick one field name from a list of strings. The list constructor binds the strings
 * to FieldList; OK accepts only a non-empty selection before calling DoOk and closing.
 */
using System;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;


namespace Galbenia.Report.UI
{
    public partial class ChooseField : Form
    {
        public ChooseField()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chaining to the parameterless constructor runs InitializeComponent first, so FieldList
        /// exists before it is bound.
        /// </summary>
        public ChooseField(IList<string> list)
            : this()
        {
            IHashObjectList listItem = new HashObjectList();
            foreach (string item in list)
            {
                HashObject dataItem=new HashObject();
                // Text and Value hold the same string, so the selected value is the field name
                // itself.
                dataItem["Text"] = item;
                dataItem["Value"] = item;
                listItem.Add(dataItem);
            }
            this.FieldList.DataTextField = "Text";
            this.FieldList.DataValueField = "Value";
            this.FieldList.DataSource = listItem;
        }
        internal void OK_Click(object sender, EventArgs e)
        {
            // A non-string value also fails here, because the as cast yields null, and the form
            // stays open.
            if (this.FieldList.Value == null ||string.IsNullOrEmpty( this.FieldList.Value as string))
            {
                MessageBox.Show("字段必须选择。");
            }
            else
            {
                DoOk();
                Close();
            }
        }

        /// <summary>
        /// Closes without calling DoOk.
        /// </summary>
        internal void Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
