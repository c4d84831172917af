/*
 * Windows Mobile control that stacks a caption label over a drop-down list, with a spare button in
 * the top-right corner that stays hidden and disabled unless useButton is set. All list operations
 * pass through an IChoiceBox wrapper that Factory.wrap builds around the inner ComboBox, while the
 * label backs the ILabel text methods. When the control gets a parent, it widens itself and both
 * children to fit the parent's client area.
 */
using System;
using com.almevan.mobile.ui;
using System.Windows.Forms;
using System.Drawing;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class ComboBoxWithLabelAbove : UserControl, IChoiceBox, IFocusable, ILabel, IVisibility
    {
        /// <summary>
        /// Wrapper over _comboBox; every IChoiceBox call on this control is forwarded here.
        /// </summary>
        private IChoiceBox _cbWrapper;
        private Size _preferredSize;
        private System.ComponentModel.IContainer components;
        private Label _label;
        private ComboBox _comboBox;
        private Button _button;
        public Label label
        {
            get
            {
                return _label;
            }
        }
        public Button button
        {
            get
            {
                return _button;
            }
        }
        /// <summary>
        /// Gates the button: setEnabled and setVisible pass their value to it only while this is
        /// true, and otherwise force it disabled or hidden.
        /// </summary>
        public bool useButton { get; set; }
        public ComboBox comboBox
        {
            get
            {
                return _comboBox;
            }
        }
        public IChoiceBox cbWrapper
        {
            get
            {
                return _cbWrapper;
            }
        }
        public Size preferredSize
        {
            get
            {
                return _preferredSize;
            }
        }
        public ComboBoxWithLabelAbove(String labelText)
        {
            InitializeComponent();
            _label.Text = labelText;
            useButton = false;
            _button.Text = "";
            _button.Enabled = false;
            _button.Visible = false;           
            _cbWrapper = (IChoiceBox)Factory.wrap(EcPlatform.WINDOWS_MOBILE, typeof(IChoiceBox), _comboBox);
            // Runs on each parent change. The width becomes the parent's client width minus 20
            // (240 gives 220), and the height stays at the current bounds height. The label and
            // combo box are stretched to that width, and the right-anchored button follows the
            // right edge.
            ParentChanged += delegate(object sender, EventArgs e) {
                _preferredSize = new Size(Parent.ClientSize.Width - 20, Bounds.Height);
                _label.Size = new Size(_preferredSize.Width, _label.Size.Height);
                _comboBox.Size = new Size(_preferredSize.Width, _comboBox.Size.Height);
                Size = _preferredSize;
            };
        }
        public void insert(int index, String text, Object obj)
        {
            _cbWrapper.insert(index, text, obj);
        }
        public void insert(int index, Object obj)
        {
            _cbWrapper.insert(index, obj);
        }
        public int append(String text, Object obj)
        {
            return _cbWrapper.append(text, obj);
        }
        public int append(Object obj)
        {
            return _cbWrapper.append(obj);
        }
        public void delete(int index)
        {
            _cbWrapper.delete(index);
        }
        public void deleteAll()
        {
            _cbWrapper.deleteAll();
        }
        public int getSelectedIndex()
        {
            return _cbWrapper.getSelectedIndex();
        }
        public Object getSelectedObject()
        {
            return _cbWrapper.getSelectedObject();
        }
        public String getSelectedString()
        {
            return _cbWrapper.getSelectedString();
        }
        public Object getObject(int index)
        {
            return _cbWrapper.getObject(index);
        }
        public String getString(int index)
        {
            return _cbWrapper.getString(index);
        }
        public bool isEnabled()
        {
            return _cbWrapper.isEnabled();
        }
        public void setEnabled(bool bEnabled)
        {
            _cbWrapper.setEnabled(bEnabled);
            _button.Enabled = useButton ? bEnabled : false;
        }
        public void setSelectedIndex(int index)
        {
            _cbWrapper.setSelectedIndex(index);
        }
        public int size()
        {
            return _cbWrapper.size();
        }
        public String getText()
		{
			return _label.Text != null ? _label.Text : "";
		}
        public void setText(String text)
		{
			_label.Text = text;
		}
        public void setTextColor(int color)
		{
			_label.ForeColor = EcMobileWindowsMobile.getColor(color);
		}
        /// <summary>
        /// Focus goes to the inner combo box, not the user control; the result tells whether it
        /// took focus.
        /// </summary>
        public bool requestFocus()
		{
			return _comboBox.Focus();
		}	
        public bool isVisible()
		{
			return base.Visible;
		}
        public void setVisible(bool bVisible)
		{
			base.Visible = bVisible;
            _button.Visible = useButton ? bVisible : false;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Default layout: the label is 18 px tall at the top and the combo box is 22 px tall at y
        /// 19, so the control is 41 px high. The 72 px button at x 148 ends at the 220 px right
        /// edge and sits on the label row.
        /// </summary>
        private void InitializeComponent()
        {
            _label = new Label();
            _comboBox = new ComboBox();
            _button = new Button();
            SuspendLayout();
            _label.BackColor = Color.Transparent;
            _label.Location = new Point(0, 0);
            _label.Name = "_label";
            _label.Size = new Size(220, 18);
            _comboBox.Location = new Point(0, 19);
            _comboBox.Name = "_comboBox";
            _comboBox.Size = new Size(220, 22);
            _comboBox.TabIndex = 1;
            _button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _button.Enabled = false;
            _button.Location = new Point(148, 0);
            _button.Name = "_button";
            _button.Size = new Size(72, 24);
            _button.TabIndex = 3;
            _button.Visible = false;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.Transparent;
            Controls.Add(_button);
            Controls.Add(_comboBox);
            Controls.Add(_label);
            Name = "ComboBoxWithLabelAbove";
            Size = new Size(220, 41);
            ResumeLayout(false);
        }
    }
}
