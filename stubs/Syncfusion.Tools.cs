// Stand-in for the grid vendor's tool controls: a panel painted with a brush, the toolbar, the tooltip with
// header, body and footer, and a layout component that flows a container's children from left to right.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>A panel whose background is painted with a BrushInfo.</summary>
    public class GradientPanel : Panel, ISupportInitialize
    {
        private BrushInfo _backgroundColor = new BrushInfo();
        private Border3DStyle _border3DStyle = Border3DStyle.Flat;
        private Color _borderColor = Color.Black;

        public BrushInfo BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value ?? new BrushInfo(); Invalidate(); }
        }

        public Border3DStyle Border3DStyle
        {
            get { return _border3DStyle; }
            set { _border3DStyle = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(false);
        }

        /// <summary>
        /// This stub fills only with the solid BrushInfo.BackColor, so gradient brush styles are
        /// not painted, and Border3DStyle and BorderColor are stored but never drawn. The vendor's
        /// GradientPanel paints the full BrushInfo and draws its border.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Color color = _backgroundColor.BackColor;
            if (color.IsEmpty || color.A == 0)
            {
                base.OnPaintBackground(e);
                return;
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }

    /// <summary>The toolbar; the extra properties are the designer's appearance settings.</summary>
    public class ToolStripEx : ToolStrip
    {
        public enum ColorScheme { Blue, Silver, Black }

        public enum ToolStripExState { Normal, Collapsed }

        /// <summary>
        /// In this stub these appearance properties are only stored and change nothing on screen.
        /// The vendor's ToolStripEx uses them to render its color scheme, caption and collapsed
        /// state.
        /// </summary>
        public Image CollapsedDropDownButtonImage { get; set; }

        public string CollapsedDropDownButtonText { get; set; }

        public Image Image { get; set; }

        public ColorScheme OfficeColorScheme { get; set; }

        public bool ShowCaption { get; set; }

        public ToolStripExState State { get; set; }
    }

    /// <summary>One part (header, body or footer) of a tooltip.</summary>
    public class ToolTipPart
    {
        private Font _font = Control.DefaultFont;

        public string Text { get; set; }

        public Font Font
        {
            get { return _font; }
            set { _font = value ?? Control.DefaultFont; }
        }
    }

    public class ToolTipInfo
    {
        public ToolTipInfo()
        {
            Header = new ToolTipPart();
            Body = new ToolTipPart();
            Footer = new ToolTipPart();
        }

        public ToolTipPart Header { get; private set; }

        public ToolTipPart Body { get; private set; }

        public ToolTipPart Footer { get; private set; }
    }

    /// <summary>Shows a tooltip with header, body and footer while the mouse hovers a toolbar item.</summary>
    public class SuperToolTip : Component
    {
        public enum FadingType { System, None }

        private const int Margin = 4;
        private readonly Dictionary<ToolStripItem, ToolTipInfo> _infos = new Dictionary<ToolStripItem, ToolTipInfo>();
        private readonly ToolTip _tip = new ToolTip();
        private FadingType _fading = FadingType.System;
        private ToolTipInfo _shown;
        private Control _shownOn;

        public SuperToolTip(Control parentControl)
        {
            _tip.OwnerDraw = true;
            _tip.Popup += OnPopup;
            _tip.Draw += OnDraw;
        }

        public FadingType UseFading
        {
            get { return _fading; }
            set { _fading = value; _tip.UseFading = value != FadingType.None; }
        }

        public void SetToolTip(ToolStripItem item, ToolTipInfo info)
        {
            if (item == null)
            {
                return;
            }
            if (info == null)
            {
                if (_infos.Remove(item))
                {
                    item.MouseHover -= OnItemHover;
                    item.MouseLeave -= OnItemLeave;
                    item.MouseDown -= OnItemLeave;
                }
                return;
            }
            if (!_infos.ContainsKey(item))
            {
                item.MouseHover += OnItemHover;
                item.MouseLeave += OnItemLeave;
                item.MouseDown += OnItemLeave;
            }
            _infos[item] = info;
        }

        public ToolTipInfo GetToolTip(ToolStripItem item)
        {
            ToolTipInfo info;
            return item != null && _infos.TryGetValue(item, out info) ? info : null;
        }

        private static IEnumerable<ToolTipPart> Parts(ToolTipInfo info)
        {
            foreach (ToolTipPart part in new[] { info.Header, info.Body, info.Footer })
            {
                if (!string.IsNullOrEmpty(part.Text) && part.Text.Trim().Length > 0)
                {
                    yield return part;
                }
            }
        }

        private static string PlainText(ToolTipInfo info)
        {
            List<string> lines = new List<string>();
            foreach (ToolTipPart part in Parts(info))
            {
                lines.Add(part.Text.Trim());
            }
            return string.Join(Environment.NewLine, lines.ToArray());
        }

        private void OnItemHover(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            ToolTipInfo info = GetToolTip(item);
            Control owner = item.GetCurrentParent() ?? item.Owner;
            string text = info == null ? string.Empty : PlainText(info);
            if (owner == null || text.Length == 0)
            {
                return;
            }
            _shown = info;
            _shownOn = owner;
            _tip.Show(text, owner, item.Bounds.Left, item.Bounds.Bottom + 2);
        }

        private void OnItemLeave(object sender, EventArgs e)
        {
            if (_shownOn != null)
            {
                _tip.Hide(_shownOn);
                _shownOn = null;
            }
        }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            if (_shown == null)
            {
                return;
            }
            Size size = new Size(0, Margin);
            foreach (ToolTipPart part in Parts(_shown))
            {
                Size s = TextRenderer.MeasureText(part.Text.Trim(), part.Font);
                size = new Size(Math.Max(size.Width, s.Width), size.Height + s.Height + Margin);
            }
            e.ToolTipSize = new Size(size.Width + 2 * Margin, size.Height);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            if (_shown == null)
            {
                e.DrawText();
                return;
            }
            int y = e.Bounds.Top + Margin;
            foreach (ToolTipPart part in Parts(_shown))
            {
                string text = part.Text.Trim();
                Size s = TextRenderer.MeasureText(text, part.Font);
                TextRenderer.DrawText(e.Graphics, text, part.Font, new Point(e.Bounds.Left + Margin, y), SystemColors.InfoText);
                y += s.Height + Margin;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public enum FlowAlignment { Near, Center, Far }

    /// <summary>Lays the children of its container out from left to right; hidden children take no room.</summary>
    public class FlowLayout : Component, ISupportInitialize
    {
        private Control _container;
        private FlowAlignment _alignment = FlowAlignment.Near;
        private bool _initializing;
        private bool _laying;

        public FlowLayout(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public FlowAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; LayoutChildren(); }
        }

        public Control ContainerControl
        {
            get { return _container; }
            set
            {
                if (_container == value)
                {
                    return;
                }
                if (_container != null)
                {
                    _container.ControlAdded -= OnControlAdded;
                    _container.ControlRemoved -= OnControlRemoved;
                    _container.Layout -= OnContainerLayout;
                    _container.VisibleChanged -= OnChildVisibleChanged;
                    foreach (Control child in _container.Controls)
                    {
                        child.VisibleChanged -= OnChildVisibleChanged;
                    }
                }
                _container = value;
                if (_container != null)
                {
                    _container.ControlAdded += OnControlAdded;
                    _container.ControlRemoved += OnControlRemoved;
                    _container.Layout += OnContainerLayout;
                    _container.VisibleChanged += OnChildVisibleChanged;
                    foreach (Control child in _container.Controls)
                    {
                        child.VisibleChanged += OnChildVisibleChanged;
                    }
                }
                LayoutChildren();
            }
        }

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            _initializing = false;
            LayoutChildren();
        }

        /// <summary>Places the visible children side by side in their order in the container.</summary>
        public void LayoutChildren()
        {
            // A child's Visible reads false while its container is not shown; lay out once it is.
            if (_container == null || _initializing || _laying || !_container.Visible)
            {
                return;
            }
            _laying = true;
            try
            {
                Padding pad = _container.Padding;
                int total = 0;
                foreach (Control child in _container.Controls)
                {
                    if (child.Visible)
                    {
                        total += child.Width;
                    }
                }
                int room = _container.ClientSize.Width - pad.Horizontal;
                int x = pad.Left;
                if (_alignment == FlowAlignment.Center)
                {
                    x += Math.Max(0, (room - total) / 2);
                }
                else if (_alignment == FlowAlignment.Far)
                {
                    x += Math.Max(0, room - total);
                }
                // This stub places every visible child on a single row at the top padding, with no
                // gap between children and no wrapping, so children past the right edge are
                // clipped. The vendor's FlowLayout wraps onto further rows and spaces children by
                // its gap settings.
                foreach (Control child in _container.Controls)
                {
                    if (child.Visible)
                    {
                        child.Location = new Point(x, pad.Top);
                        x += child.Width;
                    }
                }
            }
            finally
            {
                _laying = false;
            }
        }

        private void OnControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.VisibleChanged += OnChildVisibleChanged;
            LayoutChildren();
        }

        private void OnControlRemoved(object sender, ControlEventArgs e)
        {
            e.Control.VisibleChanged -= OnChildVisibleChanged;
            LayoutChildren();
        }

        private void OnContainerLayout(object sender, LayoutEventArgs e)
        {
            LayoutChildren();
        }

        private void OnChildVisibleChanged(object sender, EventArgs e)
        {
            LayoutChildren();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ContainerControl = null;
            }
            base.Dispose(disposing);
        }
    }
}
