namespace Sage.Windows.Forms.DataMaintenanceControl
{
    partial class SingleBreadCrumbControl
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
            this.pathIndicator = new System.Windows.Forms.Label();
            this.lnk = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // pathIndicator
            // 
            this.pathIndicator.AutoSize = true;
            this.pathIndicator.Dock = System.Windows.Forms.DockStyle.Left;
            this.pathIndicator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pathIndicator.Image = global::Sage.Windows.Forms.DataMaintenanceControl.Properties.Resources.BreadcrumbArrow;
            this.pathIndicator.Location = new System.Drawing.Point(0, 0);
            this.pathIndicator.Name = "pathIndicator";
            this.pathIndicator.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.pathIndicator.Size = new System.Drawing.Size(13, 14);
            this.pathIndicator.TabIndex = 0;
            this.pathIndicator.Text = "  ";
            // 
            // lnk
            // 
            this.lnk.AutoSize = true;
            this.lnk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lnk.Location = new System.Drawing.Point(13, 0);
            this.lnk.Name = "lnk";
            this.lnk.Size = new System.Drawing.Size(0, 13);
            this.lnk.TabIndex = 1;
            this.lnk.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // 
            // SingleBreadCrumbControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.lnk);
            this.Controls.Add(this.pathIndicator);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SingleBreadCrumbControl";
            this.Size = new System.Drawing.Size(34, 18);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label pathIndicator;
        private System.Windows.Forms.LinkLabel lnk;

    }
}
