// Stands in for Realm (Realms.RealmObject): base class of the objects a Realm keeps.
namespace Realms
{
    public class RealmObject
    {
    }
}
