using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ConfigurationService = IxtaTix.ObjectModel.ConfigurationService;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// Base class used to generate UI models based on differrent types of actions, conditions and messages.  
    /// </summary>
    public class VariableMappingViewModel<MappingModel, ParentT> : ViewModelBase<MappingModel, ParentT>
        where MappingModel : VariableMappingEntityBase
        where ParentT : EntityBase
    {

        #region Member Variables

        private bool isEnabled = true;
        /// <summary>
        /// Both dialog types are resolved by assembly-qualified name. A type that can't be loaded
        /// leaves its field null, and the command using it ends in its catch.
        /// </summary>
        private readonly Type selectionForm = Type.GetType("IxtaTix.WindowsClient.Framework.VariableSelectionDialog,IxtaTix.WindowsClient");
        private readonly Type editForm = Type.GetType("IxtaTix.WindowsClient.Programming.VariableEditForm,IxtaTix.WindowsClient");
        #endregion

        #region UI Visual and Model Properties




        /// <summary>
        /// Gets the Visibility of the link panel in the UI
        /// </summary>
        public Visibility LinkPanelVisibility
        {
            get
            {
                // Owning the variable shows the description label; otherwise the link panel shows.
                // The two are always opposite, and Hidden keeps the layout space.
                if (ModelObject.OwnsVariable)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets or sets the Visibility of the Display Text label in the UI
        /// </summary>
        public Visibility DisplayTextVisibility
        {
            get
            {
                if (ModelObject.OwnsVariable)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }


        /// <summary>
        /// Boolean flag indicating the enabled status of the input fields being displayed in the UI
        /// </summary>
        public bool IsInputEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                OnPropertyChanged("IsInputEnabled");
                // VariableBackgroundColor is derived from IsInputEnabled, so it is notified with
                // it.
                OnPropertyChanged("VariableBackgroundColor");
            }
        }

        /// <summary>
        /// Gets or sets the Display Text visibility and text value
        /// </summary>
        public string DisplayText
        {
            get
            {
                return ModelObject?.VariableDescription;
            }
            set
            {
                ModelObject.VariableDescription = value;
            }
        }

        /// <summary>
        /// gets whether the variable mapped to this UI Action Model is enabled
        /// </summary>
        public bool VariableEnabled
        {
            get
            {
                // Compares the mapped variable against the sentinel text. Null or any other value
                // counts as enabled.
                if (ModelObject != null && ModelObject.MappedVariable != VariableMappingEntityBase.EmptyText)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets the background color based on the editability of the Variable field
        /// </summary>
        public Color VariableBackgroundColor
        {
            get
            {
                if (this.IsInputEnabled)
                    return Colors.White;
                else
                    return Colors.WhiteSmoke;
            }
        }


        /// <summary>
        /// gets or sets whether or not the Variable name is an Event Variable that is auto-generated
        /// </summary>
        public bool IsAutoCreated
        {
            get
            {
                // Reading and writing assume ModelObject is not null.
                return ModelObject.OwnsVariable;
            }
            set
            {
                ModelObject.OwnsVariable = value;
                OnPropertyChanged("IsAutoCreated");
                UpdateUIProperties();
            }
        }


        /// <summary>
        /// gets the name of the actual variable class instance
        /// </summary>
        public Variable MappedVariableInstance
        {
            get
            {
                // Looks up the configuration variable keyed by the mapped name on every read. Null
                // when unmapped, unknown, or not a Variable.
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByKey(ModelObject?.MappedVariable) as Variable;
            }
        }
        #endregion

        #region Constructors
        public VariableMappingViewModel(MappingModel model, ParentT parent)
            : base(model, parent)
        {
        }
        #endregion

        #region ICommand Interface Methods

        /// <summary>
        /// Gets the command that is executed when a variable selection is made
        /// </summary>
        public ICommand SelectItem
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        if (ModelObject != null)
                        {
                            SequentialActivity sequentialParent = ModelObject.GetParent<SequentialActivity>();
                            var method = selectionForm.GetMethod("SelectVariable", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                            if (method != null)
                            {
                                // The result is cast and assigned as is, so a null from the dialog
                                // replaces the mapping. The dialog gets the parent's local
                                // variables, or null outside a SequentialActivity.
                                var value = (string) method.Invoke(null, new object[] {true, ModelObject.MappedVariable, sequentialParent?.LocalVariables, false});
                                ModelObject.MappedVariable = value;
                            }
                        }

                        UpdateUIProperties();
                    }
                    catch
                    {
                        // eat this exception... probably just canceled portion of the selection dialog during startup
                    }
                });
            }
        }

        /// <summary>
        /// Gets the command that is executed when the mapped variable is edited
        /// </summary>
        public ICommand EditItem
        {
            get
            {
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        // Only a mapping that resolves to a configuration variable opens the
                        // editor. Otherwise it goes straight to the refresh.
                        if (MappedVariableInstance != null)
                        {
                            SequentialActivity sequentialParent = ModelObject.GetParent<SequentialActivity>();
                            var form = ClassLoader.CreateType(editForm);
                            
                            var initializeMethod = editForm.GetMethod("Initialize", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                            var showDialogMethod = editForm.GetMethod("ShowDialog", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                            // The form is driven only through its public Initialize and ShowDialog
                            // instance methods. All three must resolve, or nothing is shown.
                            if (form != null && initializeMethod != null && showDialogMethod != null)
                            {
                                // Initialize must receive the variable before the dialog is shown.
                                initializeMethod.Invoke(form, new object[] { MappedVariableInstance});
                                showDialogMethod.Invoke(form, null);
                            }
                        }

                        // Runs after the dialog returns, and also when no dialog was shown.
                        UpdateUIProperties();
                    }
                    catch
                    {
                        // eat this exception... probably just canceled portion of the selection dialog during startup
                    }
                });
            }
        }
        #endregion 

        /// <summary>
        /// Updates the UI to properly reflect the variable name and the visibility of the display name and source link controls
        /// </summary>
        private void UpdateUIProperties()
        {
            OnPropertyChanged("DisplayText");
            OnPropertyChanged("DisplayTextVisibility");
            OnPropertyChanged("LinkPanelVisibility");
        }
    }
}
