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

    /// <summary>Back and forward buttons over a history of objects.</summary>
    public class NavigationControls : UserControl
    {
        private readonly List<object> _history = new List<object>();
        private int _position = -1;

        public NavigationControls()
        {
            BackButton = MakeButton("<", "Back", 0);
            ForwardButton = MakeButton(">", "Forward", 22);
            BackButton.Click += OnBackClick;
            ForwardButton.Click += OnForwardClick;
            Controls.Add(BackButton);
            Controls.Add(ForwardButton);
            Size = new System.Drawing.Size(44, 18);
            UpdateButtons();
        }

        /// <summary>Raised when a button moves the position, with the object moved to and the direction.</summary>
        public event EventHandler<NavigationEventArgs> NavigationObjectChanged;

        public Button BackButton { get; private set; }

        public Button ForwardButton { get; private set; }

        /// <summary>Appends the object after the current position (dropping what lay ahead) and makes it current.</summary>
        public void SetNavigationObject(object navigationObject)
        {
            if (_position + 1 < _history.Count)
            {
                _history.RemoveRange(_position + 1, _history.Count - _position - 1);
            }
            _history.Add(navigationObject);
            _position = _history.Count - 1;
            UpdateButtons();
        }

        /// <summary>Makes the object current; string.Empty or an object not in the history turns both buttons off.</summary>
        public void UpdateUI(object navigationObject)
        {
            _position = navigationObject is string && (string)navigationObject == string.Empty ? -1 : _history.IndexOf(navigationObject);
            UpdateButtons();
        }

        /// <summary>Drops the object and every object after it.</summary>
        public void RemoveNavigationObjectsFrom(object navigationObject)
        {
            int index = _history.IndexOf(navigationObject);
            if (index < 0)
            {
                return;
            }
            _history.RemoveRange(index, _history.Count - index);
            if (_position >= _history.Count)
            {
                _position = _history.Count - 1;
            }
            UpdateButtons();
        }

        private Button MakeButton(string text, string name, int x)
        {
            Button button = new Button();
            button.Text = text;
            button.Name = name;
            button.Font = new System.Drawing.Font(Font.FontFamily, 6f);
            button.Padding = Padding.Empty;
            button.Margin = Padding.Empty;
            button.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            button.Bounds = new System.Drawing.Rectangle(x, 0, 22, 18);
            return button;
        }

        private void UpdateButtons()
        {
            BackButton.Enabled = _position > 0;
            ForwardButton.Enabled = _position >= 0 && _position < _history.Count - 1;
        }

        private void Step(int step, NavigationDirection direction)
        {
            int target = _position + step;
            if (_position < 0 || target < 0 || target >= _history.Count)
            {
                return;
            }
            _position = target;
            UpdateButtons();
            if (NavigationObjectChanged != null)
            {
                NavigationObjectChanged(this, new NavigationEventArgs(_history[_position], direction));
            }
        }

        private void OnBackClick(object sender, EventArgs e)
        {
            Step(-1, NavigationDirection.Back);
        }

        private void OnForwardClick(object sender, EventArgs e)
        {
            Step(1, NavigationDirection.Forward);
        }
    }
}
