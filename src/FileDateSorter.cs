using System;
using System.Collections;
using System.IO;

namespace ZalsaLia.Data
{
    /// <summary>
    /// Orders file paths by last write time, oldest first; equal times keep no fixed order. A
    /// missing file reads as a very early time and sorts first.
    /// </summary>
    public class FileDateSorter : IComparer
    {
        int IComparer.Compare( object x, object y)
        {
            string path = (string) x;
            string str2 = (string) y;
            DateTime lastWriteTime = File.GetLastWriteTime(path);
            DateTime time2 = File.GetLastWriteTime(str2);
            return lastWriteTime.CompareTo(time2);
        }
    }
}
