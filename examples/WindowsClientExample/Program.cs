/*
 * A WinForms example that opens a configuration as a template, takes its first state machine and
 * shows it in a diagram designer. The designer has palette tools that add states and draw
 * transitions into that machine. The form also shows sample toolkit controls and rename and
 * selection dialogs. Main opens the configuration before the message loop starts and shuts the
 * configuration service down after the form closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.WindowsClient.Framework;
using MindFusion.Diagramming;

namespace WindowsClientExample
{
    /// <summary>A state palette tool: each click on the canvas adds a state to the state machine.</summary>
    class StateComponent : ShapeDiagramComponent
    {
        public StateComponent(IDiagramView view) : base(view)
        {
            CommonName = "State";
            ToolTipText = "Add a state";
            ComponentEditor = typeof(BaseComponentUI);
            // Four anchors, one at the middle of each side (coordinates are percent of the shape:
            // top, right, bottom, left). Each accepts links both in and out.
            AnchorPattern = new AnchorPattern(new AnchorPoint(50, 0, true, true), new AnchorPoint(100, 50, true, true),
                new AnchorPoint(50, 100, true, true), new AnchorPoint(0, 50, true, true));
        }

        protected override IDiagramShapeEntity CreateEntity(IHasDiagram diagramOwner)
        {
            // The owner is cast without a check, so this tool works only on a StateMachine
            // diagram.
            StateMachine machine = (StateMachine)diagramOwner;
            // The new state gets a name not yet used in the machine, based on "State". It joins
            // the machine before it is returned to the designer.
            State state = new State { Name = machine.States.CreateUniqueName("State") };
            machine.States.Add(state);
            return state;
        }

        public override bool DeleteItem(DiagramItem item)
        {
            // Removing a state also removes the transitions into it (State.OnDelete).
            State state = item.Tag as State;
            // Items whose tag is not a State are left alone. The method returns true either way.
            if (state != null)
            {
                ((StateMachine)state.Parent).States.Remove(state);
            }
            return true;
        }
    }

    /// <summary>A transition palette tool: a link drawn between two states becomes a transition with its own event.</summary>
    class TransitionComponent : LinkDiagramComponent
    {
        public TransitionComponent(IDiagramView view) : base(view)
        {
            CommonName = "Transition";
            ToolTipText = "Draw a transition between two states";
            ComponentEditor = typeof(BaseComponentUI);
        }

        protected override IDiagramTransitionEntity CreateTransition(IDiagramShapeEntity origin, IDiagramShapeEntity destination)
        {
            // The transition is stored on the origin state and refers to its destination only by
            // the destination's guid string.
            StateTransition transition = new StateTransition { ToStateGuid = destination.GuidAsString, OwnsEvent = true };
            ((State)origin).StateTransitions.Add(transition);
            return transition;
        }

        public override bool DeleteItem(DiagramItem item)
        {
            // Same pattern as the state tool: only a StateTransition tag is removed, through its
            // owning state, and true is returned either way.
            StateTransition transition = item.Tag as StateTransition;
            if (transition != null)
            {
                ((State)transition.Parent).RemoveTransition(transition);
            }
            return true;
        }
    }

    class ExampleForm : Form
    {
        private readonly DiagramDesigner designer = new DiagramDesigner { Dock = DockStyle.Fill };
        private readonly Panel editorPanel = new Panel { Dock = DockStyle.Right, Width = 260 };

        public ExampleForm(StateMachine machine)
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

            // WinForms docks controls from the last added to the first. So the top bar is laid out
            // first, then the right panel, and the designer, added first, fills what is left.
            Controls.Add(designer);
            Controls.Add(editorPanel);
            Controls.Add(controls);

            // Order of set-up: the two palette tools are registered, then the diagram is created
            // and its items are built from the machine, then the machine is set as owner and its
            // name as title.
            designer.Initialize(new StateComponent(designer), new TransitionComponent(designer));
            designer.CreateDiagram(machine);
            designer.BuildDiagramItems(machine);
            designer.SetDiagramOwner(machine);
            designer.TitleText = machine.Name;
            designer.SelectedItemsChanged += (s, e) =>
            {
                // The editor panel changes only for exactly one selected item. An empty or
                // multiple selection leaves the last editor showing.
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
            // Each dialog is disposed by its using block whether it was accepted or cancelled.
            // Only OK shows the result.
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
                    // SelectedItems are joined with commas, e.g. "Red, Blue".
                    MessageBox.Show(this, "Selected: " + string.Join(", ", dialog.SelectedItems));
                }
            }
        }
    }

    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // With no argument, the configuration file is expected beside the executable.
            StateMachine machine = OpenStateMachine(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "VRUPRO.zaldarenConfig"));
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm(machine));
            // Runs only after the form closes and Application.Run returns.
            ConfigurationService.ShutdownService();
        }

        /// <summary>
        /// Opens a configuration file (by default the VRU configuration that VRUStringEditor ships, copied beside the example) as a
        /// template, as the VRU string editor does, and returns its first state machine, made first if it has none.
        /// </summary>
        static StateMachine OpenStateMachine(string path)
        {
            string name = Path.GetFileName(path);
            // The service starts with no main-thread invoker and with its second option off.
            ConfigurationService.StartService(null, false);
            // The file's bytes are registered under its file name, so opening by that same name as
            // a template reads them from memory.
            HardwareDefinitionBase.ConfigFiles[name] = new HardwareBaseline { DefinitionName = name, FileData = File.ReadAllBytes(path) };
            ConfigurationRoot root = ConfigurationService.OpenConfiguration(new ConfigurationItem { Name = name, Path = name, IsTemplateConfig = true });
            EntityCollection<StateMachine> machines = root.ProgrammingConfiguration.StateMachines;
            // A configuration with no state machines gets a new one with its initial state, so
            // index 0 always exists.
            if (machines.Count == 0)
            {
                machines.Add(new StateMachine());
                machines[0].CreateInitialState();
            }
            return machines[0];
        }
    }
}
