// Stand-in for SolidWorks (a CAD system that can't run here): the add-in side of the host: command groups, tabs,
// progress bar, add-in interface and helper tools. A click on a command (CommandManager.Click) asks the add-in's
// enable method, then calls its callback, both by name on the object given to SldWorks.SetAddinCallbackInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>
    /// Keeps command groups, tabs and tab boxes only as lists in memory, where SolidWorks shows
    /// them in its menus, toolbars and CommandManager. Icons, hints, tooltips, positions and menu
    /// or toolbar options are stored or dropped here but never shown. Command ids come from a
    /// counter that starts at 1 and is handed out when a group is activated.
    /// </summary>
    public class CommandManager
    {
        readonly SldWorks _app;
        readonly Dictionary<int, int[]> _registry = new Dictionary<int, int[]>();
        int _nextId = 1;
        public readonly List<CommandGroup> Groups = new List<CommandGroup>();
        public readonly List<CommandTab> Tabs = new List<CommandTab>();

        internal CommandManager(SldWorks app) { _app = app; }

        /// <summary>
        /// Errors is never set and IgnorePreviousVersion has no effect here; a group with the same
        /// UserID is dropped before the new one is added.
        /// </summary>
        public CommandGroup CreateCommandGroup2(int UserID, string Title, string ToolTip, string Hint, int Position, bool IgnorePreviousVersion, ref int Errors)
        {
            RemoveCommandGroup(UserID);
            var group = new CommandGroup(this, UserID, Title);
            Groups.Add(group);
            return group;
        }

        public bool RemoveCommandGroup(int UserID) => Groups.RemoveAll(g => g.UserID == UserID) > 0;

        /// <summary>The user ids of the group's commands, as recorded when the group was last activated.</summary>
        public bool GetGroupDataFromRegistry(int UserID, out object IDs)
        {
            // The ids live only in this manager's memory and are filled in by Activate, so a new
            // SldWorks starts with none, whereas SolidWorks reads ids stored in the Windows
            // registry by an earlier session.
            IDs = _registry.TryGetValue(UserID, out int[] ids) ? ids : null;
            return IDs != null;
        }

        internal void Activated(CommandGroup group)
        {
            foreach (var item in group.Items)
                item.ID = _nextId++;
            _registry[group.UserID] = group.Items.Select(i => i.UserID).ToArray();
        }

        public CommandTab AddCommandTab(int Type, string Title)
        {
            var tab = new CommandTab { Type = Type, Name = Title };
            Tabs.Add(tab);
            return tab;
        }

        public CommandTab GetCommandTab(int Type, string Title) => Tabs.FirstOrDefault(t => t.Type == Type && t.Name == Title);

        public bool RemoveCommandTab(CommandTab Tab) => Tabs.Remove(Tab);

        /// <summary>Host side of a click on the command whose callback has that name: runs it if its enable method answers 1.</summary>
        public bool Click(string callbackName)
        {
            var item = Groups.Where(g => g.Active).SelectMany(g => g.Items).FirstOrDefault(i => i.Callback == callbackName);
            var target = _app.CallbackObject;
            if (item == null || target == null)
                return false;
            if (item.EnableMethod != "" && !Equals(target.GetType().GetMethod(item.EnableMethod).Invoke(target, null), 1))
                return false;
            target.GetType().GetMethod(item.Callback).Invoke(target, null);
            return true;
        }
    }

    public class CommandGroup
    {
        public class Command
        {
            public string Name, Callback, EnableMethod;
            public int UserID, ID;
        }

        readonly CommandManager _manager;
        public readonly List<Command> Items = new List<Command>();
        public int UserID { get; }
        public string Title { get; }
        public bool Active { get; private set; }
        public bool HasToolbar { get; set; }
        public bool HasMenu { get; set; }
        public int ShowInDocumentType { get; set; }
        public object LargeIconList { get; set; }
        public object SmallIconList { get; set; }
        public object LargeMainIcon { get; set; }
        public object SmallMainIcon { get; set; }
        public object IconList { get; set; }
        public object MainIconList { get; set; }

        internal CommandGroup(CommandManager manager, int userID, string title)
        {
            _manager = manager;
            UserID = userID;
            Title = title;
        }

        public int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption)
        {
            Items.Add(new Command { Name = Name, Callback = CallbackFunction, EnableMethod = EnableMethod ?? "", UserID = UserID });
            return Items.Count - 1;
        }

        /// <summary>
        /// Adds no spacer and only returns true.
        /// </summary>
        public bool AddSpacer2(int Position, int MenuTBOption) => true;

        public bool Activate()
        {
            _manager.Activated(this);
            return Active = true;
        }

        /// <summary>The command id the host gave the item at that index (after Activate).</summary>
        public int this[int index] => Items[index].ID;
    }

    public class CommandTab
    {
        public int Type;
        public string Name;
        public readonly List<CommandTabBox> Boxes = new List<CommandTabBox>();

        public CommandTabBox AddCommandTabBox()
        {
            var box = new CommandTabBox();
            Boxes.Add(box);
            return box;
        }
    }

    public class CommandTabBox
    {
        public readonly List<int> CommandIDs = new List<int>();

        public bool AddCommands(object CommandIDs, object TextType)
        {
            this.CommandIDs.AddRange((int[])CommandIDs);
            return true;
        }
    }

    /// <summary>
    /// Only records the position and title: no bar is shown, and Upper plays no part.
    /// </summary>
    public class UserProgressBar
    {
        public int Position { get; private set; }
        public string Title { get; private set; }

        public bool Start(int Lower, int Upper, string Title)
        {
            Position = Lower;
            this.Title = Title;
            return true;
        }

        public int UpdateProgress(int Position)
        {
            this.Position = Position;
            return 0;
        }

        public bool UpdateTitle(string Title)
        {
            this.Title = Title;
            return true;
        }

        public bool End() => true;
    }
}

namespace SolidWorks.Interop.swpublished
{
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }
}

namespace SolidWorksTools
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SwAddinAttribute : Attribute
    {
        public string Description { get; set; }
        public string Title { get; set; }
        public bool LoadAtStartup { get; set; }
    }
}

namespace SolidWorksTools.File
{
    /// <summary>Writes images embedded in an assembly to files the host reads (icons); Dispose deletes them.</summary>
    public class BitmapHandler : IDisposable
    {
        readonly List<string> _files = new List<string>();

        /// <summary>Writes the embedded image to a file and returns its path.</summary>
        public string CreateFileFromResourceBitmap(string BitmapName, Assembly Assembly)
        {
            string file = Path.Combine(Path.GetTempPath(), BitmapName);
            using (var resource = Assembly.GetManifestResourceStream(BitmapName))
            {
                using (var output = System.IO.File.Create(file))
                    resource.CopyTo(output);
            }
            _files.Add(file);
            return file;
        }

        public void Dispose()
        {
            foreach (var file in _files)
                System.IO.File.Delete(file);
            _files.Clear();
        }
    }
}
