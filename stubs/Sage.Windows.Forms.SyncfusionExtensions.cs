// Stand-in for the host framework's grid and tool extensions (Sage.Windows.Forms.SyncfusionExtensions):
// the navigation direction, its event data, and the back/forward buttons over a history of objects.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sage.Windows.Forms.SyncfusionExtensions
{
    public enum NavigationDirection { Back, Forward, ResetStartPosition, Previous, Next, ResetEndPosition }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object navigatedToObject, NavigationDirection direction)
        {
            NavigatedToObject = navigatedToObject;
            DirectionOfNavigation = direction;
        }

        public object NavigatedToObject { get; private set; }

        public NavigationDirection DirectionOfNavigation { get; private set; }
    }

    // NavigationControls follows here.
}
