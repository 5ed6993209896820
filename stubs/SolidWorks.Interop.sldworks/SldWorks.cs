// Stand-in for the CAD host's interop types that this program names. It is a plain stand-in:
// there is no CAD program here, so the host application does nothing and a model view has no
// picture to give.
using System;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>
    /// The host application object handed to an add-in when it connects.
    /// </summary>
    public class SldWorks
    {
    }

    /// <summary>
    /// A view of a model; the host returns the address of a DIBSECTION of its picture.
    /// </summary>
    public class ModelView
    {
        public int GetViewDIB()
        {
            throw new NotSupportedException("No CAD host is running.");
        }

        public long GetViewDIBx64()
        {
            throw new NotSupportedException("No CAD host is running.");
        }
    }
}

namespace SolidWorks.Interop.swpublished
{
    /// <summary>
    /// What the host calls on an add-in: once when it loads it, once when it unloads it.
    /// </summary>
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);

        bool DisconnectFromSW();
    }
}
