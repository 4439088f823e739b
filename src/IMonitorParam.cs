/*
 * Declares an interface whose members get or delete a ColFilterList.
 */
using Sherpa.SherpaBSTier;

namespace ZalsaLia.Data
{
    public interface IMonitorParam
    {
        void DeleteFilterList();
        ColFilterList GetNewFilterList();

        ColFilterList FilterList { get; }
    }
}
