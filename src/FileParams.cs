/*
 * Holds the state of a file-based sample browse: a list of chosen files, a list of sample type
 * names and a count of end-of-file lines per file name. Callers fill the file list with
 * FileListAdd and then order it with FileListSort. TypeListClear must run before TypeListAdd, so
 * that index 0 holds a placeholder and real types start at index 1. GetNextType walks the type
 * list forward, while FindType and FindFirstSingle search it backward from a given index.
 * GetObjectData writes only the base class data, so the deserializing constructor starts again
 * with empty collections.
 */
using Sherpa.SherpaBSTier;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Topos.ToposExceptions;
using Topos.Utilities;

namespace ZalsaLia.Data
{
    [Serializable]
    public class FileParams : SampleBrowserParam, ISerializable
    {
        private string mFilename;
        private string mRootPath;
        private ArrayList mFileList;
        private int mLineCnt;
        private int mSampleIdx;
        private ArrayList mTypeList;
        /// <summary>
        /// Maps a file name to its end-of-file line count, stored as a boxed int.
        /// </summary>
        private Hashtable mEOFLineCnt;

        public FileParams()
        {
            this.mFileList = new ArrayList();
            this.mTypeList = new ArrayList();
            this.mEOFLineCnt = new Hashtable();
        }

        /// <summary>
        /// No collections are written by GetObjectData, so they are rebuilt empty here; name, path,
        /// count and index fields keep their defaults.
        /// </summary>
        protected FileParams( SerializationInfo info, StreamingContext ctxt ) : base( info, ctxt)
        {
            this.mFileList = new ArrayList();
            this.mTypeList = new ArrayList();
            this.mEOFLineCnt = new Hashtable();
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);
        }

        public string Filename
        {
            get
            {
                return this.mFilename;
            }
            set
            {
                this.mFilename = value;
            }
        }

        public string RootPath
        {
            get
            {
                return this.mRootPath;
            }
            set
            {
                this.mRootPath = value;
            }
        }

        public int LineCnt
        {
            get
            {
                return this.mLineCnt;
            }
            set
            {
                this.mLineCnt = value;
            }
        }

        public int SampleIdx
        {
            get
            {
                return this.mSampleIdx;
            }
            set
            {
                this.mSampleIdx = value;
            }
        }

        public ArrayList GetFileList
        {
            get
            {
                return this.mFileList;
            }
        }

        public int GetFileCount
        {
            get
            {
                return this.mFileList.Count;
            }
        }

        public void FileListClear()
        {
            if (this.mFileList != null)
            {
                this.mFileList.Clear();
            }
        }

        public void FileListAdd( string file)
        {
            this.mFileList.Add(file);
        }

        public void FileListSort()
        {
            // Sorts in place by last write time, oldest first; on equal times the order is not
            // defined, because ArrayList.Sort is not stable.
            this.mFileList.Sort(new FileDateSorter());
        }

        public void TypeListClear()
        {
            if (this.mTypeList != null)
            {
                this.mTypeList.Clear();
                // The placeholder keeps type indices 1-based; for example, GetNextType with
                // startID 0 returns index 1, the first real type.
                this.mTypeList.Add("Idx 0 Not Used");
            }
        }

        public void TypeListAdd( string sampleType)
        {
            this.mTypeList.Add(sampleType);
        }

        public void EOFLineCntClear()
        {
            if (this.mEOFLineCnt != null)
            {
                this.mEOFLineCnt.Clear();
            }
            else
            {
                this.mEOFLineCnt = new Hashtable();
            }
        }

        public void EOFLineCntAdd( string filename, int eofLineCnt)
        {
            // Hashtable.Add throws ArgumentException for a file name already present, so call
            // EOFLineCntClear before loading counts again.
            this.mEOFLineCnt.Add(filename, eofLineCnt);
        }

        public int GetEOFLineCnt( string filename)
        {
            // -1 means no count was recorded for this file name.
            int eofLineCnt = -1;
            object lineCnt = this.mEOFLineCnt[filename];
            if (lineCnt != null)
            {
                eofLineCnt = (int) lineCnt;
            }
            return eofLineCnt;
        }

        /// <summary>
        /// Returns the index after startID and sets type to the name there; with [placeholder, "A",
        /// "B"], startID 1 gives "B" and 2, and startID 2 gives "" and -1.
        /// </summary>
        public int GetNextType(out string type, int startID)
        {
            type = "";
            if ((startID + 1) < this.mTypeList.Count)
            {
                type = this.mTypeList[startID + 1].ToString();
                return (startID + 1);
            }
            return -1;
        }

        /// <summary>
        /// Searches from startID down to index 0 inclusive; with [placeholder, "A", "B", "A"],
        /// FindType("A", 2) returns 1, and a startID at or past the end returns -1.
        /// </summary>
        public int FindType( string type, int startID)
        {
            if (startID < this.mTypeList.Count)
            {
                while (startID >= 0)
                {
                    if (this.mTypeList[startID].ToString() == type)
                    {
                        return startID;
                    }
                    startID--;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs only when the entry at startID is "Average". It walks back over entries equal to
        /// singleType and returns the first index of that run: with [placeholder, "S", "S",
        /// "Average"] and startID 3 it returns 1. If the entry just before is not singleType,
        /// startID itself is returned.
        /// </summary>
        public int FindFirstSingle( string singleType, int startID)
        {
            if ((startID < this.mTypeList.Count) && (this.mTypeList[startID].ToString() == "Average"))
            {
                startID--;
                while (startID >= 0)
                {
                    if (this.mTypeList[startID].ToString() != singleType)
                    {
                        return startID + 1;
                    }
                    startID--;
                }
            }
            // -1 also results when the run reaches index 0 without finding a different entry.
            return -1;
        }

        /// <summary>
        /// SerializationException derives from SystemException, so its catch must come before the
        /// SystemException catch, or the compiler reports it as unreachable.
        /// </summary>
        public override void Save(Stream stream)
        {
            try
            {
                new BinaryFormatter().Serialize( stream, this);
            }
            catch ( SerializationException se)
            {
                throw new BSTierException("Failed Saving Session Query params", se);
            }
            catch (TargetInvocationException te)
            {
                throw new BSTierException("Failed Saving Session Query params", te);
            }
            catch ( SystemException ee)
            {
                throw new BSTierException("Failed Saving Session Query Params", ee);
            }
        }
    }
}
