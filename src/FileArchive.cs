using System;
using System.Threading;
using System.IO;

using Topos.ToposExceptions;
using Sherpa.BSTierInterface;

namespace ZalsaLia.Data
{
	/// <summary>
	/// Summary description for FileArchive.
	/// </summary>
	public class FileArchive
	{
        /// <summary>
        /// Null means no archive file is in use yet, so the next archive call creates or adopts
        /// one.
        /// </summary>
        private string					mLastCreatedFileName;
		private DateTime				mLastCreatedDateTime;
        private	MonitorFileParams		mMonitorFileParams = null;
        
 		public FileArchive()
		{
            mLastCreatedFileName = null;
            mLastCreatedDateTime = new DateTime(2010, 1, 1);
        }
		
        private void Archive(string fileToArchive)
        {
            // now = current time
            DateTime now = DateTime.Now;

            // if mLastCreatedFileName == null just archive (no need to check for the Save New File option
            //   because the initial creation of the Archive File must always be created new)
            if( mLastCreatedFileName == null)
            {
                // Also covers the restart case: SaveNewFile adopts an existing archive file of the
                // same name.
                SaveNewFile(fileToArchive);
                return;
            }

            // else, the mLastCreatedFileName is not null so we need to check the Save New File option
            if (mMonitorFileParams.NewArchFilename_Rate == MonitorFileParams.NewArchFilenameRate.perDataChange)
            {
                // A new file on every call; when the date format yields the same name twice,
                // SaveNewFile throws.
                SaveNewFile(fileToArchive);
                return;
            }
            // else - Save to Archive
            else
            #region 	// Determine time from last created to add and compare to now

            if ( mMonitorFileParams.NewArchFilename_Rate == MonitorFileParams.NewArchFilenameRate.perHour)
                now = mLastCreatedDateTime.AddHours(1);
            else if( mMonitorFileParams.NewArchFilename_Rate == MonitorFileParams.NewArchFilenameRate.perDay)
                now = mLastCreatedDateTime.AddDays(1);
            else if( mMonitorFileParams.NewArchFilename_Rate == MonitorFileParams.NewArchFilenameRate.perWeek)
                now = mLastCreatedDateTime.AddDays(7);
            else if( mMonitorFileParams.NewArchFilename_Rate == MonitorFileParams.NewArchFilenameRate.perMonth)
                now = mLastCreatedDateTime.AddMonths(1);

            #endregion

            // Example for perHour: with the last file created at 10:15, calls after 11:15 start a
            // new file and earlier calls append.
            if (DateTime.Now.CompareTo(now) > 0)
            {
                SaveNewFile(fileToArchive);
            }
            else
            {
                AppendFile(fileToArchive);
            }            
        }
        
        #region Archive Helper Methods

		/// <summary>
		/// Saves Log data marked for archving 
		/// </summary>
        private void SaveNewFile(string fileToArchive)
		{
            // Shown in the error message if building the name fails.
            string strArchFile = "Build Destination file problem";
			try
			{
                strArchFile = BuildArchFilename(fileToArchive);

                // if the Archive file does not exist
                if (!File.Exists(strArchFile))
                {
                    File.Copy(fileToArchive, strArchFile);
                    mLastCreatedFileName = strArchFile;
                    mLastCreatedDateTime = DateTime.Now;
                }
                // if CreatedFileName is null it might be during a restart - use exisiting file data as your marker
                else if (mLastCreatedFileName == null)
                {
                    // The existing file's creation time stands in for the last creation time.
                    // Archive then runs again with a non-null name, so this branch is not taken a
                    // second time.
                    mLastCreatedFileName = strArchFile;
                    mLastCreatedDateTime = File.GetCreationTime(strArchFile);
                    Archive(fileToArchive);
                }
                else
                {
                    throw new BSTierException(String.Format("Archive Failure. Archive File already exist - {0}\n " + 
                    "The DateTime filename qualifier might not be unique enough for the Create New File Frequency rate (e.g. for file DateTime format '_yyyMMdd' you need to select at least a new file frequency of 'perDay'.  New file frequency 'perHour' will fail.)", strArchFile));
                }

            }
            catch(SystemException e)
			{
                throw new BSTierException(String.Format("Archive Failure. Failed archiving File - {0} to File - {1}", fileToArchive, strArchFile), e);
			}
		}
		
