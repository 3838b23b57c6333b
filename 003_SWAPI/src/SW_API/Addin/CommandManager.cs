/*
 * Thin wrappers over SolidWorks' command manager, tabs and tab boxes. CommandManager gets the
 * native manager for the add-in cookie; groups and tabs are created, looked up and removed through
 * it. A tab box comes from a tab, and commands are added to a box by their ids.
 */
using SolidWorks.Interop.swconst;

namespace SW_API.Addin
{
    /// <summary>
    /// Document types that command tabs are shown for.
    /// </summary>
    public enum DocumentTypes
    {
        /// <summary>
        /// Each member equals its swDocumentTypes_e value, so casting to int yields the code
        /// SolidWorks expects.
        /// </summary>
        Part = swDocumentTypes_e.swDocPART,
        Assembly = swDocumentTypes_e.swDocASSEMBLY,
        Drawing = swDocumentTypes_e.swDocDRAWING
    }

    /// <summary>
    /// The add-in's command groups and command tabs.
    /// </summary>
    public class CommandManager
    {
        internal SolidWorks.Interop.sldworks.CommandManager _commandManager;

        public CommandManager(SldWorks swInstance, int cookie)
        {
            _commandManager = swInstance._sldWorks.GetCommandManager(cookie);
        }

        /// <summary>
        /// The registry ids arrive as object; when they are not an int array, ids is null, even if
        /// found is true.
        /// </summary>
        public bool GetGroupDataFromRegistry(int userId, out int[] ids)
        {
            object registryIds;
            bool found = _commandManager.GetGroupDataFromRegistry(userId, out registryIds);
            ids = registryIds as int[];
            return found;
        }

        public CommandGroup CreateCommandGroup(int userId, string title, string toolTip, string hint, bool ignorePreviousVersion, int position)
        {
            int errors = 0;
            // The native call takes position before ignorePreviousVersion, the reverse of this
            // method's parameter order, and fills errors with its error code.
            var commandGroup = _commandManager.CreateCommandGroup2(userId, title, toolTip, hint, position, ignorePreviousVersion, ref errors);
            if (commandGroup == null)
            {
                // A null group means creation failed; the thrown message carries the title and
                // SolidWorks' error code.
                throw new SWAPIException($"Failed to create command group {title}! Error {errors}");
            }
            return new CommandGroup(commandGroup);
        }

        public bool RemoveCommandGroup(int userId)
        {
            return _commandManager.RemoveCommandGroup(userId);
        }

        public CommandTab GetCommandTab(DocumentTypes docType, string name)
        {
            var tab = _commandManager.GetCommandTab((int)docType, name);
            // Null when the document type has no tab with that name, letting callers tell a
            // missing tab from an existing one.
            return tab == null ? null : new CommandTab(tab);
        }

        public CommandTab AddCommandTab(DocumentTypes docType, string name)
        {
            return new CommandTab(_commandManager.AddCommandTab((int)docType, name));
        }

        public bool RemoveCommandTab(CommandTab tab)
        {
            // The tab must be one this wrapper returned, since only its wrapped native tab is
            // passed on.
            return _commandManager.RemoveCommandTab(tab._commandTab);
        }
    }

    /// <summary>
    /// Created only by CommandManager; it keeps the native tab so that RemoveCommandTab can hand it
    /// back.
    /// </summary>
    public class CommandTab
    {
        internal SolidWorks.Interop.sldworks.CommandTab _commandTab;

        internal CommandTab(SolidWorks.Interop.sldworks.CommandTab commandTab)
        {
            _commandTab = commandTab;
        }

        public CommandTabBox AddCommandTabBox()
        {
            return new CommandTabBox(_commandTab.AddCommandTabBox());
        }
    }

    public class CommandTabBox
    {
        internal SolidWorks.Interop.sldworks.CommandTabBox _commandTabBox;

        internal CommandTabBox(SolidWorks.Interop.sldworks.CommandTabBox commandTabBox)
        {
            _commandTabBox = commandTabBox;
        }

        /// <summary>
        /// The two arrays are parallel: the style at position i applies to the command id at
        /// position i.
        /// </summary>
        public bool AddCommands(int[] commandIds, int[] textDisplayStyles)
        {
            return _commandTabBox.AddCommands(commandIds, textDisplayStyles);
        }
    }
}
