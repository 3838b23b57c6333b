using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
	/// <summary>
	/// Abstract base class.
	/// <para>SketchSegments are segmented, closed-form entities used to represent the geometry
	/// (for example, lines, arcs, splines) that compose a sketch. SketchSegments also are the
	/// topological elements of a sketch wire body.</para>
	/// </summary>
	/// <seealso cref="Sketch"/>
	public class SketchSegment : SWObject
	{
		internal SolidWorks.Interop.sldworks.SketchSegment _sketchSegment;
        protected internal int[] _id;
        protected internal String _uniqueId;
        protected internal Sketch _sketch;

		internal SketchSegment(global::SolidWorks.Interop.sldworks.SketchSegment sketchSegment, Sketch sketch)
		{
			this._sketchSegment = sketchSegment;
            this._sketch = sketch;
            // The ID is read once here, so a failing interop call makes construction throw
            // SWAPIException. The stored copy is not refreshed later.
            this._id = GetID();
		}

		/// <summary>
		/// Returns or sets the layer to which this sketch entity belongs.
		/// </summary>
		public string Layer
		{
			get
			{
				return _sketchSegment.Layer;
			}
			set
			{
				// Writes straight through to the SolidWorks entity; there is no cached copy to
				// keep in sync.
				_sketchSegment.Layer = value;
			}
		}

		/// <summary>
		/// Returns the length of this sketch segment.
		/// </summary>
		public double Length
		{
			get
			{
				return _sketchSegment.GetLength();
			}
		}

        public string UniqueId
        {
            get 
            {
                return _uniqueId;
            }
        }

        public Sketch Sketch
        {
            get
            {
                return _sketch;
            }
        }

        /// <summary>
        /// Queries SolidWorks on every call, unlike the _id captured at construction.
        /// </summary>
        public int[] GetID()
        {
            try
            {
                return _sketchSegment.SW_GetID();
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException("GetID failed!", ex);
            }
        }

		public override bool Select(Boolean append, SelectData selectData)
		{
            try
            {
                // Interop failures are rethrown as SWAPIException with the original as the inner
                // exception, matching the other wrappers.
                return _sketchSegment.SW_Select(append, selectData);
            }
            catch (System.Exception ex)
            {
                throw new SWAPIException("Select failed!", ex);
            }
		}

        /// <summary>
        /// This flag is set true if this SketchSegment is a construction
        /// geometry line.
        /// </summary>
        public bool ConstructionGeometry
        {
            get
            {
                return _sketchSegment.ConstructionGeometry;
            }
            set
            {
                _sketchSegment.ConstructionGeometry = value;
            }
        }

	}
}