		/// <summary>
		/// Appends Log data marked for archving 
		/// </summary>
        private void AppendFile(string fileToArchive)
		{
            string strFileData = null;
			// read LogFile data
			try
			{
                // The whole file is read into memory before anything is appended.
                using (StreamReader reader = new StreamReader(fileToArchive))
                {
                    strFileData = reader.ReadToEnd();                    
                }
            
            }
            catch(SystemException e)
			{
				throw new BSTierException("Archive Failure. Failed reading file data to archive - " + fileToArchive, e);
			}
			 
            // Save all remaining data to the archive file
		  	try
			{
                // An empty file is still appended, as an empty write.
                if (strFileData != null)
                {
                    using (StreamWriter writer = File.AppendText(mLastCreatedFileName))
                    {
                        writer.Write(strFileData);
                    }
                }
            }
            // Must be list for new file; where none can be made either, the append's failure is told
            catch(SystemException e)
			{
                try
                {
                    SaveNewFile(fileToArchive);
                }
                catch(BSTierException)
                {
                    // The append failure is reported, not the failure of the new-file attempt.
                    throw new BSTierException(String.Format("Archive Failure. Failed appending File - {0} to File - {1}", fileToArchive, mLastCreatedFileName), e);
                }
            }
		}

        /// <summary>
        /// Builds the archive file name for the given file
        /// </summary>
        /// <param name="fullFilename">The file to archive</param>
        /// <returns>The archive file name</returns>
        private string BuildArchFilename(string fullFilename)
		{
            string strArchFilename = null;
            // With no date applied, the same source always maps to the same archive name.
            string filename = Path.GetFileNameWithoutExtension(fullFilename);
            string strExt = Path.GetExtension(fullFilename);

            if (mMonitorFileParams.IsApplyDate == false)
			{		
                strArchFilename = String.Format(@"{0}\{1}{2}", mMonitorFileParams.ArchivePath, filename, strExt);
            }
            else
                if ( mMonitorFileParams.ArchDateAppendLoc == MonitorFileParams.ArchDateLoc.Prefix)
			{		
                strArchFilename = String.Format(@"{0}\{1}{2}{3}", mMonitorFileParams.ArchivePath, DateTime.Now.ToString(mMonitorFileParams.ArchiveDateFormat), filename, strExt);
			}
			else
			{
                // Example: ArchivePath "C:\Arch", file "run.csv", format "_HH" at 2 pm gives
                // "C:\Arch\run_14.csv"; the prefix form gives "C:\Arch\_14run.csv".
                strArchFilename = String.Format(@"{0}\{1}{2}{3}", mMonitorFileParams.ArchivePath, filename, DateTime.Now.ToString(mMonitorFileParams.ArchiveDateFormat), strExt);
            }
            
            return strArchFilename;
        }

        #endregion Archive Helper Methods
        

		/* Monitor specific */
		/// <summary>
		/// Sets the monitor file parameters and resets the archive state
		/// </summary>
		/// <param name="monitorFileParams"></param>
        public void UpdateMonitorFileParams(MonitorFileParams monitorFileParams)
		{
            mMonitorFileParams = monitorFileParams;

            // Cleared so the next archive call starts or adopts a file under the new settings.
            mLastCreatedFileName = null;
            mLastCreatedDateTime	= new DateTime(2010, 1, 1);
		}

        public void ArchiveFile(string fileToArchive)
		{
			// Archive if archiving is enabled
            if(mMonitorFileParams != null && mMonitorFileParams.IsArchive)
            {
                // Nothing is archived until parameters with archiving enabled are set.
                Archive(fileToArchive);
            }
        }

        public void DeleteFile(string file)
        {
            if (mMonitorFileParams != null && mMonitorFileParams.IsDeleteFile)
            {
                // A file that is already gone is not an error.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

	}
}
