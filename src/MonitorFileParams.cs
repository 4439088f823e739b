/*
 * Holds a monitor session's archive and delete settings on top of the inherited file parameters,
 * and saves and restores them through ISerializable. GetObjectData writes each setting under a
 * string key after the base class's values. The protected constructor reads them back after the
 * base constructor has run. A new instance archives nothing, deletes nothing and has no archive
 * folder; it puts the date format _yyyyMMdd in as a suffix and starts a new archive file per day.
 */
using System;
using System.Runtime.Serialization;

namespace ZalsaLia.Data
{
    /// <summary>
    /// Session settings for monitored result files: whether and where each file read is archived,
    /// how the archive file is named and how often a new one is started, and whether the file
    /// is deleted once read.
    /// </summary>
    [Serializable]
    public class MonitorFileParams : FileParams, ISerializable
    {
        /// <summary>
        /// Members take implicit values 0 and 1 in declaration order, and a saved session holds the
        /// enum value, so inserting or reordering members changes what a saved session restores.
        /// </summary>
        public enum ArchDateLoc
        {
            Prefix,
            Suffix
        }

        /// <summary>
        /// The same rule holds here: perDataChange is 0 and perMonth is 4, and any reordering
        /// shifts them.
        /// </summary>
        public enum NewArchFilenameRate
        {
            perDataChange,
            perHour,
            perDay,
            perWeek,
            perMonth
        }

        private bool mIsArchive;
        private bool mIsDeleteFile;
        private string mArchivePath;
        private bool mIsApplyDate;
        /// <summary>
        /// As a DateTime custom format this gives an underscore, then eight digits: four for the
        /// year and two each for the month and the day.
        /// </summary>
        private string mArchiveDateFormat = "_yyyyMMdd";
        private ArchDateLoc mArchDateAppendLoc = ArchDateLoc.Suffix;
        private NewArchFilenameRate mNewArchFilenameRate = NewArchFilenameRate.perDay;

        public MonitorFileParams()
        {
        }

        /// <summary>
        /// Every key must be in the stream, since the SerializationInfo getters throw
        /// SerializationException for a missing name; the stored values replace the field defaults,
        /// which have already been set.
        /// </summary>
        protected MonitorFileParams( SerializationInfo info, StreamingContext ctxt ) : base( info, ctxt)
        {
            this.mIsArchive = info.GetBoolean("IsArchive");
            this.mIsDeleteFile = info.GetBoolean("IsDeleteFile");
            this.mArchivePath = info.GetString("ArchivePath");
            this.mIsApplyDate = info.GetBoolean("IsApplyDate");
            this.mArchiveDateFormat = info.GetString("ArchiveDateFormat");
            this.mArchDateAppendLoc = (ArchDateLoc) info.GetValue("ArchDateAppendLoc", typeof(ArchDateLoc));
            this.mNewArchFilenameRate = (NewArchFilenameRate) info.GetValue("NewArchFilename_Rate", typeof(NewArchFilenameRate));
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);
            // Keys must match the ones read in the deserialization constructor.
            info.AddValue("IsArchive", this.mIsArchive);
            info.AddValue("IsDeleteFile", this.mIsDeleteFile);
            info.AddValue("ArchivePath", this.mArchivePath);
            info.AddValue("IsApplyDate", this.mIsApplyDate);
            info.AddValue("ArchiveDateFormat", this.mArchiveDateFormat);
            info.AddValue("ArchDateAppendLoc", this.mArchDateAppendLoc);
            info.AddValue("NewArchFilename_Rate", this.mNewArchFilenameRate);
        }

        public bool IsArchive
        {
            get
            {
                return this.mIsArchive;
            }
            set
            {
                this.mIsArchive = value;
            }
        }

        public bool IsDeleteFile
        {
            get
            {
                return this.mIsDeleteFile;
            }
            set
            {
                this.mIsDeleteFile = value;
            }
        }

        /// <summary>
        /// Folder of the archive files; FileArchive joins it to the file name with a backslash.
        /// </summary>
        public string ArchivePath
        {
            get
            {
                return this.mArchivePath;
            }
            // No check is made, so null, relative or missing folders are stored as given; the
            // example host passes an absolute path.
            set
            {
                this.mArchivePath = value;
            }
        }

        public bool IsApplyDate
        {
            get
            {
                return this.mIsApplyDate;
            }
            set
            {
                this.mIsApplyDate = value;
            }
        }

        /// <summary>
        /// DateTime format of the date put into archive file names.
        /// </summary>
        public string ArchiveDateFormat
        {
            get
            {
                return this.mArchiveDateFormat;
            }
            set
            {
                this.mArchiveDateFormat = value;
            }
        }

        public ArchDateLoc ArchDateAppendLoc
        {
            get
            {
                return this.mArchDateAppendLoc;
            }
            set
            {
                this.mArchDateAppendLoc = value;
            }
        }

        public NewArchFilenameRate NewArchFilename_Rate
        {
            get
            {
                return this.mNewArchFilenameRate;
            }
            set
            {
                this.mNewArchFilenameRate = value;
            }
        }
    }
}
