/*
 * A checklist dialog. Callers fill SelectionList before the form loads. On load, each distinct
 * display text becomes one MultiSelectionItem in a map sorted by text, and these are bound to a
 * grid below a leading "(Select All)" row. Typing in the filter box rebinds the grid to the items
 * whose text contains the filter, ignoring case. Because the grid edits the same shared item
 * objects, checks survive refiltering. SelectedItems reads the original value of every checked
 * item from the map, including items the filter currently hides.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaTix.WindowsClient.Framework;

public class MultiSelectionForm : BaseForm
{
    /// <summary>
    /// The text of the Third Level Header.  For example ABR->Components, "Components" is the third 
    /// header
    /// </summary>
    public string TitleText
    {
        get { return this.labelThird.Text; }
        set { this.labelThird.Text = value; }
    }

    /// <summary>
    /// This list is read only in OnLoad; items added after the form has loaded never appear,
    /// because filtering reads itemsByText.
    /// </summary>
    public List<object> SelectionList
    {
        get { return this.list; }
    }

    public object[] SelectedItems
    {
        get
        {
            var list = new List<object>();

            // itemsByText is sorted by display text, so the selected values come back in
            // alphabetical order of their ToString.
            foreach (var item in this.itemsByText.Values)
            {
                // The select-all row is never stored in itemsByText, but a real entry whose text
                // equals "(Select All)" is also left out here.
                if (item.Checked && !item.Item.Equals(selectAllText))
                {
                    list.Add(item.ItemValue);
                }
            }

            return [.. list];
        }
    }

    private List<object> list = new List<object>();
    /// <summary>
    /// Keyed by ToString, so entries with the same text become one row that returns only the first
    /// entry's value.
    /// </summary>
    private SortedDictionary<string, MultiSelectionItem> itemsByText = new SortedDictionary<string, MultiSelectionItem>();

    private static readonly string selectAllText = "(Select All)";

    public MultiSelectionForm()
    {
        this.InitializeComponent();
    }

    protected override void OnLoad(EventArgs e)
    {
        foreach (var item in this.list)
        {
            // For example, two objects that both print "A" yield one row whose ItemValue is the
            // first object.
            if (!this.itemsByText.ContainsKey(item.ToString()))
            {
                this.itemsByText.Add(item.ToString(), new MultiSelectionItem { Checked = false, Item = item.ToString(), ItemValue = item });
            }
        }

        // Row zero is always the select-all entry, and ToggleCheckbox relies on that by testing
        // RowIndex 0. This row is created anew, unchecked, every time the grid is rebound.
        var data = new List<MultiSelectionItem> { { new MultiSelectionItem { Checked = false, Item = selectAllText, ItemValue = new() } } };

        foreach (var item in this.itemsByText.Values)
        {
            data.Add(item);
        }

        this.bindingSource1.DataSource = data;
        base.OnLoad(e);
    }

    private void textBoxFiilter_TextChanged(object? sender, EventArgs e)
    {
        var data = new List<MultiSelectionItem> { { new MultiSelectionItem { Checked = false, Item = selectAllText, ItemValue = new() } } };

        foreach (var item in this.itemsByText.Values)
        {
            // A case-insensitive substring test: the filter "ab" keeps "Cab" and "ABC". An empty
            // filter keeps every item.
            if (item.Item.ToString().ToUpperInvariant().Contains(this.textBoxFiilter.Text.ToUpperInvariant()))
            {
                data.Add(item);
            }
        }

        // Rebinding resets only the select-all row. Hidden items keep their Checked values and are
        // still returned by SelectedItems.
        this.bindingSource1.DataSource = data;
        this.listBoxSelection_SelectedValueChanged(this, EventArgs.Empty);

    }

    private void listBoxSelection_SelectedValueChanged(object? sender, EventArgs e)
    {
    }

    private void listBoxSelection_MouseDoubleClick(object? sender, MouseEventArgs e)
    {
        // The form closes with OK only when at least one real item is checked.
        if (this.SelectedItems.Length > 0)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }

    private void ToggleCheckbox(object? sender, DataGridViewCellEventArgs e)
    {

        //This code makes sure that the checkbox is checked whenever a user clicks on any part of the cell.
        if (e.RowIndex == 0)
        {
            // A click anywhere in the select-all row flips its box and copies the new value to
            // every row currently bound. Under a filter, only the visible items change.
            var itemValue = !(Boolean)this.applicationDataGridView1.Rows[0].Cells[this.checkedDataGridViewCheckBoxColumn.Name].Value;

            this.applicationDataGridView1.Rows[0].Cells[this.checkedDataGridViewCheckBoxColumn.Name].Value = itemValue;
            Console.WriteLine(itemValue);
            foreach (MultiSelectionItem data in this.bindingSource1.List)
            {
                data.Checked = itemValue;
            }

            this.applicationDataGridView1.Invalidate();

            return;
        }

        //This code makes sure that the checkbox is checked whenever a user clicks on any part of the cell for the selected rows.
        if (e.ColumnIndex > 0)
        {
            foreach (DataGridViewRow row in this.applicationDataGridView1.SelectedRows)
            {
                row.Cells[this.checkedDataGridViewCheckBoxColumn.Name].Value = !(Boolean)row.Cells[this.checkedDataGridViewCheckBoxColumn.Name].Value;
            }
        }
    }

    private void applicationDataGridView1_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Enter is swallowed and acts as OK; buttonOK carries DialogResult.OK, so the click
            // closes the dialog with that result.
            this.AcceptButton.PerformClick();
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectionForm));
        var dataGridViewCellStyle1 = new DataGridViewCellStyle();
        this.buttonOK = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.borderedPanel2 = new BorderedPanel();
        this.applicationDataGridView1 = new IxtaTix.WindowsClient.Framework.ApplicationDataGridView();
        this.checkedDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.itemDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
        this.textBoxFiilter = new IxtaTix.WindowsClient.Framework.ApplicationTextBox();
        this.gradientLightBar2 = new IxtaTix.WindowsClient.Framework.GradientLightBar();
        this.labelThird = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.panel2 = new System.Windows.Forms.Panel();
        this.panel3 = new System.Windows.Forms.Panel();
        this.borderedPanel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.applicationDataGridView1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
        this.gradientLightBar2.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonOK
        // 
        this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        resources.ApplyResources(this.buttonOK, "buttonOK");
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.UseVisualStyleBackColor = true;
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        resources.ApplyResources(this.buttonCancel, "buttonCancel");
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        // 
        // borderedPanel2
        // 
        this.borderedPanel2.BackColor = System.Drawing.Color.White;
        this.borderedPanel2.Controls.Add(this.applicationDataGridView1);
        this.borderedPanel2.Controls.Add(this.textBoxFiilter);
        this.borderedPanel2.Controls.Add(this.gradientLightBar2);
        resources.ApplyResources(this.borderedPanel2, "borderedPanel2");
        this.borderedPanel2.Name = "borderedPanel2";
        // 
        // applicationDataGridView1
        // 
        this.applicationDataGridView1.AllowUserToAddRows = false;
        this.applicationDataGridView1.AllowUserToDeleteRows = false;
        this.applicationDataGridView1.AllowUserToResizeRows = false;
        resources.ApplyResources(this.applicationDataGridView1, "applicationDataGridView1");
        this.applicationDataGridView1.AutoGenerateColumns = false;
        this.applicationDataGridView1.BackgroundColor = System.Drawing.Color.White;
        this.applicationDataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.applicationDataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this.applicationDataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
        this.applicationDataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        this.applicationDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.applicationDataGridView1.ColumnHeadersVisible = false;
        this.applicationDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.checkedDataGridViewCheckBoxColumn,
            this.itemDataGridViewTextBoxColumn});
        this.applicationDataGridView1.DataSource = this.bindingSource1;
        this.applicationDataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
        this.applicationDataGridView1.GridColor = System.Drawing.Color.White;
        this.applicationDataGridView1.MultiSelect = false;
        this.applicationDataGridView1.Name = "applicationDataGridView1";
        this.applicationDataGridView1.RowHeadersVisible = false;
        dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Gainsboro;
        dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
        this.applicationDataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle1;
        this.applicationDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.applicationDataGridView1.ShowEditingIcon = false;
        this.applicationDataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ToggleCheckbox);
        this.applicationDataGridView1.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ToggleCheckbox);
        this.applicationDataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.applicationDataGridView1_KeyDown);
        // 
        // checkedDataGridViewCheckBoxColumn
        // 
        this.checkedDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
        this.checkedDataGridViewCheckBoxColumn.DataPropertyName = "Checked";
        resources.ApplyResources(this.checkedDataGridViewCheckBoxColumn, "checkedDataGridViewCheckBoxColumn");
        this.checkedDataGridViewCheckBoxColumn.Name = "checkedDataGridViewCheckBoxColumn";
        // 
        // itemDataGridViewTextBoxColumn
        // 
        this.itemDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.itemDataGridViewTextBoxColumn.DataPropertyName = "Item";
        resources.ApplyResources(this.itemDataGridViewTextBoxColumn, "itemDataGridViewTextBoxColumn");
        this.itemDataGridViewTextBoxColumn.Name = "itemDataGridViewTextBoxColumn";
        this.itemDataGridViewTextBoxColumn.ReadOnly = true;
        // 
        // bindingSource1
        // 
        this.bindingSource1.DataSource = typeof(MultiSelectionItem);
        // 
        // textBoxFiilter
        // 
        resources.ApplyResources(this.textBoxFiilter, "textBoxFiilter");
        this.textBoxFiilter.EmptyValueString = "Enter a value to filter list";
        this.textBoxFiilter.Name = "textBoxFiilter";
        this.textBoxFiilter.TextChanged += new System.EventHandler(this.textBoxFiilter_TextChanged);
        // 
        // gradientLightBar2
        // 
        this.gradientLightBar2.Controls.Add(this.labelThird);
        resources.ApplyResources(this.gradientLightBar2, "gradientLightBar2");
        this.gradientLightBar2.Name = "gradientLightBar2";
        // 
        // labelThird
        // 
        resources.ApplyResources(this.labelThird, "labelThird");
        this.labelThird.BackColor = System.Drawing.Color.Transparent;
        this.labelThird.Name = "labelThird";
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.buttonOK);
        this.panel1.Controls.Add(this.panel2);
        this.panel1.Controls.Add(this.buttonCancel);
        resources.ApplyResources(this.panel1, "panel1");
        this.panel1.Name = "panel1";
        // 
        // panel2
        // 
        resources.ApplyResources(this.panel2, "panel2");
        this.panel2.Name = "panel2";
        // 
        // panel3
        // 
        resources.ApplyResources(this.panel3, "panel3");
        this.panel3.Name = "panel3";
        // 
        // MultiSelectionForm
        // 
        this.AcceptButton = this.buttonOK;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.WhiteSmoke;
        this.CancelButton = this.buttonCancel;
        this.Controls.Add(this.borderedPanel2);
        this.Controls.Add(this.panel3);
        this.Controls.Add(this.panel1);
        this.Name = "MultiSelectionForm";
        this.borderedPanel2.ResumeLayout(false);
        this.borderedPanel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.applicationDataGridView1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
        this.gradientLightBar2.ResumeLayout(false);
        this.gradientLightBar2.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer? components;
    private System.Windows.Forms.Label labelThird;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private BorderedPanel borderedPanel2;
    private GradientLightBar gradientLightBar2;
    private ApplicationTextBox textBoxFiilter;
    private ApplicationDataGridView applicationDataGridView1;
    private BindingSource bindingSource1;
    private DataGridViewCheckBoxColumn checkedDataGridViewCheckBoxColumn;
    private DataGridViewTextBoxColumn itemDataGridViewTextBoxColumn;
    private Panel panel1;
    private Panel panel2;
    private Panel panel3;
}
