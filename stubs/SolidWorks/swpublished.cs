// Stands in for SolidWorks: the add-in interface of SolidWorks.Interop.swpublished.
namespace SolidWorks.Interop.swpublished
{
    /// <summary>An add-in SolidWorks connects to on load and disconnects from on unload.</summary>
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }
}
