/*
 * Base class holding a settable Key string that starts out empty.
 */
namespace SKGL
{
    public abstract class BaseConfiguration
    {
        public virtual string Key { get { return _key; } set { _key = value; } }

        protected internal string _key = "";
    }
}
