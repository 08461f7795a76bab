namespace Sage.Windows.Forms.DataMaintenanceControl
{
    partial class FilterAndSearchControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlFilter = new Sage.Windows.Forms.FilterAndSearchControls.FilterSelector();
            this.ctrlSearch = new Sage.Windows.Forms.FilterAndSearchControls.SearchControl();
            this.SuspendLayout();
            // 
            // ctrlFilter
            // 
            this.ctrlFilter.BackColor = System.Drawing.Color.Transparent;
            this.ctrlFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlFilter.Location = new System.Drawing.Point(0, 0);
            this.ctrlFilter.MetaDataLoader = null;
            this.ctrlFilter.Name = "ctrlFilter";
            this.ctrlFilter.Padding = new System.Windows.Forms.Padding(4);
            this.ctrlFilter.QueryBuilder = null;
            this.ctrlFilter.Size = new System.Drawing.Size(250, 34);
            this.ctrlFilter.StringFormatter = null;
            this.ctrlFilter.TabIndex = 0;
            this.ctrlFilter.TaskSession = null;
            // 
            // ctrlSearch
            // 
            this.ctrlSearch.BackColor = System.Drawing.Color.Transparent;
            this.ctrlSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.ctrlSearch.Location = new System.Drawing.Point(250, 0);
            this.ctrlSearch.Name = "ctrlSearch";
            this.ctrlSearch.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ctrlSearch.Size = new System.Drawing.Size(285, 34);
            this.ctrlSearch.TabIndex = 1;
            // 
            // FilterAndSearchControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctrlFilter);
            this.Controls.Add(this.ctrlSearch);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FilterAndSearchControl";
            this.Size = new System.Drawing.Size(535, 34);
            this.Resize += new System.EventHandler(this.AdjustSize);
            this.ResumeLayout(false);

        }

        #endregion

        private Sage.Windows.Forms.FilterAndSearchControls.FilterSelector ctrlFilter;
        private Sage.Windows.Forms.FilterAndSearchControls.SearchControl ctrlSearch;
    }
}
