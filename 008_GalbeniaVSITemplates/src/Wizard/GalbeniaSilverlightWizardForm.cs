/*
 * Modal dialog that lists the web projects in the current solution and lets the user pick the one
 * that hosts a Silverlight application. The constructor fills a drop-down list with the UniqueName
 * of each matching project and preselects the first one. OK and Cancel set DialogResult, which
 * closes the modal form. After OK, the caller reads SelectedProjectUniqueName.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;

namespace Galbenia.VSI.Templates.Wizard
{
    public partial class GalbeniaSilverlightWizardForm : Form
    {
        public GalbeniaSilverlightWizardForm(EnvDTE.Solution solution)
        {
            InitializeComponent();
            Init(solution);
        }

        private void Init(EnvDTE.Solution solution)
        {
            // Only the top-level entries of solution.Projects are checked, using
            // WizardHelper.IsWebProject.
            foreach (Project prj in solution.Projects)
            {
                if (WizardHelper.IsWebProject(prj))
                {
                    cbWebProjects.Items.Add(prj.UniqueName);
                }
            }

            if (cbWebProjects.Items.Count > 0)
            {
                // When the solution has no web project, nothing is selected and
                // SelectedProjectUniqueName returns null.
                cbWebProjects.SelectedIndex = 0;
            }
        }

        public string SelectedProjectUniqueName
        {
            // Returns null when nothing is selected.
            get { return cbWebProjects.SelectedIndex >= 0 ? (string)cbWebProjects.Items[cbWebProjects.SelectedIndex] : null; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it with this result.
            DialogResult = DialogResult.OK;
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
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
            this.label4 = new System.Windows.Forms.Label();
            this.cbWebProjects = new System.Windows.Forms.ComboBox();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(7, 133);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(348, 2);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(33, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(185, 12);
            this.label4.TabIndex = 18;
            this.label4.Text = "承载 Silverlight 应用的Web项目";
            // 
            // cbWebProjects
            // 
            this.cbWebProjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWebProjects.FormattingEnabled = true;
            this.cbWebProjects.Location = new System.Drawing.Point(35, 62);
            this.cbWebProjects.Name = "cbWebProjects";
            this.cbWebProjects.Size = new System.Drawing.Size(304, 20);
            this.cbWebProjects.TabIndex = 17;
            // 
            // btnNo
            // 
            this.btnNo.Location = new System.Drawing.Point(233, 141);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(78, 26);
            this.btnNo.TabIndex = 16;
            this.btnNo.Text = "取  消";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(140, 141);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(78, 26);
            this.btnOk.TabIndex = 15;
            this.btnOk.Text = "确  定";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // GalbeniaSilverlightWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(366, 175);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbWebProjects);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "GalbeniaSilverlightWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Galbenia3 Silverlight项目向导";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbWebProjects;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Button btnOk;
        private System.ComponentModel.IContainer components = null;
    }
}
