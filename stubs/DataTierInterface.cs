// Stand-in for the host framework's data tier interfaces (Sherpa.DataTierInterface).
using System.Data;
using Sherpa.SherpaBSTier;

namespace Sherpa.DataTierInterface
{
    /// <summary>
    /// Reads a data source into a DataSet, for the browser or for a session.
    /// </summary>
    public interface IGetData
    {
        bool RestrictConnectionErrorMsg { get; set; }
        void GetBrowserData(DataSet dataSet, ISetupParams setupParam);
        void GetSessionData(DataSet dataSet, ISetupParams setupParam);
    }

    /// <summary>
    /// Checks that a data source can be reached.
    /// </summary>
    public interface IGenPurpose
    {
        bool RestrictConnectionErrorMsg { get; set; }
        void TestConnection();
    }
}

// Imported by the add-in, which needs no type from it; a namespace is only seen from another
// assembly through a type in it.
namespace Sherpa.BSTierInterface
{
    internal static class NamespaceMarker
    {
    }
}
