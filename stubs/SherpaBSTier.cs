// Stand-in for the host framework's business tier (Sherpa.SherpaBSTier): the add-in manager
// interface, the BSTier base class with the calls by which the host drives it, the session
// parameters and the element choices. Only what the add-in and the example host call.
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Topos.DatabaseTypes;
using Topos.TPDBConnection;

namespace Sherpa.SherpaBSTier
{
    public interface IAddInMgr
    {
        byte[] GetWhat();
        BSTier GetBSTier(BSTierInfo bsTierInfo);
        ArrayList GetDataTypeList();
    }

    public class BSTierInfo
    {
        private string mDataTypeName;

        public BSTierInfo(string dataTypeName)
        {
            mDataTypeName = dataTypeName;
        }

        public string DataTypeName
        {
            get { return mDataTypeName; }
        }
    }

    public enum AcquisitionType
    {
        Browse,
        Query,
        QueryAppend,
        Append
    }

    /// <summary>
    /// A session's parameters, as the host keeps them.
    /// </summary>
    public interface ISetupParams
    {
        void Save(Stream stream);
    }

    /// <summary>
    /// What a business tier's setup gives back: Execute runs it, GetStatus tells whether the user
    /// confirmed it.
    /// </summary>
    public interface IBSTierSetup
    {
        void Execute();
        bool GetStatus();
    }

    public abstract class BSTier
    {
        protected bool mRequeryEnable;
        protected bool mAppendEnable;
        protected AcquisitionType mAcquisitionType;
        protected DataSet mDataSet;

        protected abstract Provider ProviderRef { get; }
        protected abstract void EstablishDataTiers();
        protected abstract void EstablishDepSessionObjects();
        protected abstract ISetupParams EstablishSetupParams();
        protected abstract ISetupParams EstablishSetupParams(Stream stream);
        protected abstract IBSTierSetup InvokeBSTierSetup();
        protected abstract DataSet GetData();
        public abstract DataSet GetBrowserData();
        public abstract void EstablishProvider(DBConnection dbCon);
        public abstract ProviderType[] GetProviderList();
        public abstract bool HasAddinConnectionHandler();
        public abstract void TestConnection();
        public abstract object GetDepSessionObject();

        /// <summary>
        /// Relates the child table's rows to the parent's; a relation of that name is added once.
        /// </summary>
        protected void AddRelation(DataSet dataSet, string parentTable, string parentCol, string childTable, string childCol, string relationName, bool createConstraints)
        {
            if (!dataSet.Relations.Contains(relationName))
                dataSet.Relations.Add(relationName, dataSet.Tables[parentTable].Columns[parentCol], dataSet.Tables[childTable].Columns[childCol], createConstraints);
        }

        /* The host's part */

        /// <summary>
        /// Establishes the provider and hands it the connection.
        /// </summary>
        public void Connect(DBConnection dbCon)
        {
            EstablishProvider(dbCon);
            ProviderRef.Connection = dbCon.Connection;
        }

        /// <summary>
        /// Starts a session with new parameters, or with those saved in the stream.
        /// </summary>
        public ISetupParams StartSession(Stream savedSession = null)
        {
            EstablishDataTiers();
            EstablishDepSessionObjects();
            return savedSession == null ? EstablishSetupParams() : EstablishSetupParams(savedSession);
        }

        /// <summary>
        /// Runs the business tier's setup; true when the user confirmed it.
        /// </summary>
        public bool RunSetup()
        {
            IBSTierSetup setup = InvokeBSTierSetup();
            if (setup == null)
                return false;
            setup.Execute();
            return setup.GetStatus();
        }

        /// <summary>
        /// Acquires the session's data; it is kept so that Append and QueryAppend add to it.
        /// </summary>
        public DataSet Acquire(AcquisitionType acquisitionType)
        {
            mAcquisitionType = acquisitionType;
            mDataSet = GetData();
            return mDataSet;
        }
    }

