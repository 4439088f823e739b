/*
 * Adds a version number and a default file extension on top of BrowserSelectBaseParam, with
 * serialization done through ISerializable. GetObjectData writes the base data plus the
 * "SampleBrowserVersion" key, and the deserializing constructor reads that key back. The extension
 * is never written, so a loaded instance gets ".txt" again from its field initializer.
 */
namespace ZalsaLia.Data
{
    using Infragistics.Win.UltraWinGrid;
    using Sherpa.SherpaBSTier;
    using System;
    using System.Data;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;
    using Topos.ToposBSTierErrors;
    using Topos.ToposExceptions;
    using Topos.Utilities;

    [Serializable]
    public class SampleBrowserParam : BrowserSelectBaseParam, ISerializable
    {
        private int mVersion = 1;

       [NonSerialized]
       private string mDefaultConnExt = ".txt";

        public SampleBrowserParam()
        {
        }

        protected SampleBrowserParam( SerializationInfo info, StreamingContext ctxt ) : base( info, ctxt)
        {
            // GetValue throws SerializationException when the key is absent; the value read is
            // discarded and mVersion keeps its initializer value of 1.
            int version = (int) info.GetValue("SampleBrowserVersion",typeof(int));
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);
            info.AddValue("SampleBrowserVersion", this.mVersion);
        }

        protected override bool SkipReadSaveBaseParams()
        {
            return false;
        }

        public string DefaultConnExt
        {
            get
            {
                return this.mDefaultConnExt;
            }
            set
            {
                this.mDefaultConnExt = value;
            }
        }

        /// <summary>
        /// Wraps each serialization failure in a BSTierException with the original as inner
        /// exception; FileParams overrides this with the same body.
        /// </summary>
        public override void Save(Stream stream)
        {
            try
            {
                new BinaryFormatter().Serialize( stream, this);
            }
            catch ( SerializationException se)
            {
                throw new BSTierException("Failed Saving Session Query params", se);
            }
            catch (TargetInvocationException te)
            {
                throw new BSTierException("Failed Saving Session Query params", te);
            }
            catch ( SystemException ee)
            {
                throw new BSTierException("Failed Saving Session Query Params", ee);
            }
        }
    }
}
