// Stand-in for the host framework's Topos connection, database-type and exception types
// (Topos.TPDBConnection, Topos.DatabaseTypes, Topos.ToposExceptions). Only what the add-in calls.
using System;

namespace Topos.TPDBConnection
{
    /// <summary>
    /// A provider holds the connection that the host hands a business tier.
    /// </summary>
    public abstract class Provider
    {
        private string mConnection;
        private bool mIsCriticalEncryption;

        public string Connection
        {
            get { return mConnection; }
            set { mConnection = value; }
        }

        /// <summary>
        /// When true, connection errors must not show the connection itself.
        /// </summary>
        public bool IsCriticalEncryption
        {
            get { return mIsCriticalEncryption; }
            set { mIsCriticalEncryption = value; }
        }
    }

    /// <summary>
    /// A provider whose connection is the path of a text file.
    /// </summary>
    public class ProviderFileTxt : Provider
    {
    }

    /// <summary>
    /// The connection information the host hands to EstablishProvider.
    /// </summary>
    public class DBConnection
    {
        private string mConnection;

        public DBConnection(string connection)
        {
            mConnection = connection;
        }

        public string Connection
        {
            get { return mConnection; }
        }
    }
}

namespace Topos.DatabaseTypes
{
    public enum ProviderType
    {
        File
    }
}

namespace Topos.ToposExceptions
{
    public class BSTierException : Exception
    {
        public BSTierException(string message) : base(message)
        {
        }

        public BSTierException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

// Imported by the add-in, which needs no type from them; a namespace is only seen from another
// assembly through a type in it.
namespace Topos.ToposBSTierErrors
{
    internal static class NamespaceMarker
    {
    }
}

namespace Topos.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
