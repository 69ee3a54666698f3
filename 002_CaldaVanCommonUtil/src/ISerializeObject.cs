/*
 * Converts an object to and from a flat object array.
 */
namespace CaldaVan.CommonUtil
{
    public interface ISerializeObject
    {
        object[] Serialize(object target);
        object Deserialize(object[] data);
    }
}
