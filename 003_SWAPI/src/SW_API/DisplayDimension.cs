/*
 * Wraps a native SolidWorks display dimension and forwards each call to it; the annotation and
 * dimension getters build a new wrapper on every call.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SW_API
{
    public class DisplayDimension
    {
        private SolidWorks.Interop.sldworks.DisplayDimension _dimension;

        #region Constructors
        internal DisplayDimension(SolidWorks.Interop.sldworks.DisplayDimension dimension)
        {
            _dimension = dimension;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Set the whole text of the dimension
        /// </summary>
        public void SetText(string text)
        {
            // Passing the all-parts selector replaces every text part of the dimension at once
            // rather than one part.
            _dimension.SetText((int)(swDimensionTextParts_e.swDimensionTextAll), text);
        }


        #endregion

        #region Properties
        public bool ShowDimensionValue
        {
            get
            {
                return _dimension.ShowDimensionValue;
            }
            set
            {
                _dimension.ShowDimensionValue = value;
            }
        }
        #endregion


        public string GetNameForSelection()
        {
            return _dimension.GetNameForSelection();
        }

        public Annotation GetAnnotation()
        {
            return new Annotation(_dimension.GetAnnotation());
        }
        public Dimension GetDimension(int chamferIx = 0)
        {
            // chamferIx is forwarded unchanged to GetDimension2, with 0 as the default when the
            // caller gives none.
            return new Dimension(_dimension.GetDimension2(chamferIx));
        }
    }
}
