/*
 * Wraps a native body folder so callers get its contents as managed Body objects that share the
 * same SldWorks instance.
 */
using System.Collections.Generic;

namespace SW_API
{
    public class BodyFolder
    {
        internal SolidWorks.Interop.sldworks.BodyFolder _bodyFolder;
        private SldWorks _swInstance;

        internal BodyFolder(SolidWorks.Interop.sldworks.BodyFolder bodyFolder, SldWorks swInstance)
        {
            _bodyFolder = bodyFolder;
            _swInstance = swInstance;
        }

        public int GetBodyCount()
        {
            return _bodyFolder.GetBodyCount();
        }

        public List<Body> GetBodies()
        {
            List<Body> bodies = new List<Body>();
            // The native call returns an untyped collection; when it is null, an empty list is
            // returned rather than null.
            dynamic bodyObjects = _bodyFolder.GetBodies();

            if (bodyObjects == null) return bodies;

            foreach (object body in bodyObjects)
            {
                // Items that are not Body2 are skipped, so the list can hold fewer entries than
                // GetBodyCount reports.
                var nativeBody = body as SolidWorks.Interop.sldworks.Body2;
                if (nativeBody != null)
                {
                    bodies.Add(new Body(nativeBody, _swInstance));
                }
            }

            return bodies;
        }
    }
}
