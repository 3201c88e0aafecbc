/*
 * A dialog that gathers SQL Server connection settings, lets the user pick a user table and some
 * of its columns, and on OK writes the settings into a Web.config and exposes the choice.
 * LoadParamsFromFile is meant to be called before showing it: it fills the boxes and records the
 * file path that OK later saves to. Connect lists the tables, and choosing a table lists its
 * columns with all of them checked. Each step opens its own DbHelper connection and closes it in
 * finally. After the dialog closes, IsConfigSaved, TableName and FieldNames give the result, and
 * Cancel leaves them unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Galbenia.VSI.Templates
{
    public partial class GalbeniaDbWizardForm : Form
    {
        // 生成的页面从该连接字符串读取数据库（见 GenerateWebQueryCsFile）
        private const string cConnectionName = "GalbeniaDbConn";

        /// <summary>
        /// Set only by LoadParamsFromFile, even when the file is missing, so that OK can create the
        /// file at that path.
        /// </summary>
        private string webConfigFile = null;
        /// <summary>
        /// These three are set together only in btnOk_Click, after a save that did not throw.
        /// </summary>
        private bool isConfigSaved = false;
        private string tableName = null;
        private string fieldNames = null;

        public GalbeniaDbWizardForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads server, database, user and password from the "GalbeniaDbConn" connection string of
        /// the given Web.config. A missing file or entry leaves the boxes empty.
        /// </summary>
        public void LoadParamsFromFile(string fileName)
        {
            // Recorded before the existence check so a missing file is still the save target.
            webConfigFile = fileName;
            if (!File.Exists(fileName))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities the file refers to are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(fileName);

            XmlElement node = doc.SelectSingleNode(String.Format("/configuration/connectionStrings/add[@name='{0}']", cConnectionName)) as XmlElement;
            if (node == null)
            {
                return;
            }

            // Parsing the stored string lets GetParam match keys regardless of case and spacing,
            // e.g. "Data Source = db1" or "server=db1".
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = node.GetAttribute("connectionString");
            txtServer.Text = GetParam(builder, "server", "data source");
            txtDatabase.Text = GetParam(builder, "database", "initial catalog");
            txtUserName.Text = GetParam(builder, "user id", "uid");
            txtPassword.Text = GetParam(builder, "password", "pwd");
        }

        /// <summary>
        /// Tries the first key, then its alias: a string with only "Data Source=db1" yields "db1"
        /// for server; if neither key is present the result is an empty string.
        /// </summary>
        private static string GetParam(DbConnectionStringBuilder builder, string name, string otherName)
        {
            object value;
            if (builder.TryGetValue(name, out value) || builder.TryGetValue(otherName, out value))
            {
                return Convert.ToString(value);
            }
            return String.Empty;
        }

        /// <summary>
        /// Writes the settings back as the "GalbeniaDbConn" connection string, adding the entry
        /// (and the file) when missing.
        /// </summary>
        private void SaveParamsToFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // An existing file is edited in place so its other settings survive; otherwise an
            // empty configuration root is started.
            if (File.Exists(fileName))
            {
                doc.Load(fileName);
            }
            else
            {
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<configuration>\r\n</configuration>");
            }

            // Only a connectionStrings element directly under the root is looked for; one is
            // appended if absent.
            XmlNode connectionStrings = doc.DocumentElement.SelectSingleNode("connectionStrings");
            if (connectionStrings == null)
            {
                connectionStrings = doc.DocumentElement.AppendChild(doc.CreateElement("connectionStrings"));
            }

            // An existing entry is overwritten rather than duplicated; a new add element gets only
            // the name here and the connection string next.
            XmlElement node = connectionStrings.SelectSingleNode(String.Format("add[@name='{0}']", cConnectionName)) as XmlElement;
            if (node == null)
            {
                node = doc.CreateElement("add");
                node.SetAttribute("name", cConnectionName);
                connectionStrings.AppendChild(node);
            }

            // 与 DbHelper 连接字符串相同的键名
            node.SetAttribute("connectionString", String.Format("server={0};database={1};User ID={2};Password={3};", txtServer.Text, txtDatabase.Text, txtUserName.Text, txtPassword.Text));

            doc.Save(fileName);
        }

        /// <summary>True once OK was pressed with a table and fields chosen and the settings were saved.</summary>
        public bool IsConfigSaved
        {
            get { return isConfigSaved; }
        }

        public string TableName
        {
            get { return tableName; }
        }

        /// <summary>The checked fields, comma-separated, in the table's column order.</summary>
        public string FieldNames
        {
            get { return fieldNames; }
        }

        private DbHelper OpenDbHelper()
        {
            DbHelper dbHelper = new DbHelper();
            dbHelper.OpenDb(txtServer.Text, txtDatabase.Text, txtUserName.Text, txtPassword.Text);
            return dbHelper;
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // Both lists are emptied first so a failed connect leaves no tables or fields from an
            // earlier database.
            cbTables.Items.Clear();
            clbFields.Items.Clear();

            // Called before the try, so an exception while opening the connection is not caught by
            // this handler's catch.
            DbHelper dbHelper = OpenDbHelper();
            try
            {
                // 列出当前数据库的用户表
                SDataView tables = dbHelper.ExecEasyQuery("select name from sysobjects where xtype = 'U' order by name");
                // Each row's name column becomes one entry, in the name order of the query.
                for (int i = 0; i < tables.Count; i++)
                {
                    cbTables.Items.Add(tables.AsString(i, "name"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dbHelper.CloseConnection();
            }

            // Selecting index 0 raises SelectedIndexChanged, which loads that table's columns at
            // once.
            if (cbTables.Items.Count > 0)
            {
                cbTables.SelectedIndex = 0;
            }
        }

        private void cbTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            clbFields.Items.Clear();
            // With no table selected the field list simply stays empty.
            if (cbTables.SelectedIndex < 0)
            {
                return;
            }

            DbHelper dbHelper = OpenDbHelper();
            try
            {
                // 表名取自上面的列表，只作为标识符引用；取空结果集的列作为字段
                string name = (string)cbTables.SelectedItem;
                // For a table named a]b the statement becomes select top 0 * from [a]]b]; no rows
                // come back, but the result still carries the columns.
                DataView view = dbHelper.ExecQuery("select top 0 * from [" + name.Replace("]", "]]") + "]");
                foreach (DataColumn column in view.Table.Columns)
                {
                    // Each column is added already checked.
                    clbFields.Items.Add(column.ColumnName, true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dbHelper.CloseConnection();
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // OK needs a selected table and at least one checked field; otherwise it warns and the
            // dialog stays open, since DialogResult is not set.
            if (cbTables.SelectedIndex < 0 || clbFields.CheckedItems.Count == 0)
            {
                MessageBox.Show(this, "请选择数据表及其字段", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            List<string> fields = new List<string>();
            // CheckedItems follows list order, so checking Id and Name yields "Id,Name".
            foreach (object item in clbFields.CheckedItems)
            {
                fields.Add((string)item);
            }

            // Load or Save errors are not caught here; they leave the handler before the result
            // fields are set, so IsConfigSaved stays false.
            SaveParamsToFile(webConfigFile);

            tableName = (string)cbTables.SelectedItem;
            fieldNames = String.Join(",", fields.ToArray());
            isConfigSaved = true;
            // Setting DialogResult closes the modal dialog and ends ShowDialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            // Closes with Cancel and leaves the result fields unchanged.
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDatabase = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.cbTables = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.clbFields = new System.Windows.Forms.CheckedListBox();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(7, 353);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(348, 2);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务器";
            // 
            // txtServer
            // 
            this.txtServer.Location = new System.Drawing.Point(105, 17);
            this.txtServer.Name = "txtServer";
            this.txtServer.Size = new System.Drawing.Size(234, 21);
            this.txtServer.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(33, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "数据库";
            // 
            // txtDatabase
            // 
            this.txtDatabase.Location = new System.Drawing.Point(105, 44);
            this.txtDatabase.Name = "txtDatabase";
            this.txtDatabase.Size = new System.Drawing.Size(234, 21);
            this.txtDatabase.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(33, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "用户名";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(105, 71);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(234, 21);
            this.txtUserName.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(33, 101);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "密码";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(105, 98);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(234, 21);
            this.txtPassword.TabIndex = 7;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(261, 125);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(78, 26);
            this.btnConnect.TabIndex = 8;
            this.btnConnect.Text = "连  接";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(33, 163);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "数据表";
            // 
            // cbTables
            // 
            this.cbTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTables.FormattingEnabled = true;
            this.cbTables.Location = new System.Drawing.Point(105, 160);
            this.cbTables.Name = "cbTables";
            this.cbTables.Size = new System.Drawing.Size(234, 20);
            this.cbTables.TabIndex = 10;
            this.cbTables.SelectedIndexChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(33, 190);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "字段";
            // 
            // clbFields
            // 
            this.clbFields.CheckOnClick = true;
            this.clbFields.FormattingEnabled = true;
            this.clbFields.Location = new System.Drawing.Point(105, 187);
            this.clbFields.Name = "clbFields";
            this.clbFields.Size = new System.Drawing.Size(234, 148);
            this.clbFields.TabIndex = 12;
            // 
            // btnNo
            // 
            this.btnNo.Location = new System.Drawing.Point(233, 361);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(78, 26);
            this.btnNo.TabIndex = 14;
            this.btnNo.Text = "取  消";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(140, 361);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(78, 26);
            this.btnOk.TabIndex = 13;
            this.btnOk.Text = "确  定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // GalbeniaDbWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(366, 395);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtServer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDatabase);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbTables);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.clbFields);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "GalbeniaDbWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Galbenia3 数据库查询页向导";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtServer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtDatabase;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbTables;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckedListBox clbFields;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Button btnOk;
        private System.ComponentModel.IContainer components = null;
    }
}
