/*
 * Names an action by application, name and data, both as text and as a data entity.
 */
namespace IxtaTix.ObjectModel.Programming
{
    public interface ISystemAction
    {
        string ActionApplication { get; set; }
        string ActionData { get; set; }
        string ActionName { get; set; }

        ApplicationDataBase ActionDataEntity { get; set; }
    }
}
