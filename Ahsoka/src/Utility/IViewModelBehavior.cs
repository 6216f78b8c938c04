/*
 * Declares a nullable parent link and a view model behavior that receives each property set with
 * its base and new values.
 */
namespace Ahsoka.Utility
{
    public interface IHasParent
    {
        IHasParent? Parent { get; }
    }

    public interface IViewModelBehavior
    {
        void InitBehavior(ViewModelBase viewModelBase);
        void OnSetValue<T>(T baseValue, T newValue, uint propertyId, string memberName);
    }
}
