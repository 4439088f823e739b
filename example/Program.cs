/*
 * Drives one acquisition from the command line: it asks the add-in for the business tier of the
 * data type named by the first argument, connects it to the result file's absolute path and starts
 * a session. It then runs the setup dialogs and prints each acquired table as tab-separated text.
 * Exit code 0 means data was printed and 2 means too few arguments; 1 means a missing handler, a
 * cancelled setup, no data or a BSTierException.
 */
using System;
using System.Data;
using System.IO;
using Sherpa.SherpaBSTier;
using Topos.TPDBConnection;
using Topos.ToposExceptions;
using ZalsaLia.Data;

namespace Example
{
    /// <summary>
    /// Does the host's part: loads the add-in, connects a data type to a file, runs its setup
    /// (file dialog, then browser dialog) and prints the samples acquired.
    /// Usage: Example "Samples File" file
    ///        Example Monitor file [archive folder] [delete]
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The setup shows Windows Forms dialogs, which need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            AddInManager addInManager = new AddInManager();
            Console.WriteLine("Data types: " + string.Join(", ", addInManager.GetDataTypeList().ToArray()));
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: Example <data type> <result file> [archive folder] [delete]");
                return 2;
            }

            BSTier bsTier = addInManager.GetBSTier(new BSTierInfo(args[0]));
            if (bsTier == null)
            {
                Console.WriteLine("No handler for data type '" + args[0] + "'");
                return 1;
            }

            try
            {
                bsTier.Connect(new DBConnection(Path.GetFullPath(args[1])));
                bsTier.TestConnection();
                // The parameters exist only once StartSession has made them, so they are adjusted
                // here, before RunSetup shows the dialogs that read them.
                ISetupParams setupParams = bsTier.StartSession();
                MonitorFileParams monitorParams = setupParams as MonitorFileParams;
                if (monitorParams != null && args.Length > 2)
                {
                    monitorParams.IsArchive = true;
                    monitorParams.ArchivePath = Path.GetFullPath(args[2]);
                    // Only the exact lowercase word turns deleting on: Monitor r.txt out delete
                    // archives to the full path of out and deletes, while Delete or a missing
                    // fourth argument leaves deleting off.
                    monitorParams.IsDeleteFile = args.Length > 3 && args[3] == "delete";
                }

                if (!bsTier.RunSetup())
                {
                    Console.WriteLine("Setup cancelled");
                    return 1;
                }

                DataSet data = bsTier.Acquire(AcquisitionType.Query);
                if (data == null)
                {
                    Console.WriteLine("No samples chosen");
                    return 1;
                }
                foreach (DataTable table in data.Tables)
                {
                    Console.WriteLine(table.TableName);
                    foreach (DataColumn column in table.Columns)
                        Console.Write(column.ColumnName + "\t");
                    Console.WriteLine();
                    foreach (DataRow row in table.Rows)
                        Console.WriteLine(string.Join("\t", row.ItemArray));
                }
                return 0;
            }
            catch (BSTierException e)
            {
                // Only BSTierException is caught, and its inner exception's message, when there is
                // one, follows a colon; any other exception leaves Main unhandled.
                Console.WriteLine(e.Message + (e.InnerException != null ? ": " + e.InnerException.Message : ""));
                return 1;
            }
        }
    }
}
