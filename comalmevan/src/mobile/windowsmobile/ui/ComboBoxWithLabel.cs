/*
 * A labelled drop-down control: a Label and a ComboBox side by side in one UserControl, exposed
 * through the IChoiceBox, ILabel, IFocusable and IVisibility interfaces. The constructor builds
 * both child controls, then obtains a platform wrapper around the combo box, and every IChoiceBox
 * call is passed straight to that wrapper. Label text and colour go to the label, focus goes to
 * the combo box, and visibility applies to the whole control. Each time the control gets a parent,
 * it resizes itself to follow the parent's width.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using com.almevan.mobile.ui;
using System.Drawing;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class ComboBoxWithLabel : UserControl, IChoiceBox, IFocusable, ILabel, IVisibility
    {
        /*
         * Constants
         */
        public const int INSET_X = 10;
        public const int INSET_Y = 10;
        public const int LABEL_HEIGHT = 20;
        public const int VIEW_HEIGHT = 22;

        /*
         * Fields
         */
        private IContainer components;

        /*
         * Properties
         */
        public Label label
        {
            get { return _label; }
        }

        public ComboBox comboBox
        {
            get { return _comboBox; }
        }

        public IChoiceBox cbWrapper
        {
            get { return _cbWrapper; }
        }

        public Size preferredSize
        {
            get { return _preferredSize; }
        }

        /// <summary>
        /// Backing fields are set once, in InitializeComponent and the constructor, and are only
        /// read afterwards.
        /// </summary>
        private Label _label;
        private ComboBox _comboBox;
        private IChoiceBox _cbWrapper;
        private Size _preferredSize;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SuspendLayout and ResumeLayout(false) stop layout from running while the children are
        /// placed. AutoScaleMode.Dpi with 96F dimensions scales these pixel values on screens with
        /// another DPI. The label spans x 0–70 and the combo box spans x 76–220, which matches the
        /// 220-pixel control width.
        /// </summary>
        private void InitializeComponent()
        {
            this._label = new System.Windows.Forms.Label();
            this._comboBox = new System.Windows.Forms.ComboBox();
            base.SuspendLayout();
            // 
            // label
            // 
            this._label.Location = new System.Drawing.Point(0, 0);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(70, LABEL_HEIGHT);
            // 
            // comboBox
            // 
            this._comboBox.Location = new System.Drawing.Point(76, 0);
            this._comboBox.Name = "_comboBox";
            this._comboBox.Size = new System.Drawing.Size(144, 22);
            this._comboBox.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._comboBox);
            this.Controls.Add(this._label);
            this.Name = "ComboBoxWithLabel";
            this.Size = new System.Drawing.Size(220, VIEW_HEIGHT);
            base.ResumeLayout(false);

        }

        /*
         * Constructors
         */
        public ComboBoxWithLabel(string labelText)
        {
            // Must run first, because the wrapper on the next lines needs _comboBox to exist.
            InitializeComponent();
            _label.Text = labelText;
            // All item, selection and enabled-state calls below go through this wrapper rather
            // than touching _comboBox directly.
            _cbWrapper = (IChoiceBox) Factory.wrap(EcPlatform.WINDOWS_MOBILE, typeof(IChoiceBox), _comboBox);

            // The handler ignores being detached (Parent null); otherwise it recomputes the size
            // on every re-parenting.
            this.ParentChanged += new System.EventHandler((object sender, System.EventArgs e) => {
                 if (Parent == null)
                 {
                     return;
                 }
                 // The width is the parent's width minus LABEL_HEIGHT, and the height is the combo
                 // box's own height. For example, a parent 240 wide with the combo at its initial
                 // 22 gives 220×22.
                 this._preferredSize = new Size(Parent.Bounds.Width - LABEL_HEIGHT, _comboBox.Bounds.Height);
                 this.Size = _preferredSize;
            });
        }

        /*
         * IChoiceBox overrides
         */
        public void insert(int index, string text, Object obj)
        {
            _cbWrapper.insert(index, text, obj);
        }

        public void insert(int index, Object obj)
        {
            _cbWrapper.insert(index, obj);
        }

        public int append(string text, Object obj)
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

        public string getSelectedString()
        {
            return _cbWrapper.getSelectedString();
        }

        public Object getObject(int index)
        {
            return _cbWrapper.getObject(index);
        }

        public string getString(int index)
        {
            return _cbWrapper.getString(index);
        }

        /// <summary>
        /// The enabled state is the combo box's state, as reported by the wrapper, not the state of
        /// the whole control.
        /// </summary>
        public bool isEnabled()
        {
            return _cbWrapper.isEnabled();
        }

        public void setEnabled(bool bEnabled)
        {
            _cbWrapper.setEnabled(bEnabled);
        }

        public void setSelectedIndex(int index)
        {
            _cbWrapper.setSelectedIndex(index);
        }

        public int size()
        {
            return _cbWrapper.size();
        }

        /*
         * ILabel overrides
         */

        public string getText()
        {
            // Callers get an empty string instead of null when the label has no text.
            if (_label.Text != null)
            {
                return _label.Text;
            }
            return "";
        }

        public void setText(string text)
        {
            _label.Text = text;
        }

        public void setTextColor(int color)
        {
            // The int colour is converted by getColor before it is applied to the label only.
            _label.ForeColor = EcMobileWindowsMobile.getColor(color);
        }

        /*
         * IFocusable overrides
         */
        public bool requestFocus()
        {
            // Focus goes to the inner combo box so that keyboard input reaches the list. The
            // result is whatever Focus reports.
            return _comboBox.Focus();
        }

        /*
         * IVisibility overrides
         */
        public bool isVisible()
        {
            // Visibility covers the label and combo box together, because it is the UserControl's
            // own flag.
            return Visible;
        }

        public void setVisible(bool bVisible)
        {
            Visible = bVisible;
        }

        private void ComboBoxWithLabel_ParentChanged(object sender, System.EventArgs e)
        {
            if (Parent == null)
            {
                return;
            }
            _preferredSize = new Size(Parent.Bounds.Width - ComboBoxWithLabel.LABEL_HEIGHT, _comboBox.Bounds.Height);
            Size = _preferredSize;
        }
    }
}
