/*
 * Hands out data-tier objects for the file named by the inherited Connection. GetSampleFile builds
 * a SampleFile for browser and session data, and GetGenPurpose builds a GenPurposeTxtFile for
 * connection tests. Both return null when Connection is null, and both copy IsCriticalEncryption
 * into RestrictConnectionErrorMsg.
 */
using Topos.TPDBConnection;
using Topos.TPDataTier;
using Topos.ToposExceptions;
using Topos.DatabaseTypes;

using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;

namespace ZalsaLia.Data
{
	/// <summary>
	/// File provider for sample result files.
	/// </summary>
	public class ProviderFile : ProviderFileTxt
	{
		private IGetData			iGetData;


		public ProviderFile()
		{
		}

        public string GetFilename
        {
            get
            {
                return Connection;
            }
        }

        public IGetData GetSampleFile()
        {
            if (Connection != null)
            {
                // Each call builds a new SampleFile and overwrites iGetData, so the field keeps
                // only the latest instance.
                iGetData = new SampleFile(Connection);
                iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
                return iGetData;
            }
            return null;
        }

        public IGenPurpose GetGenPurpose()
        {
            if (Connection != null)
            {
                IGenPurpose igenPurp = new GenPurposeTxtFile(Connection);
                igenPurp.RestrictConnectionErrorMsg = IsCriticalEncryption;
                return igenPurp;
            }
            return null;
        }
	}
}
