using galtaNo;
using SolidWorks.Interop.sldworks;

namespace Tests
{
    /// <summary>
    /// The add-in as SolidWorks starts it, from behind the licence check: what ConnectToSW does after the check.
    /// Commands are clicked through the host's command manager, by their callback names.
    /// </summary>
    public class TestAddin : SwAddin
    {
        public readonly SldWorks App = new SldWorks();

        public TestAddin()
        {
            // The same cookie, 1, is used again for SetAddinCallbackInfo and GetCommandManager.
            initAddin(App, 1);
            SWInstance.SetAddinCallbackInfo(this, 1);
            AttachEventHandlers();
            AddCommandMgr();
        }

        public bool Click(string callback) => App.GetCommandManager(1).Click(callback);
    }
}
