using System.IO;
using Sherpa.SherpaBSTier;
using Topos.TPDBConnection;

namespace ZalsaLia.Data.Tests
{
    /// <summary>
    /// Result files written into a temp folder, and a business tier connected to them as the host does it.
    /// </summary>
    internal static class ResultFiles
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Write(string folder, string name, string sampleName, string iron)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "Preset Sample Data\nSample Name\t" + sampleName + "\tDescription\tbar stock\n"
                + "Method\tFe-Base\tSample Mass (g)\t1.25\tDate of Receipt\t2026-01-05\n\nResults\n"
                + "Z\tSymbol\tElement\tLine\tConcentration\tUnit\tAbs. Error\tUnit\n"
                + "26\tFe\tIron\tKa\t" + iron + "\t%\t(0.2)\t%\n24\tCr\tChromium\tKa\t< 0.01\t%\t0.001\t%\n\n");
            return path;
        }

        /// <summary>
        /// The data type's business tier, connected to the first file, in a new session with the files picked.
        /// </summary>
        public static BSTier Connect(string dataType, out FileParams fileParams, params string[] files)
        {
            BSTier bsTier = new AddInManager().GetBSTier(new BSTierInfo(dataType));
            bsTier.Connect(new DBConnection(files[0]));
            fileParams = (FileParams)bsTier.StartSession();
            foreach (string file in files)
                fileParams.FileListAdd(file);
            return bsTier;
        }
    }
}
