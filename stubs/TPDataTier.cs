// Stand-in for the host framework's text file data tier (Topos.TPDataTier): a line and token
// reader for text files, a row builder for DataTables, a connection test and the data tier's
// exceptions. Only what the add-in calls.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Sherpa.DataTierInterface;

namespace Topos.TPDataTier
{
    public class DataTierException : Exception
    {
        private string mCause;

        public DataTierException(string message) : base(message)
        {
        }

        public DataTierException(string message, string cause, Exception inner) : base(message, inner)
        {
            mCause = cause;
        }

        public string Cause
        {
            get { return mCause; }
        }
    }

    public class DataTierEndOfFile : DataTierException
    {
        public DataTierEndOfFile(string message) : base(message)
        {
        }
    }

    public class DataTierEndOfLine : DataTierException
    {
        public DataTierEndOfLine(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Reads a text file line by line and splits the current line into tokens.
    /// GetLine gives null once no line is left, and IsEndOfFile is then true; GetToken counts the
    /// tokens it returns and gives null once it has passed the end of the line.
    /// </summary>
    public class FileTxt
    {
        private string mConnection;
        private bool mRestrictConnectionErrorMsg;
        private StreamReader mReader;
        private string mLine;
        private int mLineNum;
        private bool mEndOfFile;
        private string[] mTokens;
        private int mCurrentToken;

        public FileTxt(string connection)
        {
            mConnection = connection;
        }

        public string Connection
        {
            get { return mConnection; }
            set { mConnection = value; }
        }

        /// <summary>
        /// When true, errors don't name the file.
        /// </summary>
        public bool RestrictConnectionErrorMsg
        {
            get { return mRestrictConnectionErrorMsg; }
            set { mRestrictConnectionErrorMsg = value; }
        }

        public void Open()
        {
            Close();
            try
            {
                mReader = new StreamReader(mConnection);
            }
            catch (SystemException e)
            {
                string msg = mRestrictConnectionErrorMsg ? "Failed opening the file" : "Failed opening file - " + mConnection;
                throw new DataTierException(msg, "File doesn't exist or can't be read", e);
            }
            mLine = null;
            mLineNum = 0;
            mEndOfFile = false;
            mTokens = null;
            mCurrentToken = 0;
        }

        public void Close()
        {
            if (mReader != null)
            {
                mReader.Close();
                mReader = null;
            }
        }

        public bool IsEndOfFile
        {
            get { return mReader == null || mEndOfFile; }
        }

        public int LineNum
        {
            get { return mLineNum; }
        }

        public string GetLine()
        {
            if (IsEndOfFile)
                throw new DataTierEndOfFile("No line left to read");
            mLineNum++;
            mLine = mReader.ReadLine();
            mEndOfFile = mLine == null;
            return mLine;
        }

        /// <summary>
        /// Splits the current line on the given pattern and starts counting tokens from the first.
        /// </summary>
        public void Tokenize(string regex)
        {
            mTokens = Regex.Split(mLine, regex);
            mCurrentToken = 0;
        }

        public string[] Tokens
        {
            get { return mTokens; }
        }

        public int TokenCnt
        {
            get { return mTokens.Length; }
        }

        /// <summary>
        /// 1-based position of the token last returned by GetToken.
        /// </summary>
        public int CurrentToken
        {
            get { return mCurrentToken; }
        }

        public bool IsEndOfLine
        {
            get { return mTokens == null || mCurrentToken > mTokens.Length; }
        }

        public string GetToken()
        {
            if (mCurrentToken >= mTokens.Length)
            {
                mCurrentToken = mTokens.Length + 1;
                return null;
            }
            return mTokens[mCurrentToken++];
        }

        /// <summary>
        /// The token at the 0-based index, or null where the line has none.
        /// </summary>
        public string GetToken(int index)
        {
            if (mTokens == null || index < 0 || index >= mTokens.Length)
                return null;
            return mTokens[index];
        }

        public void SkipToken(int count)
        {
            if (mCurrentToken + count > mTokens.Length)
                throw new DataTierEndOfLine("Line ends before the tokens to skip");
            mCurrentToken += count;
        }
    }

    /// <summary>
    /// Tests that a text file connection can be opened.
    /// </summary>
    public class GenPurposeTxtFile : FileTxt, IGenPurpose
    {
        public GenPurposeTxtFile(string connection) : base(connection)
        {
        }

        public void TestConnection()
        {
            Open();
            Close();
        }
    }

    /// <summary>
    /// Builds rows of a DataTable column by column. AddCol makes the named column the one the next
    /// AddData fills, adding it to the table when the table lacks it; AddData and SkipCol move on
    /// to the column named after it. NewRecord starts a row at the first column named.
    /// </summary>
    public class MakeDataTable
    {
        private DataTable mTable;
        private ArrayList mCols = new ArrayList();
        private int mColIdx;
        private DataRow mRow;

        public MakeDataTable(DataTable table)
        {
            mTable = table;
        }

        public void AddCol(string name, string typeName, bool allowNull)
        {
            if (!mTable.Columns.Contains(name))
                mTable.Columns.Add(name, Type.GetType(typeName)).AllowDBNull = allowNull;
            if (!mCols.Contains(name))
                mCols.Add(name);
            mColIdx = mCols.IndexOf(name);
        }

        public void NewRecord()
        {
            mRow = mTable.NewRow();
            mColIdx = 0;
        }

        public void AddData(object value)
        {
            mRow[(string)mCols[mColIdx++]] = value;
        }

        public void SkipCol()
        {
            mColIdx++;
        }

        public void NewRecordEnd()
        {
            mTable.Rows.Add(mRow);
        }

        public DataRow GetRow
        {
            get { return mRow; }
        }
    }
}
