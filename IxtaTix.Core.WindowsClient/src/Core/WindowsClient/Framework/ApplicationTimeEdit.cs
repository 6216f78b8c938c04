/*
 * A fixed-size user control that edits a duration as hours, minutes and seconds in three numeric
 * spinners, and exposes the total as the bindable TimeInSeconds. Setting the property splits the
 * value across the spinners while isBinding is raised, so their shared ValueChanged handler
 * ignores those writes. User edits flow the other way: the handler recombines the spinners into
 * seconds, writes the total to any TimeInSeconds binding and raises TimeInSecondsChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaTix.Core.WindowsClient.Framework
{
    public class ApplicationTimeEdit : UserControl
    {
        public event EventHandler<EventArgs> TimeInSecondsChanged;

        int timeInSeconds = 0;
        /// <summary>
        /// True only while the TimeInSeconds setter is writing the spinners, so the handler does
        /// not treat those writes as user edits.
        /// </summary>
        bool isBinding = false;

        private System.ComponentModel.IContainer components = null;
        private IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown applicationNumericUpDownHours;
        private IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown applicationNumericUpDownSeconds;
        private IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown applicationNumericUpDownMinutes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        
        [Bindable(BindableSupport.Yes)]
        public int TimeInSeconds
        {
            get
            {
                return timeInSeconds;
            }
            set
            {
                isBinding = true;
                timeInSeconds = value;
                // TimeSpan splits the total. For example, 3725 seconds gives 1 hour, 2 minutes and
                // 5 seconds. Hours is the hour-of-day part, 0 to 23, which matches the hour
                // spinner's maximum.
                var span = TimeSpan.FromSeconds(value);
                applicationNumericUpDownHours.Value = span.Hours;
                applicationNumericUpDownMinutes.Value = span.Minutes;
                applicationNumericUpDownSeconds.Value = span.Seconds;
                isBinding = false;
            }
        }

        public ApplicationTimeEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all three spinners. For example, spinners at 1, 2 and 5 give 1*3600 + 2*60 + 5
        /// = 3725.
        /// </summary>
        private void applicationNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (isBinding)
            {
                return;
            }
            var secondsInTotal =Decimal.ToInt32(applicationNumericUpDownHours.Value) * 3600 +
            Decimal.ToInt32(applicationNumericUpDownMinutes.Value) * 60 +
            Decimal.ToInt32(applicationNumericUpDownSeconds.Value);
            // Only a real change is stored, written to the binding and announced. The event
            // receives the spinner's own EventArgs.
            if (secondsInTotal != timeInSeconds)
            {
                timeInSeconds = secondsInTotal;
                // WriteValue pushes the new total to the data source at once instead of waiting
                // for validation to commit it.
                foreach (Binding binding in DataBindings)
                {
                    if (binding.PropertyName == "TimeInSeconds")
                    {
                        binding.WriteValue();
                    }
                }
                if (TimeInSecondsChanged != null)
                {
                    TimeInSecondsChanged(this, e);
                }
            }
        }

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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.applicationNumericUpDownSeconds = new IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown();
            this.applicationNumericUpDownMinutes = new IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown();
            this.applicationNumericUpDownHours = new IxtaTix.WindowsClient.Framework.ApplicationNumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDownSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDownMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDownHours)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(25, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = ":";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.Location = new System.Drawing.Point(60, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = ":";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // applicationNumericUpDownSeconds
            // 
            this.applicationNumericUpDownSeconds.Dock = System.Windows.Forms.DockStyle.Left;
            this.applicationNumericUpDownSeconds.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.applicationNumericUpDownSeconds.Location = new System.Drawing.Point(70, 0);
            this.applicationNumericUpDownSeconds.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.applicationNumericUpDownSeconds.MaxLength = 2;
            this.applicationNumericUpDownSeconds.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.applicationNumericUpDownSeconds.Name = "applicationNumericUpDownSeconds";
            this.applicationNumericUpDownSeconds.OverrideFormat = "00";
            this.applicationNumericUpDownSeconds.Size = new System.Drawing.Size(25, 20);
            this.applicationNumericUpDownSeconds.TabIndex = 2;
            this.applicationNumericUpDownSeconds.Text = "00";
            this.applicationNumericUpDownSeconds.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.applicationNumericUpDownSeconds.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.applicationNumericUpDownSeconds.ValueChanged += new System.EventHandler(this.applicationNumericUpDown_ValueChanged);
            // 
            // applicationNumericUpDownMinutes
            // 
            this.applicationNumericUpDownMinutes.Dock = System.Windows.Forms.DockStyle.Left;
            this.applicationNumericUpDownMinutes.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.applicationNumericUpDownMinutes.Location = new System.Drawing.Point(35, 0);
            this.applicationNumericUpDownMinutes.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.applicationNumericUpDownMinutes.MaxLength = 2;
            this.applicationNumericUpDownMinutes.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.applicationNumericUpDownMinutes.Name = "applicationNumericUpDownMinutes";
            this.applicationNumericUpDownMinutes.OverrideFormat = "00";
            this.applicationNumericUpDownMinutes.Size = new System.Drawing.Size(25, 20);
            this.applicationNumericUpDownMinutes.TabIndex = 1;
            this.applicationNumericUpDownMinutes.Text = "00";
            this.applicationNumericUpDownMinutes.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.applicationNumericUpDownMinutes.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.applicationNumericUpDownMinutes.ValueChanged += new System.EventHandler(this.applicationNumericUpDown_ValueChanged);
            // 
            // applicationNumericUpDownHours
            // 
            this.applicationNumericUpDownHours.Dock = System.Windows.Forms.DockStyle.Left;
            this.applicationNumericUpDownHours.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.applicationNumericUpDownHours.Location = new System.Drawing.Point(0, 0);
            this.applicationNumericUpDownHours.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.applicationNumericUpDownHours.MaxLength = 2;
            this.applicationNumericUpDownHours.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.applicationNumericUpDownHours.Name = "applicationNumericUpDownHours";
            this.applicationNumericUpDownHours.OverrideFormat = "00";
            this.applicationNumericUpDownHours.Size = new System.Drawing.Size(25, 20);
            this.applicationNumericUpDownHours.TabIndex = 0;
            this.applicationNumericUpDownHours.Text = "00";
            this.applicationNumericUpDownHours.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.applicationNumericUpDownHours.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.applicationNumericUpDownHours.ValueChanged += new System.EventHandler(this.applicationNumericUpDown_ValueChanged);
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Left;
            this.label4.Location = new System.Drawing.Point(95, 0);
            this.label4.Name = "label4";
            this.label4.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.label4.Size = new System.Drawing.Size(64, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = " HH:MM:SS";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ApplicationTimeEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.applicationNumericUpDownSeconds);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.applicationNumericUpDownMinutes);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.applicationNumericUpDownHours);
            this.MaximumSize = new System.Drawing.Size(161, 20);
            this.MinimumSize = new System.Drawing.Size(161, 20);
            this.Name = "ApplicationTimeEdit";
            this.Size = new System.Drawing.Size(161, 20);
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDownSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDownMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationNumericUpDownHours)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
