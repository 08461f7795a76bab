/*
 * Shows a trail of link crumbs, one per key, in the order their keys are enumerated, with one
 * crumb marked as current. CreateBreadCrumbs adds crumbs for keys it has not seen before, and the
 * last new crumb becomes current. UpdateUI makes the current crumb unclickable and every other
 * crumb clickable. RemoveLinksFrom deletes a crumb and every crumb after it, and HideLinksAfter
 * hides the crumbs after it. Clicking a crumb that is not current makes it current and raises
 * NavigationObjectChanged with a Back direction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sage.Windows.Forms.SyncfusionExtensions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
  public class BreadCrumbsControl : UserControl
  {
    #region fields
    /// <summary>
    /// Maps each key to its crumb; the order of enumeration decides which crumbs count as "after" a
    /// key in RemoveLinksFrom and HideLinksAfter.
    /// </summary>
    private Dictionary<string, SingleBreadCrumbControl> _navLinks = new Dictionary<string, SingleBreadCrumbControl>();

    //current breadcrumb
    private SingleBreadCrumbControl _currentControl = null;
    #endregion
    
    public BreadCrumbsControl()
    {
      InitializeComponent();
    }
    #region public/internal methods

    internal event EventHandler<NavigationEventArgs> NavigationObjectChanged;
    /// <summary>
    /// Add breadcrumb links
    /// </summary>
    /// <param name="navLinks"></param>
    public void CreateBreadCrumbs(Dictionary<string, NavigationObject> navLinks)
    {
      // Each new crumb is placed at the running sum of the widths of all crumbs before it, old or
      // new; with widths 80 and 60, the third crumb starts at X=140.
      Point pt = new Point(0,0);
      SingleBreadCrumbControl breadCrumbControl;
      foreach (string key in navLinks.Keys)
      {
        // A key already present keeps its existing crumb, and only its width is counted.
        if (_navLinks.ContainsKey(key))
        {
          breadCrumbControl = _navLinks[key];
          pt.X += breadCrumbControl.Width;
        }
        else
        {
          breadCrumbControl = CreateLinkLabel(navLinks[key].DisplayText, pt);
          breadCrumbControl.Name = key;
          breadCrumbControl.Tag = navLinks[key];

          this.Controls.Add(breadCrumbControl);
          _navLinks.Add(key, breadCrumbControl);
          pt.X += breadCrumbControl.Width;
          // Only newly created crumbs become current, so a call that adds no new keys keeps the
          // previous current crumb, or none when there is none or RemoveLinksFrom deleted it.
          _currentControl = breadCrumbControl;
        }
      }
      if (_currentControl != null)
        UpdateUI(_currentControl.Name);
    }

    /// <summary>
    /// Highlight link named with associated key
    /// </summary>
    /// <param name="sLinkName"></param>
    public void UpdateUI(string sLinkName)
    {
      // A null or empty name, or an empty trail, changes nothing; any other name must already be a
      // key, or the indexer throws KeyNotFoundException.
      if (string.IsNullOrEmpty(sLinkName) || _navLinks.Count <= 0)
        return;
      _currentControl = _navLinks[sLinkName];

      foreach (SingleBreadCrumbControl breadCrumb in _navLinks.Values)
      {
        if (Equals(breadCrumb, _currentControl))
        {
          // An empty link area leaves no clickable text, so the current crumb cannot be clicked.
          breadCrumb.LinkControl.LinkArea = new LinkArea(0, 0);
          breadCrumb.LinkControl.ForeColor = breadCrumb.LinkControl.VisitedLinkColor;
        }
        else
        {
          breadCrumb.LinkControl.LinkArea = new LinkArea(0, breadCrumb.LinkControl.Text.Length);
          breadCrumb.LinkControl.ForeColor = breadCrumb.LinkControl.LinkColor;
        }
      }

      // A trail with a single crumb hides that crumb's path indicator.
      if (_navLinks.Count == 1)
        _currentControl.ShowPathIndicator = false;
    }
    /// <summary>
    /// Remove all links after key provided
    /// </summary>
    /// <param name="sKey"></param>
    public void RemoveLinksFrom(string sKey)
    {
      SingleBreadCrumbControl def = _navLinks[sKey];

      var delCrumbs = new List<string>();
      bool bFlag = false;
      // bFlag turns on at the matching crumb, so that crumb and every later one are collected;
      // removing from B in A,B,C leaves only A.
      foreach (string key in _navLinks.Keys)
      {
        if (bFlag)
        {
          delCrumbs.Add(key);
        }
        else
        {
          if (ReferenceEquals(def, _navLinks[key]))
          {
            bFlag = true;
            delCrumbs.Add(key);
          }
        }
      }
      
      // Keys are collected first because changing a Dictionary while enumerating it throws
      // InvalidOperationException.
      foreach (string s in delCrumbs)
      {
        if (ReferenceEquals(_navLinks[s], _currentControl))
          _currentControl = null;
        this.Controls.Remove(_navLinks[s]);
        _navLinks[s].BreadCrumbInvoked -= OnBreadCrumbInvoked;
        _navLinks[s].Dispose();
        _navLinks.Remove(s);
      }
      // A Dictionary reuses freed slots for later keys, which would then enumerate before the
      // crumbs kept; a copy has no freed slots, so later crumbs enumerate after them.
      _navLinks = new Dictionary<string, SingleBreadCrumbControl>(_navLinks);

      if (_navLinks.Count < 1)
      {
        Controls.Clear();
        _navLinks.Clear();
      }
    }
    /// <summary>
    /// Hide all links after key provided
    /// </summary>
    /// <param name="sKey"></param>
    public void HideLinksAfter(string sKey)
    {
      // The crumb named by sKey stays visible and becomes current; only the crumbs after it are
      // hidden.
      SingleBreadCrumbControl def = _navLinks[sKey];

      bool bFlag = false;
      foreach (string key in _navLinks.Keys)
      {
        if (bFlag)
        {
          _navLinks[key].Visible = false;
        }
        else
        {
          if (ReferenceEquals(def, _navLinks[key]))
          {
            bFlag = true;
          }
        }
      }
      UpdateUI(sKey);
    }

    public void ShowLink(string sKey)
    {
      // Unlike RemoveLinksFrom and HideLinksAfter, an unknown key is ignored here instead of
      // throwing.
      if (_navLinks.Count > 0 && _navLinks.ContainsKey(sKey))
      {
        SingleBreadCrumbControl def = _navLinks[sKey];
        if (def != null)
        {
          def.Visible = true;
          UpdateUI(sKey);
        }
      }
    }
    #endregion

    #region private methods

    /// <summary>
    /// callback when a link is invoked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnBreadCrumbInvoked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      SingleBreadCrumbControl clickedCrumb = sender as SingleBreadCrumbControl;
      // A click on the current crumb does nothing and raises no event.
      if (Equals(clickedCrumb, _currentControl))
        return;

      UpdateUI(clickedCrumb.Name);
      //broadcast event
      if (NavigationObjectChanged != null)
      {
        // Tag holds the NavigationObject stored in CreateBreadCrumbs; the direction is always Back
        // here.
        NavigationEventArgs args = new NavigationEventArgs(clickedCrumb.Tag, NavigationDirection.Back);
        NavigationObjectChanged(clickedCrumb, args);
      }
    }
    /// <summary>
    /// Create link label
    /// </summary>
    /// <param name="sDisplayText"></param>
    private SingleBreadCrumbControl CreateLinkLabel(string sDisplayText, Point pt)
    {
      SingleBreadCrumbControl link = new SingleBreadCrumbControl();

      // New crumbs start in the current style with no clickable area; UpdateUI then sets the final
      // state.
      link.LinkControl.ForeColor = link.LinkControl.VisitedLinkColor;
      link.LinkControl.Text = sDisplayText;
      link.LinkControl.LinkArea = new LinkArea(0, 0);
      // This subscription is the only route by which clicks reach OnBreadCrumbInvoked.
      link.BreadCrumbInvoked += OnBreadCrumbInvoked;
      link.Location = pt;
      link.LinkControl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      return link;
    }

    #endregion


    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Layout manager whose container is this control; InitializeComponent sets it up with near
    /// alignment.
    /// </summary>
    private Syncfusion.Windows.Forms.Tools.FlowLayout flowLayout1;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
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
      this.components = new System.ComponentModel.Container();
      this.flowLayout1 = new Syncfusion.Windows.Forms.Tools.FlowLayout(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.flowLayout1)).BeginInit();
      this.SuspendLayout();
      // 
      // flowLayout1
      // 
      this.flowLayout1.Alignment = Syncfusion.Windows.Forms.Tools.FlowAlignment.Near;
      this.flowLayout1.ContainerControl = this;
      // 
      // BreadCrumbsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "BreadCrumbsControl";
      this.Size = new System.Drawing.Size(244, 25);
      ((System.ComponentModel.ISupportInitialize)(this.flowLayout1)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    #endregion 
  }
}
