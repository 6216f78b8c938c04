using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using static IxtaTix.ObjectModel.ConfigurationService;
using IxtaTix.ObjectModel.Framework;
using LanbeTro.Core;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
    /// <summary>
    /// View model for one storyboard field inside its parent event. It binds the field's type, name
    /// and mapped item to the editor and opens the selection dialogs through reflection.
    /// </summary>
    public class StoryboardFieldViewModel : ViewModelBase<StoryboardField, StoryboardEvent>
    {
        #region Member Variables

        private bool isEnabled = true;
        private bool isSelected;
        /// <summary>
        /// Dialog types are resolved by assembly-qualified name, so this assembly needs no
        /// compile-time reference to the desktop client. If a type can't be loaded, its field is
        /// null and SelectItem ends in its catch block.
        /// </summary>
        private readonly Type stringSelectionForm = Type.GetType("IxtaTix.WindowsClient.Framework.ReservedStringSelectionDialog,IxtaTix.WindowsClient");
        private readonly Type variableSelectionForm = Type.GetType("IxtaTix.WindowsClient.Framework.VariableSelectionDialog,IxtaTix.WindowsClient");
        #endregion

        #region Properties



        /// <summary>
        /// Gets the Visibility of the link panel in the UI
        /// </summary>
        public Visibility LinkPanelVisibility
        {
            get
            {
                // LinkPanelVisibility and DisplayTextVisibility are always opposites. When the
                // field owns its mapped item, the description label shows; otherwise the link
                // panel shows. Hidden keeps the layout space reserved.
                if (ModelObject.OwnsMappedItem)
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
                if (ModelObject.OwnsMappedItem)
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
                // VariableBackgroundColor is derived from IsInputEnabled, so it is notified
                // together with it.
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
                return ModelObject?.MappedItemDescription;
            }
            set
            {
                ModelObject.MappedItemDescription = value;
            }
        }

        /// <summary>
        /// gets whether the item mapped to this Field is enabled
        /// </summary>
        public bool VariableEnabled
        {
            get
            {
                // Compares against a literal sentinel text. Any other mapped value, including null
                // or empty, counts as enabled.
                if (ModelObject != null && ModelObject.MappedItem != "(Not Mapped - Disabled)")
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
                // Reading and writing assume ModelObject is not null, unlike DisplayText, which
                // tolerates null.
                return ModelObject.OwnsMappedItem;
            }
            set
            {
                ModelObject.OwnsMappedItem = value;
                OnPropertyChanged("IsAutoCreated");
                // Changing ownership swaps which of the two panels is visible, so their bindings
                // are refreshed as well.
                UpdateUIProperties();
            }
        }

        /// <summary>
        /// Gets a list of Field types
        /// </summary>
        public List<StoryboardFieldType> StoryboardFieldTypes
        {
            get
            {
                List<StoryboardFieldType> fieldOptions = new List<StoryboardFieldType>();
                // A new list is built on every read, holding each declared enum value in
                // declaration order.
                foreach (var myType in Enum.GetValues(typeof(StoryboardFieldType)))
                {
                    fieldOptions.Add((StoryboardFieldType)myType);
                }
                return fieldOptions;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the field display is selected in the UI
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// gets or sets the field type
        /// </summary>
        public StoryboardFieldType FieldType
        {
            get
            {
                return ModelObject.FieldType;
            }
            set
            {
                ModelObject.FieldType = value;
            }
        }

        /// <summary>
        /// Gets a character qualifier for the field type
        /// </summary>
        public string FieldTypeQualifier
        {
            get
            {
                // Float32 gives "d" and String gives "s". Every other type falls back to "i",
                // including any enum member added later.
                switch (this.FieldType)
                {
                    case StoryboardFieldType.Float32:
                        return "d";
                    case StoryboardFieldType.String:
                        return "s";
                    default:
                        return "i";
                }
            }
        }

        /// <summary>
        /// gets or sets the field type string
        /// </summary>
        public String FieldTypeString
        {
            get 
            { 
                return ModelObject.FieldTypeString; 
            }
            set 
            {
                ModelObject.FieldTypeString = value;
            }
        }

        /// <summary>
        /// gets or sets the Storyboard data object variable name
        /// </summary>
        public String StoryboardName
        {
            get
            {
                return ModelObject.StoryboardName;
            }
            set
            {
                ModelObject.StoryboardName = value;
            }
        }


        #endregion

        #region Constructors
        public StoryboardFieldViewModel(StoryboardField fieldModel, StoryboardEvent parent)
            : base(fieldModel, parent)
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
                // A new command instance is returned on each read of this property.
                return new ViewModelDelegateCommand(() =>
                {
                    try
                    {
                        if (ModelObject != null)
                        {
                            object value = null;

                            // String fields use the reserved string dialog with two arguments.
                            // Other types use the variable dialog, which also receives the parent
                            // SequentialActivity's local variables, or null when there is no such
                            // parent.
                            if (ModelObject.FieldType == StoryboardFieldType.String)
                            {
                                var method = stringSelectionForm.GetMethod("SelectVariable", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                                if (method != null)
                                    value = method.Invoke(null, new object[] { true, ModelObject.MappedItem });
                            }
                            else
                            {
                                SequentialActivity sequentialParent = ModelObject.GetParent<SequentialActivity>();
                                var method = variableSelectionForm.GetMethod("SelectVariable", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                                if (method != null)
                                    value = method.Invoke(null, new object[] { true, ModelObject.MappedItem, sequentialParent?.LocalVariables, false });
                            }

                            // Only a string result replaces the mapping, so a null or non-string
                            // return keeps the current item.
                            if (value is string)
                                ModelObject.MappedItem = value as string;
                        }

                        // Runs even when ModelObject is null or no dialog method was found.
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
            // These three are the properties derived from the mapped item and its ownership flag.
            OnPropertyChanged("DisplayText");
            OnPropertyChanged("DisplayTextVisibility");
            OnPropertyChanged("LinkPanelVisibility");
        }
    }
}
