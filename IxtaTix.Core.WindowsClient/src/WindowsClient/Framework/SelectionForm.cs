/*
 * Modal picker: callers fill SelectionList and may preset SelectedItem before showing it. On load,
 * the list box is filled from the list and sorted, and typing in the filter box rebuilds it with
 * the entries whose text contains the filter, ignoring case. OK is enabled only while an entry is
 * selected; double-clicking an entry, or pressing Enter when exactly one entry remains, closes
 * with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework
{
	public class SelectionForm : BaseForm
	{
		public string TitleText
		{
			get { return labelThird.Text; }
			set { labelThird.Text = value; }
		}

		public List<object> SelectionList { get { return list; } }

		public object SelectedItem
		{
			get { return listBoxSelection.SelectedItem; }
			set
			{
				// The value is remembered so a selection set before the list box is filled is
				// applied in RefreshList.
				selectedObject = value;
				if (listBoxSelection.Items.Count > 0)
					listBoxSelection.SelectedItem = value;
			}
		}

		List<object> list = new List<object>();
		private object selectedObject = null;

		public SelectionForm()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			RefreshList();
			buttonOK.Enabled = listBoxSelection.SelectedItem != null;
			base.OnLoad(e);
		}

		protected void RefreshList()
		{
			listBoxSelection.Items.Clear();
			foreach (object o in list)
			{
				listBoxSelection.Items.Add(o);
			}
			listBoxSelection.SelectedItem = selectedObject;
			// Sorted is set after filling, which sorts the entries already added; later additions
			// in the filter handler are then inserted in sorted order.
			listBoxSelection.Sorted = true;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			textBoxFiilter.Focus();
		}

		private void textBoxFiilter_TextChanged(object sender, EventArgs e)
		{
			listBoxSelection.BeginUpdate();
			listBoxSelection.Items.Clear();
			foreach (object l in list)
			{
				// Both sides are upper-cased invariantly, so "ab" matches "Tab"; an empty filter
				// keeps every entry.
				if (l.ToString().ToUpperInvariant().Contains(textBoxFiilter.Text.ToUpperInvariant()))
					listBoxSelection.Items.Add(l);
			}

			listBoxSelection.EndUpdate();
			// Clearing the items can drop the selection, so the OK button state is checked again
			// by hand.
			listBoxSelection_SelectedValueChanged(this, EventArgs.Empty);
		}

		private void listBoxSelection_SelectedValueChanged(object sender, EventArgs e)
		{
			buttonOK.Enabled = listBoxSelection.SelectedItem != null;
		}

		private void listBoxSelection_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (listBoxSelection.SelectedItem != null)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void SelectionForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			// KeyPreview lets the form see Enter first; with two or more entries, Enter does
			// nothing here.
			if ((e.KeyChar == '\r') && listBoxSelection.Items.Count == 1)
			{
				listBoxSelection.SelectedItem = listBoxSelection.Items[0];
				DialogResult = DialogResult.OK;
				Close();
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

		#region Designer
		private IContainer components;
		protected ListBox listBoxSelection;
		private Button buttonOK;
		private Button buttonCancel;
		private Panel panel2;
		protected Panel panelBottom;
		protected Panel panelSpacer;
		protected BorderedPanel borderedPanel2;
		protected ApplicationTextBox textBoxFiilter;
		private Panel panelMiddle;
		private GradientLightBar gradientLightBarTop;
		Label labelThird;
		private Panel panel1;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectionForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.borderedPanel2 = new IxtaTix.WindowsClient.Framework.BorderedPanel();
			this.panelMiddle = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.listBoxSelection = new System.Windows.Forms.ListBox();
			this.textBoxFiilter = new IxtaTix.WindowsClient.Framework.ApplicationTextBox();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panelSpacer = new System.Windows.Forms.Panel();
			this.gradientLightBarTop = new IxtaTix.WindowsClient.Framework.GradientLightBar();
			this.labelThird = new System.Windows.Forms.Label();
			this.borderedPanel2.SuspendLayout();
			this.panelMiddle.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.gradientLightBarTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonOK.Location = new System.Drawing.Point(131, 0);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonCancel.Location = new System.Drawing.Point(216, 0);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// borderedPanel2
			// 
			this.borderedPanel2.BackColor = System.Drawing.Color.White;
			this.borderedPanel2.Controls.Add(this.panelMiddle);
			this.borderedPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.borderedPanel2.DrawTop = false;
			this.borderedPanel2.Location = new System.Drawing.Point(8, 28);
			this.borderedPanel2.Name = "borderedPanel2";
			this.borderedPanel2.Padding = new System.Windows.Forms.Padding(1);
			this.borderedPanel2.Size = new System.Drawing.Size(291, 355);
			this.borderedPanel2.TabIndex = 9;
			// 
			// panelMiddle
			// 
			this.panelMiddle.Controls.Add(this.panel1);
			this.panelMiddle.Controls.Add(this.textBoxFiilter);
			this.panelMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMiddle.Location = new System.Drawing.Point(1, 1);
			this.panelMiddle.Name = "panelMiddle";
			this.panelMiddle.Padding = new System.Windows.Forms.Padding(4);
			this.panelMiddle.Size = new System.Drawing.Size(289, 353);
			this.panelMiddle.TabIndex = 9;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.listBoxSelection);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(4, 27);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.panel1.Size = new System.Drawing.Size(281, 322);
			this.panel1.TabIndex = 9;
			// 
			// listBoxSelection
			// 
			this.listBoxSelection.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBoxSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxSelection.FormattingEnabled = true;
			this.listBoxSelection.IntegralHeight = false;
			this.listBoxSelection.ItemHeight = 15;
			this.listBoxSelection.Location = new System.Drawing.Point(0, 4);
			this.listBoxSelection.Name = "listBoxSelection";
			this.listBoxSelection.Size = new System.Drawing.Size(281, 318);
			this.listBoxSelection.TabIndex = 2;
			this.listBoxSelection.SelectedValueChanged += new System.EventHandler(this.listBoxSelection_SelectedValueChanged);
			this.listBoxSelection.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBoxSelection_MouseDoubleClick);
			// 
			// textBoxFiilter
			// 
			this.textBoxFiilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBoxFiilter.EmptyValueString = "Enter a value to filter list";
			this.textBoxFiilter.Location = new System.Drawing.Point(4, 4);
			this.textBoxFiilter.Name = "textBoxFiilter";
			this.textBoxFiilter.Size = new System.Drawing.Size(281, 23);
			this.textBoxFiilter.TabIndex = 8;
			this.textBoxFiilter.TextChanged += new System.EventHandler(this.textBoxFiilter_TextChanged);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.buttonOK);
			this.panelBottom.Controls.Add(this.panel2);
			this.panelBottom.Controls.Add(this.buttonCancel);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(8, 393);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(291, 23);
			this.panelBottom.TabIndex = 9;
			// 
			// panel2
			// 
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(206, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(10, 23);
			this.panel2.TabIndex = 10;
			// 
			// panelSpacer
			// 
			this.panelSpacer.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelSpacer.Location = new System.Drawing.Point(8, 383);
			this.panelSpacer.Name = "panelSpacer";
			this.panelSpacer.Size = new System.Drawing.Size(291, 10);
			this.panelSpacer.TabIndex = 11;
			// 
			// gradientLightBarTop
			// 
			this.gradientLightBarTop.Controls.Add(this.labelThird);
			this.gradientLightBarTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.gradientLightBarTop.Location = new System.Drawing.Point(8, 8);
			this.gradientLightBarTop.Name = "gradientLightBarTop";
			this.gradientLightBarTop.Size = new System.Drawing.Size(291, 20);
			this.gradientLightBarTop.TabIndex = 12;
			// 
			// labelThird
			// 
			this.labelThird.AutoSize = true;
			this.labelThird.BackColor = System.Drawing.Color.Transparent;
			this.labelThird.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelThird.Location = new System.Drawing.Point(5, 5);
			this.labelThird.Name = "labelThird";
			this.labelThird.Size = new System.Drawing.Size(58, 15);
			this.labelThird.TabIndex = 3;
			this.labelThird.Text = "Third List ";
			// 
			// SelectionForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(307, 424);
			this.Controls.Add(this.borderedPanel2);
			this.Controls.Add(this.gradientLightBarTop);
			this.Controls.Add(this.panelSpacer);
			this.Controls.Add(this.panelBottom);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "SelectionForm";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select an item from the list";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SelectionForm_KeyPress);
			this.borderedPanel2.ResumeLayout(false);
			this.panelMiddle.ResumeLayout(false);
			this.panelMiddle.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.gradientLightBarTop.ResumeLayout(false);
			this.gradientLightBarTop.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

	}
}
