/*
 * A fixed-size dialog with red, green and blue sliders, each 0 to 255, beside a preview panel
 * whose back colour is the selected colour. Setting SelectedColor moves the sliders quietly and
 * paints the preview; moving a slider repaints the preview and raises ColorChanged with the new
 * values. OK and Cancel close the dialog through their DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework
{
    /// <summary>
    /// Modal colour picker: red, green and blue sliders with a preview. SelectedColor holds the colour shown,
    /// and ColorChanged fires on each slider change.
    /// </summary>
    public class ColorPickerForm : BaseForm
    {
        private readonly TrackBar[] bars = new TrackBar[3];
        private readonly Panel preview = new Panel();
        /// <summary>
        /// Set while SelectedColor moves the sliders, so BarChanged ignores the ValueChanged events
        /// that this causes.
        /// </summary>
        private bool updating;

        internal event EventHandler<ColorChangedEventArgs> ColorChanged;

        public ColorPickerForm()
        {
            Text = "Select Colour";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(300, 190);

            string[] names = { "Red", "Green", "Blue" };
            for (int i = 0; i < bars.Length; i++)
            {
                Controls.Add(new Label { Text = names[i], Location = new Point(10, 15 + i * 40), AutoSize = true });
                // Each row sits 40 pixels below the last, and each label is 5 pixels lower than
                // its slider.
                bars[i] = new TrackBar { Minimum = 0, Maximum = 255, TickFrequency = 32, Location = new Point(60, 10 + i * 40), Width = 170 };
                bars[i].ValueChanged += BarChanged;
                Controls.Add(bars[i]);
            }
            preview.Location = new Point(240, 15);
            preview.Size = new Size(50, 100);
            preview.BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(preview);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 155) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 155) };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter and Escape press OK and Cancel, closing the dialog with their results.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public Color SelectedColor
        {
            get { return preview.BackColor; }
            set
            {
                // Alpha is dropped here and in the preview, so the colour read back is always
                // opaque.
                updating = true;
                bars[0].Value = value.R;
                bars[1].Value = value.G;
                bars[2].Value = value.B;
                updating = false;
                preview.BackColor = Color.FromArgb(value.R, value.G, value.B);
            }
        }

        /// <summary>
        /// Reads all three sliders, not just the sender, so the event always carries the full
        /// colour.
        /// </summary>
        private void BarChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            ColorHandler.RGB rgb = new ColorHandler.RGB(bars[0].Value, bars[1].Value, bars[2].Value);
            preview.BackColor = rgb.ToColor();
            ColorChanged?.Invoke(this, new ColorChangedEventArgs(rgb));
        }
    }
}
