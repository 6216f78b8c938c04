/*
 * Turns a TextBox into a numeric field. Key presses are filtered to digits, minus and the
 * culture's decimal separator, and the Up and Down arrows step Value by Increment. Validation runs
 * on losing focus, on Enter or through UpdateValue: it parses the text, clamps it to Minimum and
 * Maximum, stores it in Value and pushes it through a binding on Value. Text is formatted with
 * that binding's FormatString, else OverrideFormat, else plain ToString. The FormatString is
 * rebuilt from DecimalPlaces and Maximum when a binding is added or DecimalPlaces changes.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Globalization;

namespace IxtaTix.WindowsClient.Framework
{
    public class ApplicationNumericUpDown : TextBox, ISupportInitialize
    {
        private int decimalPlaces;
        private decimal dataValue;
        /// <summary>
        /// The most recently added binding on the Value property; null until one is added, which
        /// switches Text formatting to its FormatString.
        /// </summary>
        private Binding binding;
        private IContainer components;
        private decimal max = new decimal(9999);
        private decimal min = new decimal(-9999);
        private decimal increment = decimal.One;

        [DefaultValue(1)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Numeric settings")]
        public Decimal Increment
        {
            get { return increment; }
            set
            {
                increment = value;
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [Category("Numeric settings")]
        [DefaultValue(9999)]
        public Decimal Maximum
        {
            get { return max; }
            set
            {
                // Changing Maximum does not rebuild the binding format; that happens only when
                // DecimalPlaces changes or a binding is added.
                max = value;
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [Category("Numeric settings")]
        [DefaultValue(-9999)]
        public Decimal Minimum
        {
            get { return min; }
            set
            {
                min = value;
            }
        }
        


        [RefreshProperties(RefreshProperties.All)]
        [Category("Numeric settings")]
        [DefaultValue(0)]
        public Int32 DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                RefreshBinding();
            }
        }

        private static string DecimalSeperator
        {
            get
            {
                // Read on each key press from the current culture, so a culture whose separator is
                // a comma accepts ',' rather than '.'.
                return NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            }
        }

        [Bindable(true)]
        [Category("Numeric settings")]
        public Decimal Value
        {
            get { return dataValue; }
            set
            {
                // ValueChanged is raised only when the stored value actually differs; Text is
                // rewritten either way.
                bool valueChanged = dataValue != value;
                dataValue = value;
                if (binding != null)
                {
                    // Example: with FormatString "###0.0#", 12.5 shows as "12.5" and 3 as "3.0".
                    Text = dataValue.ToString(binding.FormatString);
                }
                else if(!String.IsNullOrEmpty(OverrideFormat))
                {
                    Text = dataValue.ToString(OverrideFormat);
                }
                else
                {
                    Text = dataValue.ToString();
                }
                if (valueChanged)
                {
                    OnNumericValueChanged(EventArgs.Empty);
                }
            }
        }
         
        [Category("Numeric settings")]
        public String OverrideFormat
        { get; set; }

        public event EventHandler ValueChanged;
        public ApplicationNumericUpDown()
            : base()
        {
            InitializeComponent();

            OverrideFormat = String.Empty;
            // Watching the binding collection lets the control pick up a binding added after
            // construction, such as by designer or form code.
            this.DataBindings.CollectionChanged += new CollectionChangeEventHandler(DataBindings_CollectionChanged);
        }
        void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
                var newBinding = e.Element as Binding;
                // Bindings to other properties are ignored but still trigger a refresh of the
                // current Value binding's format.
                if (newBinding != null && newBinding.PropertyName == "Value")
                {
                    binding = newBinding;
                }

                RefreshBinding();
            }
        }
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Enter commits the typed value immediately by running the validation logic without
            // moving focus; the Validating event is not raised on this path.
            if (e.KeyCode == Keys.Enter)
                OnValidated(e);
        }
        private void RefreshBinding()
        {
            var format = GetFormat();
            if (binding != null)
            {
                // OverrideFormat wins over the computed format when set.
                binding.FormatString = String.IsNullOrEmpty(OverrideFormat) ? format : OverrideFormat;
            }

        }
        /// <summary>
        /// Builds a format with at least one integer digit, one forced decimal when DecimalPlaces
        /// &gt; 0, and up to DecimalPlaces decimals in total, prefixed with optional digits for the
        /// rest of Maximum's length. Example: DecimalPlaces 2 and Maximum 9999 give "0.0#", then
        /// "###0.0#"; DecimalPlaces 0 gives "###0".
        /// </summary>
        public string GetFormat()
        {
            var format = "0";
            if (decimalPlaces > 0)
            {
                format = "0.0";

            }
            if (decimalPlaces > 1)
            {
                format = format + new string('#', decimalPlaces - 1);
            }




            if (max.ToString().Length > 1)
            {
                format = new string('#', max.ToString().Length - 1) + format;
            }



            return format;
        }

        protected override void OnValidated(EventArgs e)
        {
            // Hidden controls skip validation entirely, including the base call, so the Validated
            // event is not raised for them.
            if (!Visible)
                return;
            //do any parsing
            decimal returnValue;


            if (String.IsNullOrEmpty(this.Text) ||
                      !decimal.TryParse(this.Text, out returnValue))
            {
                // Empty or unparsable text becomes 0; for example, "abc" is validated as zero.
                this.Text = "0";
            }

            returnValue = System.Convert.ToDecimal(this.Text);

            //are we within the boundaries
            if (returnValue > Maximum)
            {
                // Example: with Maximum 9999, typing 12000 stores 9999. Value's setter rewrites
                // Text and WriteValue pushes the value into the data source. ValueChanged can fire
                // twice, once from the setter and once here.
                returnValue = max;
                Value = max;
                if (binding != null)
                {
                    //force value update in the control
                    binding.WriteValue();

                }
                OnNumericValueChanged(e);
            }
            // Checked after the Maximum branch, so a value reset there is still compared against
            // Minimum.
            if (returnValue < min)
            {
                returnValue = min;
                Value = min;
                if (binding != null)
                {
                    //force value update in the control
                    binding.WriteValue();
                }
                OnNumericValueChanged(e);
            }
            // After clamping, dataValue already equals returnValue, so this branch runs only for
            // an in-range value that differs from the stored one.
            if (!returnValue.Equals(dataValue))
            {
                // Text parsed successfully above, so re-reading it yields the same value.
                returnValue = System.Convert.ToDecimal(this.Text);
                Value = returnValue;
                if (binding != null)
                {
                    //force value update in the control
                    binding.WriteValue();
                }
                OnNumericValueChanged(e);
            }

            //In case the format displays an empty value enforce it to
            if (binding != null) this.Text = returnValue.ToString(binding.FormatString);
            // The base call raises Validated after Value and the bound source have been updated.
            base.OnValidated(e);
        }

         

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.SelectAll();
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e == null)
                return;
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Up)
            {
                // Arrow steps are not clamped; a value outside Minimum or Maximum is corrected
                // only at the next validation.
                Value += increment;
            }
            else if (e.KeyCode == Keys.Down)
            {
                Value -= increment;
            }
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e == null)
                return;

            base.OnKeyPress(e);
            // Backspace (char 8), minus and the decimal separator pass unchecked, so they can land
            // anywhere in the text; the parse in OnValidated then turns malformed text into 0.
            if (e.KeyChar == 8)
                return;
            if (e.KeyChar == '-')
                return;
            if (e.KeyChar.ToString() == DecimalSeperator)
                return;
            // Any other character that is not a digit is dropped by marking it handled.
            if (!Regex.IsMatch(e.KeyChar.ToString(), @"\d+"))
            {
                e.Handled = true;
                return;
            }

        }
        protected void OnNumericValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        #region ISupportInitialize Members

        /// <summary>
        /// The empty implementations satisfy ISupportInitialize, so designer code calling BeginInit
        /// and EndInit has nothing to defer.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        #endregion

        /// <summary>
        /// Runs the same parse, clamp and write-back as validation, for callers that need the typed
        /// text committed without a focus change.
        /// </summary>
        public void UpdateValue()
        {
            OnValidated(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
