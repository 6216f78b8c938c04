/*
 * Pairs a view model with the model object it wraps; the model can be replaced.
 */
namespace LanbeTro.Core
{
    public interface IViewModel<M>
    {
        M ModelObject { get; set; }
    }
}
