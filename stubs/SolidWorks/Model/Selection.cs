// Stand-in for SolidWorks (a CAD system that can't run here): a document's selection list (objects with their marks).
using System.Collections.Generic;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    public class SelectData
    {
        internal SelectionMgr Manager;
        public int Mark { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public class SelectionMgr
    {
        internal readonly ModelDoc2 Doc;
        internal readonly List<(object Item, int Mark)> Items = new List<(object, int)>();
        List<(object, int)> _suspended;

        internal SelectionMgr(ModelDoc2 doc) { Doc = doc; }

        /// <summary>Adds the object to the selection (after clearing it unless appending); selecting it again keeps one entry.</summary>
        internal bool Select(object item, bool append, int mark)
        {
            if (item == null)
                return false;
            if (!append)
                Items.Clear();
            Items.RemoveAll(i => i.Item == item);
            Items.Add((item, mark));
            Doc.Raise("UserSelectionPostNotify");
            return true;
        }

        internal bool Select(object item, bool append, SelectData data) => Select(item, append, data?.Mark ?? 0);

        /// <summary>The selected objects with this mark (-1: all).</summary>
        internal IEnumerable<object> Selected(int mark) => Items.Where(i => mark == -1 || i.Mark == mark).Select(i => i.Item);

        public SelectData CreateSelectData() => new SelectData { Manager = this };
        public int GetSelectedObjectCount2(int Mark) => Selected(Mark).Count();
        /// <summary>The selected object at the 1-based index among those with the mark.</summary>
        public object GetSelectedObject6(int Index, int Mark) => Selected(Mark).ElementAtOrDefault(Index - 1);
        public bool EnableContourSelection { get; set; }
        public void SuspendSelectionList()
        {
            _suspended = Items.ToList();
            Items.Clear();
        }
        public void ResumeSelectionList()
        {
            if (_suspended == null)
                return;
            Items.Clear();
            Items.AddRange(_suspended);
            _suspended = null;
        }

        /// <summary>The name and type that SelectByID2 takes to select the object again.</summary>
        public bool GetSelectByIdSpecification(object SelObj, out string SelectByString, out string ObjectType, out int Type)
        {
            var e = SelObj as Entity;
            SelectByString = e?.SelName ?? Doc.NameOf(SelObj) ?? "";
            ObjectType = e?.SelType ?? Doc.TypeOf(SelObj) ?? "";
            Type = e?.GetType() ?? 0;
            return SelectByString != "";
        }
    }
}
