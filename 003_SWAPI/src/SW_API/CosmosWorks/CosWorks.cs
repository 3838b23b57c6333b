/*
 * Wraps the Simulation add-in object. The object-typed constructor casts and throws
 * InvalidCastException for any other type, and ActiveDoc returns null when there is no active
 * document.
 */
namespace SW_API.CosmosWorks
{
    public class CosWorks
    {
        internal SolidWorks.Interop.cosworks.CosmosWorks _cosWorks;

        public CosWorks(object cosWorks)
        {
            _cosWorks = (SolidWorks.Interop.cosworks.CosmosWorks)cosWorks;
        }

        public CosWorks(SolidWorks.Interop.cosworks.CosmosWorks cosWorks)
        {
            _cosWorks = cosWorks;
        }

        public CWModelDoc ActiveDoc
        {
            get
            {
                if (_cosWorks.ActiveDoc == null)
                { return null; }
                return new CWModelDoc(_cosWorks.ActiveDoc);
            }
        }
    }
}
