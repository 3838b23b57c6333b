/*
 * Base for handlers bound to one open document and the add-in. AttachEventHandlers registers
 * OnDestroy for the document's destroy notification; when it fires, the handler unregisters itself
 * and asks the add-in to drop its handler for that document. The part, assembly and drawing
 * subclasses only narrow the document type.
 */
namespace SW_API.Addin
{
    /// <summary>
    /// Handles the events of one open document for the add-in; detaches itself when the document closes.
    /// </summary>
    public abstract class EvtHandler
    {
        protected ModelDocument _document;
        protected AddIn _addin;

        protected EvtHandler(ModelDocument document, AddIn addin)
        {
            _document = document;
            _addin = addin;
        }

        /// <summary>
        /// Overrides should call this base so that OnDestroy stays registered, or the handler would
        /// never detach when its document closes.
        /// </summary>
        public virtual bool AttachEventHandlers()
        {
            _document.registerDestroyNotifyEventHandler(OnDestroy);
            return true;
        }

        public virtual bool DetachEventHandlers()
        {
            _document.unregisterDestroyNotifyEventHandler(OnDestroy);
            return true;
        }

        /// <summary>
        /// Does nothing and always returns true.
        /// </summary>
        public bool ConnectModelViews()
        {
            return true;
        }

        protected int OnDestroy(int destroyType)
        {
            // The handler unhooks its own events first, then the add-in removes it from its table
            // of document handlers.
            DetachEventHandlers();
            _addin.DetachModelEventHandler(_document);
            return 0;
        }
    }

    public class PartEvtHandler : EvtHandler
    {
        public PartEvtHandler(PartDocument document, AddIn addin) : base(document, addin)
        {
        }
    }

    public class AssemblyEvtHandler : EvtHandler
    {
        public AssemblyEvtHandler(AssemblyDocument document, AddIn addin) : base(document, addin)
        {
        }
    }

    public class DrwEvtHandler : EvtHandler
    {
        public DrwEvtHandler(DrawingDocument document, AddIn addin) : base(document, addin)
        {
        }
    }
}
