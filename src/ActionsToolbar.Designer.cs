namespace Sage.Windows.Forms.DataMaintenanceControl
{
    partial class ActionsToolbar
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionsToolbar));
            this.tseCommands = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.superToolTip = new Syncfusion.Windows.Forms.Tools.SuperToolTip((System.Windows.Forms.Control)null);
            this.SuspendLayout();
            // 
            // tseCommands
            // 
            this.tseCommands.CollapsedDropDownButtonImage = null;
            this.tseCommands.CollapsedDropDownButtonText = "";
            this.tseCommands.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowRight;
            this.tseCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tseCommands.ForeColor = System.Drawing.Color.MidnightBlue;
            this.tseCommands.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tseCommands.Image = ((System.Drawing.Image)(resources.GetObject("tseCommands.Image")));
            this.tseCommands.Location = new System.Drawing.Point(0, 0);
            this.tseCommands.Name = "tseCommands";
            this.tseCommands.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Black;
            this.tseCommands.ShowCaption = false;
            this.tseCommands.Size = new System.Drawing.Size(567, 29);
            this.tseCommands.State = Syncfusion.Windows.Forms.Tools.ToolStripEx.ToolStripExState.Normal;
            this.tseCommands.TabIndex = 4;
            // 
            // superToolTip
            // 
            this.superToolTip.UseFading = Syncfusion.Windows.Forms.Tools.SuperToolTip.FadingType.System;
            // 
            // ActionsToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tseCommands);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ActionsToolbar";
            this.Size = new System.Drawing.Size(567, 29);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.ToolStripEx tseCommands;
        private Syncfusion.Windows.Forms.Tools.SuperToolTip superToolTip;
    }
}
