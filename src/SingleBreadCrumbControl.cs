/*
 * One breadcrumb: an arrow label docked left and a link label filling the rest. Clicking the link
 * raises BreadCrumbInvoked with this control as sender and the original click arguments, so a
 * container holding several crumbs can tell which one was clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// A single breadcrumb control designed to be held in a collection
    /// </summary>
    internal partial class SingleBreadCrumbControl : UserControl
    {
        #region event handlers

        public event EventHandler<LinkLabelLinkClickedEventArgs> BreadCrumbInvoked;

        #endregion

        #region constructors

        public SingleBreadCrumbControl()
        {
            InitializeComponent();
        }

        #endregion

        #region accessors
        public bool ShowPathIndicator 
        {
            get { return pathIndicator.Visible; }
            set
            {
               pathIndicator.Visible = value;
            }
        }

        /// <summary>
        /// Exposes the link label itself so the owner can set its text and other link properties
        /// directly.
        /// </summary>
        public LinkLabel LinkControl { get { return lnk; } }

        #endregion

        #region private methods

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Clicks with no subscriber are ignored.
            if (BreadCrumbInvoked != null) { BreadCrumbInvoked(this, e); }
        }

        #endregion
    }
}