    /// <summary>
    /// The browser's session parameters: the chosen sample keys and the element choices, saved
    /// with the session unless SkipReadSaveBaseParams says otherwise.
    /// </summary>
    [System.Serializable]
    public class BrowserSelectBaseParam : ISetupParams, ISerializable
    {
        private ArrayList mSampleIDs = new ArrayList();
        private ElementSelect mElemSelect = new ElementSelect();
        private ElementOrder mElemOrder = new ElementOrder();

        public BrowserSelectBaseParam()
        {
        }

        protected BrowserSelectBaseParam(SerializationInfo info, StreamingContext ctxt)
        {
            if (!SkipReadSaveBaseParams())
            {
                mSampleIDs = (ArrayList)info.GetValue("SampleIDs", typeof(ArrayList));
                mElemSelect = (ElementSelect)info.GetValue("ElemSelect", typeof(ElementSelect));
                mElemOrder = (ElementOrder)info.GetValue("ElemOrder", typeof(ElementOrder));
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            if (!SkipReadSaveBaseParams())
            {
                info.AddValue("SampleIDs", mSampleIDs);
                info.AddValue("ElemSelect", mElemSelect);
                info.AddValue("ElemOrder", mElemOrder);
            }
        }

        protected virtual bool SkipReadSaveBaseParams()
        {
            return false;
        }

        public virtual void Save(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, this);
        }

        /// <summary>
        /// Keys of the chosen samples (ints).
        /// </summary>
        public ArrayList SampleIDs
        {
            get { return mSampleIDs; }
        }

        public ElementSelect GetElemSelect
        {
            get { return mElemSelect; }
        }

        public ElementOrder GetElemOrder
        {
            get { return mElemOrder; }
        }
    }

    /// <summary>
    /// The elements met in the data, each once, and which of them the user chose.
    /// </summary>
    [System.Serializable]
    public class ElementSelect
    {
        private ArrayList mElements = new ArrayList();
        private ArrayList mUnSelected = new ArrayList();
        private bool mIsApplySubsetElements;

        public bool IsApplySubsetElements
        {
            get { return mIsApplySubsetElements; }
            set { mIsApplySubsetElements = value; }
        }

        /// <summary>
        /// An element is chosen when it is first added.
        /// </summary>
        public void AddElement(string elemName)
        {
            if (!mElements.Contains(elemName))
                mElements.Add(elemName);
        }

        /// <summary>
        /// The host's element picker.
        /// </summary>
        public void SetSelected(string elemName, bool isSelected)
        {
            mUnSelected.Remove(elemName);
            if (!isSelected)
                mUnSelected.Add(elemName);
        }

        public ArrayList GetSelectedElements()
        {
            ArrayList selected = new ArrayList();
            foreach (string elemName in mElements)
            {
                if (!mUnSelected.Contains(elemName))
                    selected.Add(elemName);
            }
            return selected;
        }

        public void ClearUnSelectedElements()
        {
            foreach (string elemName in mUnSelected)
                mElements.Remove(elemName);
            mUnSelected.Clear();
        }
    }

    /// <summary>
    /// The order in which the user wants the elements shown.
    /// </summary>
    [System.Serializable]
    public class ElementOrder
    {
        private ArrayList mOrder = new ArrayList();
        private bool mIsApplyElemOrder;

        public bool IsApplyElemOrder
        {
            get { return mIsApplyElemOrder; }
            set { mIsApplyElemOrder = value; }
        }

        /// <summary>
        /// Element names in display order, as the host's order editor sets them.
        /// </summary>
        public ArrayList Order
        {
            get { return mOrder; }
        }

        /// <summary>
        /// The ordered element names, kept to the chosen ones when a subset applies.
        /// </summary>
        public ArrayList GetElemOrderToApply(ElementSelect elemSelect)
        {
            ArrayList selected = elemSelect.GetSelectedElements();
            ArrayList order = new ArrayList();
            foreach (string elemName in mOrder)
            {
                if (!elemSelect.IsApplySubsetElements || selected.Contains(elemName))
                    order.Add(elemName);
            }
            return order;
        }
    }

    /// <summary>
    /// A monitor's column filters; the add-in names the type only.
    /// </summary>
    public class ColFilterList
    {
    }
}
