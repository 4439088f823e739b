using Sherpa.SherpaBSTier;
using System.IO;
using System.Windows.Forms;
using Topos.ToposBSTierErrors;
using Topos.ToposExceptions;

namespace ZalsaLia.Data
{
    public class SelectFiles : IBSTierSetup
    {
        private bool mStatus;

        public SelectFiles()
        {
        }

        /// <summary>
        /// Returns true only when the user confirms at least one file; the file list is left
        /// untouched on cancel.
        /// </summary>
        public bool GetFiles( FileParams fileParams, string rootFilename)
        {
            bool flag = false;
            string defaultConnExt = fileParams.DefaultConnExt;
            OpenFileDialog dialog1 = new OpenFileDialog();
            dialog1.Multiselect = true;
            // Filter pattern is built from the current default extension, so it follows the last
            // file type picked.
            dialog1.Filter = string.Format("ZalsaLia Result Files (*{0}) | *{0}", defaultConnExt);
            dialog1.FilterIndex = 0;
            // Falls back to the C drive root when the folder of rootFilename is missing.
            if (Directory.Exists( System.IO.Path.GetDirectoryName(rootFilename)))
            {
                dialog1.InitialDirectory = System.IO.Path.GetDirectoryName(rootFilename);
            }
            else
            {
                dialog1.InitialDirectory = @"C:\";
            }
            dialog1.Title = "Select Multiple ZalsaLia Average or Line Result Files";
            if (dialog1.ShowDialog() == DialogResult.OK)
            {
                if (dialog1.FileNames.Length > 0)
                {
                    fileParams.FileListClear();
                    foreach ( string str2 in dialog1.FileNames)
                    {
                        fileParams.FileListAdd(str2);
                    }
                    // Sorting reads each file's last write time, so files are in oldest-first
                    // order before the first one is taken.
                    fileParams.FileListSort();
                    // The oldest file's extension becomes the default for the next dialog.
                    fileParams.DefaultConnExt = System.IO.Path.GetExtension((string) fileParams.GetFileList[0]);
                    flag = true;
                    Application.DoEvents();
                    Cursor.Current = Cursors.WaitCursor;
                }
            }
            else
            {
                flag = false;
            }
            this.mStatus = flag;
            return flag;
        }

        public void Execute()
        {
        }

        public bool GetStatus()
        {
            return this.mStatus;
        }
    }
}
