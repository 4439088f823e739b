using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.IO;

using Topos.TPDataTier;
using Topos.ToposExceptions;
using Topos.TPDBConnection;
using Topos.DatabaseTypes;

using Sherpa.DataTierInterface;
using Sherpa.SherpaBSTier;
using Sherpa.BSTierInterface;

namespace ZalsaLia.Data
{
	/// <summary>
	/// Business tier for sample result files.
	/// </summary>
	public class BSTSamplesFile : BSTier
    {
        /// <summary>
        /// Null until EstablishProvider runs, and also when SetProviderRef is given a provider that
        /// is not a ProviderFile.
        /// </summary>
        private ProviderFile mProviderFile = null;

		/* Support Classes */
		protected  ISetupParams  mISetupParams;			// Provides for the set up of the Business tier
        protected  FileParams    mFileParams = null;    // Used for the Browser set up parameters

        /* Data Handling */
        private IGetData mIGetDataAnalyzer;

        /* Initialization and Destructor */
        /// <summary>
        /// Class Constructor
        /// </summary>
        public BSTSamplesFile()
        {
            mRequeryEnable  = true;
            mAppendEnable	= true;
        }

		/* Connection related */
		/// <summary>
        /// Returns a reference to the Samples File Provider
		/// </summary>
		protected override Provider ProviderRef
		{
			get 
			{
                // Can be null before EstablishProvider runs.
                return mProviderFile;
			}					
		}

		/// <summary>
		/// Sets the Samples File Provider
		/// </summary>
		protected Provider SetProviderRef
		{
			set
			{
                // A provider of any other type leaves the field null, since "as" does not throw.
                mProviderFile = value as ProviderFile;
			}
		}

        /* Data related */
        /// <summary>
        /// Returns a new instance of a DataSet
        /// </summary>
        protected virtual System.Data.DataSet GetDataSet
        {
			get
			{
                // A fresh, empty DataSet on every get, so Browse and Query never add to earlier
                // results.
                return new DataSet();
            }
		}

        /*  -------------------------
         *  Dependent Class instantiation and initialization interface implementation
         *  -------------------------
         */		
        protected override void EstablishDataTiers()
        {
        }

        protected override void EstablishDepSessionObjects()
	    {
	    }

        protected override ISetupParams EstablishSetupParams()
        {
            // Both fields refer to the same FileParams, so later changes made through either one
            // are seen by the other.
            mFileParams = new FileParams();
            mISetupParams = mFileParams;
            return mFileParams;
        }

        /// <summary>
        /// Typecast passed Stream into a FileParams instance
        /// </summary>
        /// <param name="stream">The Stream object containing Query Setup Parameters</param>
        /// <returns>Filled Query Setup Parameters specific to the File BSTier</returns>
        protected override ISetupParams EstablishSetupParams(Stream stream)
        {
            // The binder limits the built objects to FileParams' assembly,
            // BrowserSelectBaseParam's assembly and ArrayList; any other type fails with
            // SerializationException, which is wrapped at the next catch.
            BinaryFormatter	formatter = null;

            try
            {
                formatter = new BinaryFormatter();
                formatter.Binder = new SetupParamsBinder();
                mFileParams = (FileParams)formatter.Deserialize(stream);
                mISetupParams = mFileParams;

                // A stream holding a serialized null is reported the same way as unreadable data.
                if (mFileParams == null)
                    throw new BSTierException("Failed reading Query Parameters");
            }

            // Catch any reflection type exceptions
            catch( SerializationException se )
            {
                throw new BSTierException("Failed reading Query Parameters", se);
            }
            catch( TargetInvocationException te )
            {
                throw new BSTierException("Failed reading Query Parameters", te);
            }
            catch( SystemException ee )
            {
                // Other runtime failures, such as a cast to FileParams that fails or a stream read
                // error, are wrapped too.
                throw new BSTierException("Failed reading Query Parameters", ee);
            }

            return mFileParams;
        }

