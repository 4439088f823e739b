using System.Data;
using System.IO;

using Sherpa.SherpaBSTier;

namespace ZalsaLia.Data
{
    /// <summary>
    /// Business tier for monitored sample result files. Reads them as BSTSamplesFile does and,
    /// after each acquisition, archives and deletes each file read, as its MonitorFileParams say.
    /// </summary>
    public class BSTMonitor : BSTSamplesFile
    {
        private FileArchive mFileArchive = new FileArchive();

        protected override ISetupParams EstablishSetupParams()
        {
            mFileParams = new MonitorFileParams();
            mISetupParams = mFileParams;
            mFileArchive.UpdateMonitorFileParams((MonitorFileParams)mFileParams);
            return mFileParams;
        }

        /// <summary>
        /// Restores the monitor's parameters from a saved session
        /// </summary>
        protected override ISetupParams EstablishSetupParams(Stream stream)
        {
            base.EstablishSetupParams(stream);
            mFileArchive.UpdateMonitorFileParams(mFileParams as MonitorFileParams);
            return mFileParams;
        }

        protected override DataSet GetData()
        {
            DataSet allData = base.GetData();

            // The files read are those of the chosen samples
            foreach (int idx in mFileParams.SampleIDs)
            {
                if (idx <= mFileParams.GetFileCount)
                {
                    string strFilename = (string)mFileParams.GetFileList[idx-1];
                    mFileArchive.ArchiveFile(strFilename);
                    mFileArchive.DeleteFile(strFilename);
                }
            }
            return allData;
        }
    }
}
