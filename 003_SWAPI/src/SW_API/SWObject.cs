/*
 * Base class whose Select does nothing and returns false unless a subclass overrides it.
 */
namespace SW_API
{
    public abstract class SWObject
    {
        public virtual bool Select(bool append, SelectData selectData)
        {
            return false;
        }
    }
}