        /// <summary>
        /// Lets saved Query Setup Parameters name only types of this add-in and of the host's business
        /// tier, and their lists, so that no other object is built from the stream
        /// </summary>
        private class SetupParamsBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the simple name is compared, so a different version, culture or key token
                // of the same assembly still binds.
                string name = new AssemblyName(assemblyName).Name;
                Type type = null;
                if (name == typeof(FileParams).Assembly.GetName().Name)
                    type = typeof(FileParams).Assembly.GetType(typeName);
                else if (name == typeof(BrowserSelectBaseParam).Assembly.GetName().Name)
                    type = typeof(BrowserSelectBaseParam).Assembly.GetType(typeName);
                else if (typeName == typeof(ArrayList).FullName)
                    type = typeof(ArrayList);

                if (type == null)
                    throw new SerializationException("Unexpected type in Query Parameters - " + typeName);
                return type;
            }
        }

        /// <summary>
        /// Requests that Selection Dialog for browser support be invoked
        /// </summary>
        /// <returns>Id of Browser Selection Dialog</returns>
        protected override IBSTierSetup InvokeBSTierSetup()
        {
            BrowserSelectionDlg dlg = null;

            // Ok, Let's just check if a connection has been made, and we have a valid filename
            if (mProviderFile!=null)
            {
                // For this provider the file name is the connection string.
                string strFileName = mProviderFile.GetFilename;
                SelectFiles selectFilesDlg = new SelectFiles();
                // return (Id of) Files selection dialog box (w/ control) if user selects a file
                if (selectFilesDlg.GetFiles(mFileParams, strFileName))
                {
                    // return (Id of) Browser selection dialog (w/control)
                    dlg = new BrowserSelectionDlg(this, mFileParams);
                    return dlg;
                }
                else
                {
                    // return (Id of) Files selection dialog box (w/out control)
                    //  if user selects browse and de-selects a file before that            
                    return selectFilesDlg;
                }
            }
            else
            {
                // return null - nothing to return
                return null;
            }
        }
        
        /* Data related */

        /// <summary>
        /// Obtains Browser data based on current acquisition type
        /// </summary>
        public override System.Data.DataSet GetBrowserData()
        {
            System.Data.DataSet ids = null;

	 		// Append alone is refused here; browsing is allowed for the three modes that start or
	 		// extend a query.
	 		if (mAcquisitionType == AcquisitionType.Browse
				|| mAcquisitionType == AcquisitionType.Query 
				|| mAcquisitionType == AcquisitionType.QueryAppend)
	 		{
				ids = new System.Data.DataSet();
                // Null when the provider has no file name; the cast below then fails and an empty
                // DataSet is returned.
                mIGetDataAnalyzer = mProviderFile.GetSampleFile();
	 		}	
            else
            {
                throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");
            }	

            try
			{
                SampleFile smplFile = mIGetDataAnalyzer as SampleFile;
                if(smplFile != null)
                {   
                    // Per-file counters and the type cache are reset once per call, not once per
                    // file, so they add up over all listed files into the one DataSet.
                    if(mFileParams.GetFileCount > 0)
                    {
                        // Clear the Type cache
                        mFileParams.LineCnt = 0;
                        mFileParams.TypeListClear();
                        mFileParams.EOFLineCntClear();

                        foreach (string strFilename in mFileParams.GetFileList)
                        {
                            smplFile.SetFilename = strFilename;
                            mFileParams.Filename = strFilename; 
                            mIGetDataAnalyzer.GetBrowserData(ids, mFileParams);
                        }

                        // Dropped so the next call asks the provider for a fresh reader.
                        mIGetDataAnalyzer = null;
                    }
                }
			}
			catch (DataTierException e)
			{
				throw new BSTierException("Failed getting Browser Data", e);
			}

            return ids;
        }

        protected override System.Data.DataSet GetData()
        {
            System.Data.DataSet AllData;
			   
			/* if Browse or Query get all data */
			if (mAcquisitionType == AcquisitionType.Browse || mAcquisitionType == AcquisitionType.Query)
			{
				// Browse and Query build a new DataSet; QueryAppend and Append add rows to the
				// previous result, mDataSet.
				AllData = GetDataSet;
                mIGetDataAnalyzer = mProviderFile.GetSampleFile();
			}
			else if (mAcquisitionType == AcquisitionType.QueryAppend || mAcquisitionType == AcquisitionType.Append)
			{
				if (mDataSet != null)  // incase user did a query with no results they can't do a append
				{	
					AllData = mDataSet;
					mIGetDataAnalyzer = mProviderFile.GetSampleFile();
				}
				else
					throw new BSTierException ("Invalid or unsupported Data acquisition request for current Session");
			}
			else //Invalid acquisition mode, throw exception 
				throw new BSTierException ("Invalid or unsupported Data acquisition request for current Session");
			
			/* Query or QueryAppend only */
            if (mAcquisitionType == AcquisitionType.Query || mAcquisitionType == AcquisitionType.QueryAppend)
			{
                // if element is not selected remove it 
                mFileParams.GetElemSelect.ClearUnSelectedElements();
			}


            try
			{
                SampleFile smplFile = mIGetDataAnalyzer as SampleFile;
                // Returns null when there is no reader, no files or no selected samples.
                if(smplFile != null && mFileParams.GetFileCount > 0 && mFileParams.SampleIDs.Count > 0)
                {
                    // Prepare for New Query or Requery
                    mFileParams.LineCnt = 0;
                    mFileParams.SampleIdx = 0;

                    foreach (int idx in mFileParams.SampleIDs)
                    {
                        // SampleIDs are 1-based positions in the file list. With 3 files and IDs
                        // {1, 3}, the entries at list indexes 0 and 2 are read; an ID of 4 is
                        // skipped.
                        if (idx <= mFileParams.GetFileCount)
                        {
                            string strFilename = (string)mFileParams.GetFileList[idx-1];
                            smplFile.SetFilename = strFilename;
                            mFileParams.Filename = strFilename; 
                            mIGetDataAnalyzer.GetSessionData(AllData, mFileParams);
                        }
                    }
                    
                    mIGetDataAnalyzer = null;

                    // Add relations
                    if (AllData.Tables.Contains("Samples") && AllData.Tables.Contains("Elements"))
                        AddRelation(AllData, "Samples", "SamplesID", "Elements", "SamplesID", "Elements", false);

                }
                else
                    AllData = null;
			}
			catch (DataTierException e)
			{
				throw new BSTierException("Failed getting Session Data", e);

			}
            return AllData;
        }

         	/// <summary>
		/// Create and initialize the Connection.
		/// </summary>
		/// <param name="dbCon">The connection information</param>
		public override void EstablishProvider(DBConnection dbCon)
		{
            // Creating the provider does not use dbCon; the file name comes through Connection.
            mProviderFile = new ProviderFile();

            if(mProviderFile == null)
                throw new BSTierException("Failed to get a valid file provider");
        }

		public override ProviderType[] GetProviderList()
		{
			// Only file providers are offered.
			ProviderType[] pt = new ProviderType[1];
			pt[0] = ProviderType.File;
			return pt;
		}

		public override bool HasAddinConnectionHandler()
		{
			return false;
		}

        public override void TestConnection()
        {
            // Null when Connection is null.
            IGenPurpose    pFile = mProviderFile.GetGenPurpose();

            try
            {
                pFile.TestConnection();
            }
            catch (DataTierException dtEx)
            {
                // Only the message is carried over, not the data tier exception itself.
                throw new BSTierException( dtEx.Message );
            }
        }

        public override object GetDepSessionObject()
        {
            return null;
        }

    }
}
