using System;
using System.Drawing;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.WindowsClient.Framework;
using MindFusion.Diagramming;

namespace WindowsClientExample
{
    /// <summary>A state palette tool: each click on the canvas adds a state to the machine.</summary>
    class StateComponent : ShapeDiagramComponent
    {
        private readonly StateMachine machine;

        public StateComponent(IDiagramView view, StateMachine machine) : base(view)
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
            State state = new State { Name = "State " + (machine.States.Count + 1) };
            machine.States.Add(state);
            return state;
        }

        public override bool DeleteItem(DiagramItem item)
        {
            State state = item.Tag as State;
            if (state != null)
            {
                ((IEntity)state).Delete();
                machine.States.Remove(state);
            }
            return true;
        }
    }

    /// <summary>A transition palette tool: a link drawn between two states becomes a transition.</summary>
    class TransitionComponent : LinkDiagramComponent
    {
        private readonly StateMachine machine;

        public TransitionComponent(IDiagramView view, StateMachine machine) : base(view)
        {
            this.machine = machine;
            CommonName = "Transition";
            ToolTipText = "Draw a transition between two states";
            ComponentEditor = typeof(BaseComponentUI);
        }

        protected override IDiagramTransitionEntity CreateTransition(IDiagramShapeEntity origin, IDiagramShapeEntity destination)
        {
            StateTransition transition = new StateTransition { ToStateGuid = destination.GuidAsString, Name = "Next" };
            ((State)origin).StateTransitions.Add(transition);
            return transition;
        }

        public override bool DeleteItem(DiagramItem item)
        {
            foreach (State state in machine.States)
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
            StateMachine machine = new StateMachine();
            State idle = new State { Name = "Idle", Location = new PointF(15, 10) };
            State running = new State { Name = "Running", Location = new PointF(75, 40) };
            machine.States.Add(idle);
            machine.States.Add(running);
            idle.StateTransitions.Add(new StateTransition { ToStateGuid = running.GuidAsString, Name = "Start" });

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
