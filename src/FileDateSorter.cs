/*
 * Orders file path strings by last write time, oldest first, for ArrayList.Sort; each comparison
 * reads both files' timestamps from disk again.
 */
using System;
using System.Collections;
using System.IO;

namespace ZalsaLia.Data
{
    public class FileDateSorter : IComparer
    {
        int IComparer.Compare( object x, object y)
        {
            string pathX = (string) x;
            string pathY = (string) y;
            DateTime lastWriteTimeX = File.GetLastWriteTime(pathX);
            DateTime lastWriteTimeY = File.GetLastWriteTime(pathY);
            return lastWriteTimeX.CompareTo(lastWriteTimeY);
        }
    }
}
