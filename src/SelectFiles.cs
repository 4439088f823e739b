/*
 * Shows a multi-select open-file dialog filtered on the FileParams default extension, then
 * replaces the FileParams file list with the chosen paths sorted oldest first. It records whether
 * a selection was made. Execute does nothing; callers read the outcome from the return value of
 * GetFiles or later from GetStatus.
 */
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

        public bool GetFiles( FileParams fileParams, string rootFilename)
        {
            bool status = false;
            string defaultConnExt = fileParams.DefaultConnExt;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Filter = string.Format("ZalsaLia Result Files (*{0}) | *{0}", defaultConnExt);
            dialog.FilterIndex = 0;
            // The dialog starts in the folder of rootFilename when that folder exists, and
            // otherwise in the drive root.
            if (Directory.Exists( System.IO.Path.GetDirectoryName(rootFilename)))
            {
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(rootFilename);
            }
            else
            {
                dialog.InitialDirectory = @"C:\";
            }
            dialog.Title = "Select Multiple ZalsaLia Average or Line Result Files";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.FileNames.Length > 0)
                {
                    fileParams.FileListClear();
                    foreach ( string fileName in dialog.FileNames)
                    {
                        fileParams.FileListAdd(fileName);
                    }
                    fileParams.FileListSort();
                    // The extension of the oldest chosen file becomes the new default, so picking
                    // "a.csv" makes the next dialog filter on ".csv".
                    fileParams.DefaultConnExt = System.IO.Path.GetExtension((string) fileParams.GetFileList[0]);
                    status = true;
                    // DoEvents processes pending window messages, such as repaints after the
                    // dialog closes, before the wait cursor is set.
                    Application.DoEvents();
                    Cursor.Current = Cursors.WaitCursor;
                }
            }
            else
            {
                status = false;
            }
            // On cancel the file list is left unchanged and the stored status is false.
            this.mStatus = status;
            return status;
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
