   using System;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;

 
namespace IxtaTix.WindowsClient.Framework
{
    public partial class BaseComponentUI : UserControl
    {
        #region Private Instance Fields
        /// <summary>
        /// Holds the entity being edited. NameChanged fires after the name text box validates, with
        /// that box as sender; NotifyNameChange sends this control instead.
        /// </summary>
        private EntityBase entityObject;
        #endregion

        public event EventHandler NameChanged;

        #region Public Instance Properies
        /// <summary>
        /// Gets base entity object for base component
        /// </summary>
        public virtual EntityBase EntityObject
        {
            get { return entityObject; }
        }

        /// <summary>
        /// Name property for the base component object
        /// </summary>
        public virtual string EntityName
        {
            // Reads the text box, not the entity, so it reflects unsaved edits.
            get { return textBoxName.Text; }
        }

        public virtual string Label 
        { 
            get; 
            set;
        }
        #endregion  

        /// <summary>
        /// Default constructor for base component
        /// </summary>
        public BaseComponentUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets entity object to the base componenct
        /// </summary>
        /// <param name="entityObject">Entity object</param>
        public void SetEntityObject(EntityBase entityObject)
        {
            // The field is set before the hook, so overrides can read EntityObject.
            this.entityObject = entityObject;
            OnEntityObjectChanged(entityObject);
        }

        protected virtual void OnEntityObjectChanged(EntityBase entityObject)
        {
        }

        private void RaiseNameChanged(object sender, EventArgs e)
        {
            if(NameChanged != null)
                NameChanged(sender, e);
        }

        protected void NotifyNameChange()
        {
            RaiseNameChanged(this, EventArgs.Empty);
        }

        public virtual bool ShowErrorItem(ValidationError errorItem)
        {
            // The base shows no error item and reports false.
            return false;
        }
    }
}
