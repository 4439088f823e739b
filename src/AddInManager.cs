using System.Collections;
namespace ZalsaLia.Data
{ 
    /// <summary>
    ///     class that implements all tasks for rule manager Add-In Manager
    /// </summary>
    public class AddInManager : Sherpa.SherpaBSTier.IAddInMgr
    {
        /// <summary>
        /// constructor
        /// </summary>
        public AddInManager()
        {
        }

        #region method GetWhat
        /// <summary>
        ///     method called when registering AddInMgr to get components crc (Cyclic redundancy check)
        /// </summary>
        /// <returns></returns>
        public byte[] GetWhat()
        {
            // The 64 bytes are returned as a fixed value on every call; they are not computed from
            // the assembly, so any change to them alters what registration receives.
            return new byte[64]{
                                   245,95,85,216,167,82,211,161,229,59,
                                   67,106,130,120,53,4,249,165,119,215,
                                   84,222,161,38,243,10,215,81,155,105,
                                   100,53,29,97,125,231,86,24,70,168,
                                   108,69,129,205,196,3,225,188,67,230,
                                   89,232,235,157,251,47,109,80,241,237,
                                   31,167,245,205
            };

        }
        #endregion

        #region GetBSTier
        /// <summary>
        ///     method called to get BSTier specific to dataType
        /// </summary>
        /// <param name="bsTierInfo">BSTierInfo object contains information about BSTier needed in method</param>
        /// <returns></returns>
        public Sherpa.SherpaBSTier.BSTier GetBSTier(Sherpa.SherpaBSTier.BSTierInfo bsTierInfo)
        {
            Sherpa.SherpaBSTier.BSTier myBSTier = null;
            // The match is exact and case-sensitive, and each name must equal an entry in
            // GetDataTypeList or that type gets no handler.
            switch (bsTierInfo.DataTypeName)
            {
                case "Samples File":
                    myBSTier = new BSTSamplesFile();
                    break;
                case "Monitor":
                    myBSTier = new BSTMonitor();
                    break;
                
            }

            // Any other data type name returns null, so callers must check the result before use.
            return (myBSTier);
        }
        #endregion

        #region GetDataTypeList
        /// <summary>
        ///     method called to get all data types
        /// </summary>
        /// <returns></returns>
        public ArrayList GetDataTypeList()
        {
            // A new list is built on every call, so callers may change it without affecting later
            // calls.
            ArrayList dataTypeList = new ArrayList();
			
            // These strings must stay identical to the case labels in GetBSTier.
            dataTypeList.Add("Samples File");
            dataTypeList.Add("Monitor");

            return (dataTypeList);
        }

        #endregion
    }
}
