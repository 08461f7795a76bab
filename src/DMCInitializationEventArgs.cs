using System;
using Sage.AOF;
using Sage.Data.MetaData;
using Sage.Formatting;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// The parameter data for the <see cref="DataMaintenanceControlFrame.RequiredInformationToInitializeDMC"/> event.
    /// </summary>
    public class DMCInitializationEventArgs : EventArgs
    {
        private TaskSession _taskSession;
        private IMetaDataLoader _metadataLoader;
        private IStringFormatter _formatter;
        private string _dmcName;
        private string _dmcNameOld;

        /// <summary>
        /// Constructur
        /// </summary>
        /// <param name="sOldId">Previous DMC ID. </param>
        /// <param name="sNewId">Current DMC ID. </param>
        public DMCInitializationEventArgs(string sOldId, string sNewId)
        {
            _dmcNameOld = sOldId;
            _dmcName = sNewId;
        }

        /// <summary>
        /// Gets the current DMC ID
        /// </summary>
        /// <value>
        /// The current DMC ID.
        /// </value>
        public string CurrentDmcId
        {
            get
            {
                return _dmcName;
            }
        }

        /// <summary>
        /// Gets the Previous DMC ID.
        /// </summary>
        /// <value>
        /// The Previous DMC ID.
        /// </value>
        public string PreviousDmcId
        {
            get
            {
                return _dmcNameOld;
            }
        }

        /// <summary>
        /// Gets or sets the task session.
        /// </summary>
        /// <value>
        /// The task session.
        /// </value>
        public TaskSession TaskSession
        {
            get
            {
                return _taskSession;
            }
            set
            {
                _taskSession = value;
            }
        }

        /// <summary>
        /// Gets or sets the meta data loader instance.
        /// </summary>
        /// <value>
        /// The meta data loader instance.
        /// </value>
        public IMetaDataLoader MetaDataLoaderInstance
        {
            get
            {
                return _metadataLoader;
            }
            set
            {
                _metadataLoader = value;
            }
        }

        /// <summary>
        /// Gets or sets the string formatter.
        /// </summary>
        /// <value>
        /// The string formatter.
        /// </value>
        public IStringFormatter StringFormatter
        {
            get
            {
                return _formatter;
            }
            set
            {
                _formatter = value;
            }
        }
    }
}
