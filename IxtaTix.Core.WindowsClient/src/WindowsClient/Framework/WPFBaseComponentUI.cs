/*
 * Hosts a WPF component inside a WinForms BaseComponentUI through an ElementHost, and passes the
 * label, the entity and error display on to it. When the entity has a name, its PropertyChanged
 * event is watched so that Name changes raise NotifyNameChange. SetBaseComponentUI must run before
 * the entity is set or the label is used, since those members call the hosted component directly.
 */
using System.Windows.Forms;
using System.Windows;
using IxtaTix.ObjectModel.Framework;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using MindFusion.Common;

namespace IxtaTix.WindowsClient.Framework
{
    public partial class WPFBaseComponentUI : BaseComponentUI
    {
        // Entity name is a name of your entity. 
        public override string EntityName
        {
            get
            {
                // The cast throws InvalidCastException if the entity does not implement IHasName.
                return ((IHasName)EntityObject).Name;
            }
        }

        private IWPFViewComponentUI wpfComponent;

        //
        // The label is taken from the hosted WPF component.
        //
        public override string Label
        {
            get
            {
                return wpfComponent.Label;
            }
            set
            {
                wpfComponent.Label = value;
            }
        }

        public WPFBaseComponentUI() : base()
        {
            InitializeComponent();
        }

        // make sure that you set base componentUI before SetEntity
        public void SetBaseComponentUI(IWPFViewComponentUI componentUI)
        {
            this.wpfComponent = componentUI;
            // If the component is not a UIElement, the "as" cast yields null and the host stays
            // empty.
            this.elementHost1.Child = componentUI as System.Windows.UIElement;
        }

        protected override void OnEntityObjectChanged(EntityBase entityObject)
        {
            // The handler is removed before it is added, so setting the same entity twice does not
            // attach it twice.
            if ((entityObject != null) && (entityObject is IHasName))
            {
                ((INotifyPropertyChanged)entityObject).PropertyChanged -= new PropertyChangedEventHandler(this.WPFBaseComponentUI_PropertyChanged);
            }
            base.OnEntityObjectChanged(entityObject);
            // wpfComponent must already be set through SetBaseComponentUI, or this line throws
            // NullReferenceException.
            wpfComponent.SetEntityObject(entityObject);
            if ((entityObject != null) && (entityObject is IHasName))
            {
                ((INotifyPropertyChanged)entityObject).PropertyChanged += new PropertyChangedEventHandler(this.WPFBaseComponentUI_PropertyChanged);
            }
        }
        /// <summary>
        /// Only a change to the "Name" property is forwarded; all other property changes are
        /// ignored.
        /// </summary>
        private void WPFBaseComponentUI_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                NotifyNameChange();
            }
        }

        public override bool ShowErrorItem(ValidationError errorItem)
        {
            // The hosted WPF component decides whether it can show the error and returns the
            // result.
            return wpfComponent.ShowErrorItem(errorItem);
        }
    }
}
