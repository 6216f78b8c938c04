/*
 * Dialog that edits a single name behind a settable prompt label and turns down OK while the name
 * contains any character Path.GetInvalidFileNameChars reports.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework
{

	public class RenameDialog : BaseForm
	{

		public string NewName
		{
			get { return textBoxName.Text; }
			set { textBoxName.Text = value; }
		}

		public string NewLabel
		{
			get { return label1.Text; }
			set { label1.Text = value; }
		}

		public RenameDialog()
		{
			InitializeComponent();
		}
		public override void Initialize(EventArgs arg = null)
		{

			// Always passes null to the base, whatever argument was given, then resets the wait
			// cursor.
			base.Initialize(null);
			Cursor.Current = Cursors.Default;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Selecting all text before focusing lets the first keystroke replace the whole
			// current name.
			textBoxName.SelectAll();
			textBoxName.Focus();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			base.OnClosing(e);
			// Only an OK close is checked; Cancel closes without looking at the text.
			if (DialogResult == DialogResult.OK)
			{
				char[] invalidchars = Path.GetInvalidFileNameChars();
				foreach (char c in invalidchars)
				{
					if (textBoxName.Text.Contains(c.ToString()))
					{
						MessageBox.Show("The name you have specified contains invalid characters.");
						// Cancelling the close keeps the dialog open with the text still in place;
						// only the first invalid character found triggers the message.
						e.Cancel = true;
						return;
					}
				}
			}
		}

		#region IDisposable pattern implementation

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer Code

		private IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private Label label1;
		private TextBox textBoxName;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RenameDialog));
			buttonOK = new Button();
			buttonCancel = new Button();
			label1 = new Label();
			textBoxName = new TextBox();
			SuspendLayout();
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Name = "buttonOK";
			buttonOK.UseVisualStyleBackColor = true;
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = true;
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			resources.ApplyResources(textBoxName, "textBoxName");
			textBoxName.Name = "textBoxName";
			AcceptButton = buttonOK;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.None;
			BackColor = System.Drawing.Color.WhiteSmoke;
			CancelButton = buttonCancel;
			Controls.Add(textBoxName);
			Controls.Add(label1);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOK);
			MaximizeBox = false;
			Name = "RenameDialog";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

	}
}
