using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.WindowsClient.Framework;
using MindFusion.Diagramming;

namespace WindowsClientExample
{
    /// <summary>The example's diagram owner: a list of states (the object model's own state machines need a loaded configuration).</summary>
    class ExampleMachine : EntityBase, IHasDiagram
    {
        public List<ExampleState> States { get; } = new List<ExampleState>();
        public object Diagram { get; set; }
        public IList DiagramNodeEntities { get { return States; } }
        public UndoStack UndoManager { get; } = new UndoStack(20);
    }

    class ExampleState : EntityBase, IDiagramShapeEntity
    {
        public string Name { get; set; }
        public PointF Location { get; set; }
        public string ComponentType { get { return "State"; } }
        public List<ExampleTransition> Transitions { get; } = new List<ExampleTransition>();
        public IList AllTransitions { get { return Transitions; } }
        public void RemoveTransition(object data) { Transitions.Remove(data as ExampleTransition); }
    }

    class ExampleTransition : EntityBase, IHasName, IDiagramTransitionEntity
    {
        public string Name { get; set; }
        public string Destination { get; set; }
        public PointF ControlPoint1 { get; set; }
        public PointF ControlPoint2 { get; set; }
        public PointF ControlPoint3 { get; set; }
        public PointF ControlPoint4 { get; set; }
        public int OriginAnchor { get; set; }
        public int DestinationAnchor { get; set; }
        public string ComponentType { get { return "Transition"; } }
    }

    /// <summary>A state palette tool: each click on the canvas adds a state to the machine.</summary>
    class StateComponent : ShapeDiagramComponent
    {
        private readonly ExampleMachine machine;

        public StateComponent(IDiagramView view, ExampleMachine machine) : base(view)
        {
            this.machine = machine;
            CommonName = "State";
            ToolTipText = "Add a state";
            ComponentEditor = typeof(BaseComponentUI);
            AnchorPattern = new AnchorPattern(new AnchorPoint(50, 0, true, true), new AnchorPoint(100, 50, true, true),
                new AnchorPoint(50, 100, true, true), new AnchorPoint(0, 50, true, true));
        }

        protected override IDiagramShapeEntity CreateEntity(IHasDiagram diagramOwner)
        {
            ExampleState state = new ExampleState { Name = "State " + (machine.States.Count + 1) };
            machine.States.Add(state);
            return state;
        }

        public override bool DeleteItem(DiagramItem item)
        {
            ExampleState state = item.Tag as ExampleState;
            if (state != null)
            {
                machine.States.Remove(state);
                foreach (ExampleState other in machine.States)
                {
                    other.Transitions.RemoveAll(t => t.Destination == state.GuidAsString);
                }
            }
            return true;
        }
    }

    /// <summary>A transition palette tool: a link drawn between two states becomes a transition.</summary>
    class TransitionComponent : LinkDiagramComponent
    {
        private readonly ExampleMachine machine;

        public TransitionComponent(IDiagramView view, ExampleMachine machine) : base(view)
        {
            this.machine = machine;
            CommonName = "Transition";
            ToolTipText = "Draw a transition between two states";
            ComponentEditor = typeof(BaseComponentUI);
        }

        protected override IDiagramTransitionEntity CreateTransition(IDiagramShapeEntity origin, IDiagramShapeEntity destination)
        {
            ExampleTransition transition = new ExampleTransition { Destination = destination.GuidAsString, Name = "Next" };
            ((ExampleState)origin).Transitions.Add(transition);
            return transition;
        }

        public override bool DeleteItem(DiagramItem item)
        {
            foreach (ExampleState state in machine.States)
            {
                state.RemoveTransition(item.Tag);
            }
            return true;
        }
    }

    class ExampleForm : Form
    {
        private readonly DiagramDesigner designer = new DiagramDesigner { Dock = DockStyle.Fill };
        private readonly Panel editorPanel = new Panel { Dock = DockStyle.Right, Width = 260 };

        public ExampleForm()
        {
            Text = "IxtaTix WindowsClient example";
            ClientSize = new Size(1000, 640);

            FlowLayoutPanel controls = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
            controls.Controls.Add(new ApplicationCheckBox { Text = "Check box", AutoSize = true });
            ApplicationComboBox combo = new ApplicationComboBox { Width = 100 };
            combo.Items.AddRange(new object[] { "One", "Two", "Three" });
            controls.Controls.Add(combo);
            controls.Controls.Add(new ApplicationTextBox { EmptyValueString = "Text box", Width = 100 });
            controls.Controls.Add(new ApplicationNumericUpDown { Minimum = 0, Maximum = 100, Width = 60 });
            controls.Controls.Add(new ApplicationColorPicker { BackColor = Color.SteelBlue, Size = new Size(40, 23) });
            controls.Controls.Add(MakeButton("Rename...", Rename));
            controls.Controls.Add(MakeButton("Select...", ChooseOne));
            controls.Controls.Add(MakeButton("Select several...", ChooseSeveral));
            controls.Controls.Add(new ZoomBar());

            Controls.Add(designer);
            Controls.Add(editorPanel);
            Controls.Add(controls);

            // A two-state machine: Idle -> Running.
            ExampleMachine machine = new ExampleMachine();
            ExampleState idle = new ExampleState { Name = "Idle", Location = new PointF(15, 10) };
            ExampleState running = new ExampleState { Name = "Running", Location = new PointF(75, 40) };
            machine.States.Add(idle);
            machine.States.Add(running);
            idle.Transitions.Add(new ExampleTransition { Destination = running.GuidAsString, Name = "Start" });

            designer.Initialize(new StateComponent(designer, machine), new TransitionComponent(designer, machine));
            designer.CreateDiagram(machine);
            designer.BuildDiagramItems(machine);
            designer.SetDiagramOwner(machine);
            designer.TitleText = "State machine";
            designer.SelectedItemsChanged += (s, e) =>
            {
                if (designer.SelectedItems.Count == 1 && designer.SelectedItems[0] != null)
                {
                    designer.ShowEditor(designer.SelectedItems[0], editorPanel);
                }
            };
        }

        private static ApplicationFlatButton MakeButton(string text, EventHandler click)
        {
            ApplicationFlatButton button = new ApplicationFlatButton { Text = text, AutoSize = true, DrawBorder = true };
            button.Click += click;
            return button;
        }

        private void Rename(object sender, EventArgs e)
        {
            using (RenameDialog dialog = new RenameDialog { NewName = "Old name" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    MessageBox.Show(this, "New name: " + dialog.NewName);
                }
            }
        }

        private void ChooseOne(object sender, EventArgs e)
        {
            using (SelectionForm dialog = new SelectionForm { TitleText = "Colours" })
            {
                dialog.SelectionList.AddRange(new object[] { "Red", "Green", "Blue" });
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    MessageBox.Show(this, "Selected: " + dialog.SelectedItem);
                }
            }
        }

        private void ChooseSeveral(object sender, EventArgs e)
        {
            using (MultiSelectionForm dialog = new MultiSelectionForm { TitleText = "Colours" })
            {
                dialog.SelectionList.AddRange(new object[] { "Red", "Green", "Blue" });
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    MessageBox.Show(this, "Selected: " + string.Join(", ", dialog.SelectedItems));
                }
            }
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
