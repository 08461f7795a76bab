/*
 * Combines back and forward buttons with a breadcrumb strip and keeps both in step with a keyed
 * collection of navigation objects. AddNavigationObject is the entry point: for a key already
 * present, it trims the breadcrumbs, the button history and the collection from that key onward.
 * It then appends the new object, rebuilds the breadcrumbs and refreshes both parts. When either
 * child control reports a navigation, the shared handler forwards the event to subscribers first.
 * For a DMCJump reference, it then hides or shows breadcrumb links by direction and refreshes both
 * parts.
 */
using System;
using System.Windows.Forms;
using Sage.Windows.Forms.SyncfusionExtensions;
using System.Collections.Generic;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// This is a custom user control that is gets put on the management row of a grid.
    /// It will display the following to the user:
    /// 1. Navigation Forward Button
    /// 2. Navigation Backward Button
    /// 3. BreadCrumbs.
    /// </summary>
    internal sealed class NavigationAndBreadcrumbControl : UserControl
    {

        #region Event

        /// <summary>
        /// Navigation Object Changed Event
        /// </summary>
        public event EventHandler<NavigationEventArgs> NavigationObjectChanged;

        #endregion

        #region Private Variables

        /// <summary>
        /// Designer components
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The back and forward navigation buttons
        /// </summary>
        private NavigationControls navigationControls1;

        /// <summary>
        /// Panel holding the bread crumbs
        /// </summary>
        private Panel pnlBreadCrumbs;

        /// <summary>
        /// The bread crumbs
        /// </summary>
        private BreadCrumbsControl breadCrumbs;

        /// <summary>
        /// Navigation links
        /// </summary>
        Dictionary<string, NavigationObject> _navLinks = new Dictionary<string, NavigationObject>();

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public NavigationAndBreadcrumbControl()
        {
            //Initialize the component
            InitializeComponent();

            //Attach Methods to Proper Events.
            this.navigationControls1.NavigationObjectChanged += new EventHandler<NavigationEventArgs>(this.OnNavigationObjectChanged);
            // Both children raise the same event type into one handler, so a breadcrumb click and
            // a back or forward click take the same path.
            this.breadCrumbs.NavigationObjectChanged += new EventHandler<NavigationEventArgs>(this.OnNavigationObjectChanged);

            //Update the UI
            this.navigationControls1.UpdateUI(string.Empty);
        }

        /// <summary>
        /// Navigation Object Changed Event Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigationObjectChanged(object sender, NavigationEventArgs e)
        {
            //If an event is still registered with this event then raise it for the user.
            if (NavigationObjectChanged != null)
                NavigationObjectChanged(this, e);

            //Grab the navigation object that was created when the grid pushed into the stack
            var navObj = e.NavigatedToObject as NavigationObject;
            // Only a NavigationObject whose reference is a DMCJump changes the UI; any other
            // target has already been forwarded to subscribers above but changes nothing here.
            if (navObj != null)
            {
                //Retrieve the DMC link object which is considered a reference object within the navigation object.
                var link = navObj.ReferenceObject as DMCJump;
                // Back hides links after the destination and Forward shows the destination link;
                // any other direction skips both branches but still refreshes the buttons and
                // breadcrumbs.
                if (link != null)
                {
                    // Hide the links beyond the destination when navigating back.
                    if (e.DirectionOfNavigation == NavigationDirection.Back)
                        this.breadCrumbs.HideLinksAfter(link.DestinationDMCName);                    

                    //Update the Navigation Controls based on the navigation object being at the top of the stack                    
                    else if (e.DirectionOfNavigation == NavigationDirection.Forward)
                        this.breadCrumbs.ShowLink(link.DestinationDMCName);

                    //Update the go back and go forward buttons
                    this.navigationControls1.UpdateUI(navObj);

                    // Runs after the hide or show step, so the breadcrumb refresh sees the updated
                    // set of links.
                    this.breadCrumbs.UpdateUI(link.DestinationDMCName);
                }
            }
        }

        /// <summary>
        /// Removes the navigation keys and navigation objects that correspond
        /// to DMCJump object with the given name and beyond.
        /// </summary>
        /// <param name="sKey">The key of grid that we are trying to go back to.</param>
        public void RemoveObjectsFrom(string sKey)
        {
            //Retrieve the navigation object corresponding to the string key.
            var objToFind = this._navLinks[sKey];

            //Used to pass along any entries that we need to remove after this.
            var keysToRemove = new List<string>();

            //Keep track of the state of iteration
            var boolToFind = false;

            //Iterate through our collection of navigation keys
            foreach (var key in this._navLinks.Keys)
            {
                //Setting this bool to true will flush any remaining nav keys and objects
                if (boolToFind)
                    keysToRemove.Add(key);
                else
                    if (ReferenceEquals(objToFind, this._navLinks[key]))
                    {
                        // RemoveObjectsFrom expects sKey to be present, since the indexer at the
                        // top throws KeyNotFoundException otherwise.
                        boolToFind = true;
                        // From the matching object onward every key is collected; with keys A, B,
                        // C and sKey B, both B and C are removed and A stays.
                        keysToRemove.Add(key);
                    }
            }

            // remove the navigation lines.
            foreach (var key in keysToRemove)
            {
                // Removal runs in a second loop because changing a Dictionary while enumerating
                // its Keys throws InvalidOperationException.
                this._navLinks.Remove(key);
            }
            // A copy has no freed slots for later keys to reuse, so they enumerate after the kept ones.
            this._navLinks = new Dictionary<string, NavigationObject>(this._navLinks);

            if (this._navLinks.Count < 1)
            {
                this._navLinks.Clear();
            }

        }

        /// <summary>
        /// Adds a navigation object to the collection containing navigation breadcrumb.
        /// </summary>
        /// <param name="sKey">The DMC link name or destination DMC name</param>
        /// <param name="navObj">The navigation object to be added.</param>
        public void AddNavigationObject(string sKey, NavigationObject navObj)
        {
            // Re-adding an existing key is treated as revisiting an earlier view: the history is
            // trimmed from that view onward so the Add below does not throw on a duplicate key.
            // With A, B, C and key B, B and C are dropped and B is appended again, leaving A, B.
            if (this.Exists(sKey))
            {
                this.breadCrumbs.RemoveLinksFrom(sKey);
                // The buttons are trimmed using the stored object for sKey, so this call must come
                // before RemoveObjectsFrom deletes that entry from _navLinks.
                this.navigationControls1.RemoveNavigationObjectsFrom(this._navLinks[sKey]);
                this.RemoveObjectsFrom(sKey);
            }

            //Add the navigation link in the stack of links.
            this._navLinks.Add(sKey, navObj);

            //Need to re-add all navigation objects
            this.breadCrumbs.CreateBreadCrumbs(this._navLinks);

            //Set the navigation object on the navigation controls so we can navigate to it.
            this.navigationControls1.SetNavigationObject(navObj);

            //Update the UI                
            this.navigationControls1.UpdateUI(navObj);

            //Update the bread crumbs
            this.breadCrumbs.UpdateUI(sKey);
        }

        /// <summary>
        /// Determines if the object exists in the colleciton.
        /// </summary>
        /// <param name="sKey">Option key.</param>
        /// <returns></returns>
        public Boolean Exists(string sKey)
        {
            // A null key makes ContainsKey throw ArgumentNullException.
            return this._navLinks.ContainsKey(sKey);
        }

        #region Properties

        /// <summary>
        /// Determines if the navigation buttons should be shown
        /// </summary>
        public Boolean ShowNavigationButtons
        {
            // The buttons are docked left and the breadcrumb panel fills the rest, so hiding the
            // buttons gives their width to the breadcrumbs.
            get { return this.navigationControls1.Visible; }
            set { this.navigationControls1.Visible = value; }
        }

        /// <summary>
        /// Determines if the breadcrumb panel should be shown.
        /// </summary>
        public Boolean ShowBreadCrumbs
        {
            // Hiding the panel hides the breadcrumbs docked inside it; the buttons keep their
            // fixed width.
            get { return this.pnlBreadCrumbs.Visible; }
            set { this.pnlBreadCrumbs.Visible = value; }
        }

        #endregion

        #region Component Designer generated code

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
            // The base Dispose also disposes the child controls added to Controls in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBreadCrumbs = new System.Windows.Forms.Panel();
            this.breadCrumbs = new BreadCrumbsControl();
            this.navigationControls1 = new Sage.Windows.Forms.SyncfusionExtensions.NavigationControls();
            this.pnlBreadCrumbs.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBreadCrumbs
            // 
            this.pnlBreadCrumbs.BackColor = System.Drawing.Color.Transparent;
            this.pnlBreadCrumbs.Controls.Add(this.breadCrumbs);
            this.pnlBreadCrumbs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBreadCrumbs.Location = new System.Drawing.Point(44, 0);
            this.pnlBreadCrumbs.Name = "pnlBreadCrumbs";
            this.pnlBreadCrumbs.Size = new System.Drawing.Size(495, 18);
            this.pnlBreadCrumbs.TabIndex = 4;
            // 
            // breadCrumbs
            // 
            this.breadCrumbs.BackColor = System.Drawing.Color.Transparent;
            this.breadCrumbs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.breadCrumbs.Location = new System.Drawing.Point(0, 0);
            this.breadCrumbs.Name = "breadCrumbs";
            this.breadCrumbs.Size = new System.Drawing.Size(495, 18);
            this.breadCrumbs.TabIndex = 0;
            // 
            // navigationControls1
            // 
            this.navigationControls1.Dock = System.Windows.Forms.DockStyle.Left;
            this.navigationControls1.Location = new System.Drawing.Point(0, 0);
            this.navigationControls1.Name = "navigationControls1";
            this.navigationControls1.Size = new System.Drawing.Size(44, 18);
            this.navigationControls1.TabIndex = 3;
            // 
            // NavigationAndBreadcrumbControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBreadCrumbs);
            this.Controls.Add(this.navigationControls1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "NavigationAndBreadcrumbControl";
            this.Size = new System.Drawing.Size(539, 18);
            this.pnlBreadCrumbs.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
