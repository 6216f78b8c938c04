/*
 * Adds a selectable IsSelected flag to the shared view-model base.
 */
namespace LanbeTro.Core
{
    public class SelectionItemViewModelBase<M, P> : ViewModelBase<M, P>, IIsSelectable
    {
        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // Passes causeChanges false, so selecting or deselecting notifies bindings without
                // setting HasChanges on the root of the parent chain.
                OnPropertyChanged(nameof(IsSelected), false);
            }
        }

        protected SelectionItemViewModelBase(M modelObject, P parentViewModel)
            : base(modelObject, parentViewModel)
        {
        }
    }
}
