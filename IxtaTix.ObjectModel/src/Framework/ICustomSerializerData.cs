/*
 * Gets and sets an object's custom serializer data as one string.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface ICustomSerializerData
    {
        string GetData();
        void SetData(string customData);
    }
}
