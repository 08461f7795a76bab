/*
 * Carries event data made of a string-to-string criteria collection, a display string for that
 * criteria and the current DMC name. Every property is a plain get/set over its field with no
 * validation, and all start as null because the constructor sets nothing.
 */
using System;
using System.Collections.Generic;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Displays Criteria
    /// </summary>
    public class CriteriaDisplayEventArgs : EventArgs
    {
        private string _displayString;
        /// <summary>
        /// Holds whatever dictionary the setter receives, and the getter returns that same
        /// instance, so changes made through it are seen by every holder.
        /// </summary>
        private Dictionary<string, string> _criteriaCollection;
        private string _dmcName;

        /// <summary>
        /// Constuctor
        /// </summary>
        public CriteriaDisplayEventArgs()
        {
        }  

        /// <summary>
        /// Current DMC Name 
        /// </summary>
        public string CurrentDmcName
        {
            get
            {
                return _dmcName;
            }
            set
            {
                _dmcName = value;
            }
        }

        /// <summary>
        /// Criteria 
        /// </summary>
        public Dictionary<string, string> CriteriaCollection
        {
            get
            {
                return _criteriaCollection;
            }
            set
            {
                _criteriaCollection = value;
            }
        }

        /// <summary>
        /// Display String for the Criteria
        /// </summary>
        public string CriteriaDisplayString
        {
            get
            {
                return _displayString;
            }
            set
            {
                _displayString = value;
            }
        }
    }
}
