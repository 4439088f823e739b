/*
 * Reads a tab-separated sample result text file into two DataSet tables: one row per sample in
 * "Samples" and one row per element result in "Elements", linked by SamplesID. Both public entry
 * points walk the file with the same FindState machine. They find the "Preset Sample Data" label
 * and read the label/value lines that begin with "Sample Name", then find the "Result" label and
 * read the header line beginning with "Z" and the element rows under it until a blank line. The
 * header pass stores the token positions of special columns in fields that the row pass compares
 * against, so HandleElemHeader must run before HandleElemData. GetBrowserData keeps every element
 * row and reports each element to the element selector, while GetSessionData filters or reorders
 * rows by the selector and order settings from FileParams.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using Topos.TPDataTier;
using Sherpa.SherpaBSTier;
using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;

namespace ZalsaLia.Data
{
	/// <summary>
	/// Parses a sample result file into sample and element tables.
	/// </summary>
	public class SampleFile : FileTxt, IGetData
	{
		/// <summary>
		/// Column description used to add a column to a MakeDataTable: field name, the .NET type
		/// name as a string, and whether nulls are allowed.
		/// </summary>
		public struct MakeTblParams
		{
			public string mFieldName;
			public string mFieldType;
			public bool mAllowNull;

			public MakeTblParams( string fieldName, string fieldType, bool allowNull )
			{
				mFieldName = fieldName;
				mFieldType = fieldType;
				mAllowNull = allowNull;
			}
		}
		public class ElemInfo
		{
			public string mElemName;
			public string mUnits;
			public int mRowID;
			public ElemInfo( string elemName, string units, int rowID )
			{
				mElemName = elemName;
				mUnits = units;
				mRowID = rowID;
			}
		}

		/// <summary>
		/// Parser states, advanced in the order listed; each state skips lines until its marker is
		/// seen.
		/// </summary>
		private enum FindState
		{
			FindSampleDataLabel,
			FindSampleData,
			FindResultLabel,
			FindResult,
			Exit
		}



		private FindState mFindState;
		private DataTable mSplTbl;
		private DataTable mElemTbl;
		private MakeDataTable mSampleData;
		private MakeDataTable mElemData;

		/// <summary>
		/// Maps labels as they appear in the file to column parameters; labels missing from this
		/// table still become string columns under their own text.
		/// </summary>
		private Hashtable mTokenLookup;
		/// <summary>
		/// SamplesID stamped onto each element row; stays 1 until a sample row has been committed,
		/// then takes that row's autoincremented id.
		/// </summary>
		private int mSampleID = 1;
		private int mSplIDOrd = -1;
		private int mElemIDOrd = -1;

		private FileParams mFileParams;
		private string mCurrentElemName;
        private ElementSelect mElemSelect;
		private ElementOrder mElemOrder;
		private ArrayList mDisplayOrderElements;
		private Hashtable mElemDataRows;
		private ArrayList mElemName;
		/// <summary>
		/// Token positions recorded from the result header line (Symbol column, column after the
		/// element name, Concentration column, Abs. Error column), compared with CurrentToken while
		/// reading rows.
		/// </summary>
		private int mElementTokenCnt;
		private int mBlankTokenCnt;
		private int mResultsTokenCnt;
		private int mAbsErrorTokenCnt;
		
		

		/// <summary>
		/// Constructor
		/// </summary>
		public SampleFile( string connection )
			: base( connection )
		{
			mElemName = new ArrayList();

			mTokenLookup = new Hashtable();
			// Keys must match the trimmed label text exactly; the type names match the columns
			// BuildSamplesTbl creates.
			mTokenLookup.Add( "Sample Name", new MakeTblParams("SampleName", "System.String", true) );
			mTokenLookup.Add( "Description", new MakeTblParams("Description", "System.String", true) );
			mTokenLookup.Add( "Method", new MakeTblParams("Method", "System.String", true) );
			mTokenLookup.Add( "Job Number", new MakeTblParams("JobNumber", "System.String", true) );
			mTokenLookup.Add ( "Sample State", new MakeTblParams("SampleState", "System.String", true) );
			mTokenLookup.Add ( "Sample Type", new MakeTblParams("SampleType", "System.String", true) );
			mTokenLookup.Add ( "Sample Status", new MakeTblParams("SampleStatus", "System.String", true) );
			mTokenLookup.Add ( "Dilution Material", new MakeTblParams("DilutionMaterial", "System.String", true) );
			mTokenLookup.Add ( "Sample Mass (g)", new MakeTblParams("SampleMass", "System.Double", true) );
			mTokenLookup.Add ( "Dilution Mass (g)", new MakeTblParams("DilutionMass", "System.Double", true) );
			mTokenLookup.Add ( "Dilution Factor", new MakeTblParams("DilutionFactor", "System.Double", true) );
			mTokenLookup.Add ( "Sample rotation", new MakeTblParams("SampleRotation", "System.String", true) );
			mTokenLookup.Add ( "Date of Receipt", new MakeTblParams("ReceiptDateTime", "System.DateTime", true) );
			mTokenLookup.Add ( "Date of Evaluation", new MakeTblParams("EvaluationDateTime", "System.DateTime", true) );
		
			
			// Result header labels; "Symbol" maps to the Element column whose position
			// HandleElemHeader records to find each row's element name.
			mTokenLookup.Add( "Symbol", new MakeTblParams("Element", "System.String", true) );
			mTokenLookup.Add( "Element", new MakeTblParams("ElementName", "System.String", true) );
			mTokenLookup.Add( "Z", new MakeTblParams("AtomicNumber", "System.Int32", true) );
			mTokenLookup.Add("Abs. Error", new MakeTblParams("AbsError", "System.Double", true) );
			// Concentration maps to Result, which makes HandleElemHeader add the extra Flag,
			// ResultReported and ResultUnits columns around it.
			mTokenLookup.Add( "Concentration", new MakeTblParams("Result", "System.Double", true) );
		}

		/// <summary>
		/// <p> Setting the filename </p>
		/// </summary>
		public string SetFilename
		{
			set
			{
				// Connection doubles as the file path: HandleSampleData records it as Filename and
				// reads its creation time, and the error messages quote it.
				Connection = value;
			}
		}

		/// <summary>
		/// Reuses an existing "Samples" table so several files can load into the same DataSet,
		/// creating it with the full column set only on first use.
		/// </summary>
		private void BuildSamplesTbl( DataSet dataSet, bool isBrowser )
		{
			mSplTbl = dataSet.Tables["Samples"];
			if ( mSplTbl == null )
			{
				mSplTbl = new DataTable("Samples");
				dataSet.Tables.Add(mSplTbl);
				mSplTbl.Columns.Add( "SampleName", typeof(string) );
				mSplTbl.Columns.Add( "Description", typeof(string) );
				mSplTbl.Columns.Add( "Method", typeof(string) );
				mSplTbl.Columns.Add( "JobNumber", typeof(string) );
				mSplTbl.Columns.Add( "Filename", typeof(string) );
				mSplTbl.Columns.Add( "FileDateTime", typeof(DateTime) );
				mSplTbl.Columns.Add( "SampleState", typeof(string) );
				mSplTbl.Columns.Add( "SampleType", typeof(string) );
				mSplTbl.Columns.Add( "SampleStatus", typeof(string) );
				mSplTbl.Columns.Add( "DilutionMaterial", typeof(string) );
				mSplTbl.Columns.Add( "SampleMass", typeof(double) );
				mSplTbl.Columns.Add( "DilutionMass", typeof(double) );
				mSplTbl.Columns.Add( "DilutionFactor", typeof(double) );
				mSplTbl.Columns.Add( "SampleRotation", typeof(string) );
				mSplTbl.Columns.Add( "ReceiptDateTime", typeof(DateTime) );
				mSplTbl.Columns.Add( "EvaluationDateTime", typeof(DateTime) );


				if(  !mSplTbl.Columns.Contains("SamplesID") )
				{
					// SamplesID autoincrements from 1 in steps of 1, so the first sample committed
					// gets id 1 and element rows can refer to it.
					DataColumn col = new DataColumn("SamplesID", typeof(int));
					col.AutoIncrement = true;
					col.AutoIncrementStep = 1;
					col.AutoIncrementSeed = 1;
					mSplTbl.Columns.Add(col);
					mSplIDOrd = col.Ordinal;
				}
			}
			else
			{
				// For a reused table only the column ordinal is needed; the id sequence continues
				// from the rows already there.
				mSplIDOrd = mSplTbl.Columns["SamplesID"].Ordinal;
			}
			mSampleData = new MakeDataTable( mSplTbl ); 
		}

		/// <summary>
		/// Same reuse rule as BuildSamplesTbl for the "Elements" table; its SamplesID is a plain
		/// int column filled from mSampleID, while ElementsID autoincrements.
		/// </summary>
		private void BuildElemTbl( DataSet dataSet )
		{
			mElemTbl = dataSet.Tables["Elements"];
			if ( mElemTbl == null )
			{
				mElemTbl = new DataTable("Elements");
				dataSet.Tables.Add(mElemTbl);
				mElemTbl.Columns.Add( "Element", typeof(string) );
				mElemTbl.Columns.Add( "ElementName", typeof(string) );
				mElemTbl.Columns.Add( "AtomicNumber", typeof(int) );
				mElemTbl.Columns.Add( "Flag", typeof(string) );
				mElemTbl.Columns.Add( "Result", typeof(double) );
				mElemTbl.Columns.Add( "ResultReported", typeof(string) );
				mElemTbl.Columns.Add( "ResultUnits", typeof(string) );
				mElemTbl.Columns.Add( "AbsError", typeof(double) );
				mElemTbl.Columns.Add( "AbsErrorUnits", typeof(string) );
				mElemTbl.Columns.Add( "SamplesID", typeof(int) );


				DataColumn col = new DataColumn("ElementsID", typeof(int) );
				col.AutoIncrement = true;
				col.AutoIncrementStep = 1;
				col.AutoIncrementSeed = 1;
				mElemTbl.Columns.Add(col);
				mElemIDOrd = col.Ordinal;
			}
			mElemData = new MakeDataTable( mElemTbl ); 
		}

		/// <summary>
		/// Consumes one tab-tokenized line of alternating label and value tokens, starting from a
		/// label already read. Example: "Sample Name\tA1\tMethod\tM2" adds SampleName with "A1" and
		/// Method with "M2". An empty value token adds the column with no data.
		/// </summary>
		private void HandleSampleData( string token )
		{
			while( !IsEndOfFile && !IsEndOfLine )
			{
					token = token.Trim();
					if( token != null && token != "" )
					{
						object lookup = mTokenLookup[token];
						if( lookup != null )
						{
							MakeTblParams mktblParams = (MakeTblParams)lookup;
							mSampleData.AddCol( mktblParams.mFieldName, mktblParams.mFieldType, mktblParams.mAllowNull );
						}	
						else
						{
							mSampleData.AddCol( token, "System.String", true );
						}

						// The value follows its label as the next token.
						token = GetToken();
						if( token != null && token != "" )
						{
							token = token.Trim();
							mSampleData.AddData( token );
						}
					}

					// Reads the next label for the following pass.
					token = GetToken();
			}
			// After each line's pairs, Filename and the file's creation time are appended to the
			// current record.
			mSampleData.AddCol( "Filename", "System.String", true );
			mSampleData.AddData( Connection );
			mSampleData.AddCol ( "FileDateTime", "System.String", true );
			mSampleData.AddData( File.GetCreationTime( Connection ) );
		}

		/// <summary>
		/// Reads the result header line, adding columns to mElemData in header order and recording
		/// where special columns sit so HandleElemData can route values by position. The first
		/// token ("Z") arrives already read.
		/// </summary>
		private void HandleElemHeader( string token )
		{
			while( !IsEndOfFile && !IsEndOfLine )
			{
					token = token.Trim();
					if( token != null && token != "" )
					{
						object lookup = mTokenLookup[token];
						if( lookup != null )
						{
							MakeTblParams mktblParams = (MakeTblParams)lookup;
							if( mktblParams.mFieldName == "Element" )
							{
								// Position of the element symbol; the row value found here becomes
								// mCurrentElemName.
								mElementTokenCnt = CurrentToken;
								mElemData.AddCol( mktblParams.mFieldName, mktblParams.mFieldType, mktblParams.mAllowNull );
							}
							else if( (mktblParams.mFieldName == "ElementName") )
							{
								mElemData.AddCol( mktblParams.mFieldName, mktblParams.mFieldType, mktblParams.mAllowNull );
								// The header token after the element name is passed over with no
								// column, and its position is stored so row values there are
								// dropped.
								SkipToken(1);
								mBlankTokenCnt = CurrentToken;
							}
							else if( mktblParams.mFieldName == "Result" )
							{
								// One Concentration header token yields four columns; the header
								// token after it is skipped because ResultUnits already stands for
								// it.
								mResultsTokenCnt = CurrentToken;
								mElemData.AddCol( "Flag", "System.String", false );
								mElemData.AddCol( mktblParams.mFieldName, mktblParams.mFieldType, mktblParams.mAllowNull );
								mElemData.AddCol( "ResultReported", "System.String", false );
								mElemData.AddCol( "ResultUnits", "System.String", false );
								SkipToken(1);
							}
							else if( mktblParams.mFieldName == "AbsError" )
							{
								// Same pattern: AbsError plus AbsErrorUnits for the skipped token
								// after it.
								mAbsErrorTokenCnt = CurrentToken;
								mElemData.AddCol( mktblParams.mFieldName, mktblParams.mFieldType, mktblParams.mAllowNull );
								SkipToken(1);
								mElemData.AddCol ( "AbsErrorUnits", "System.String", false );
							}
							else
							{
								mElemData.AddCol( mktblParams.mFieldName, mktblParams.mFieldType, mktblParams.mAllowNull );
							}
						}	
						else
						{
							mElemData.AddCol( token, "System.String", true );
						}
					}

					// Guard so the last token on the line does not read past its end.
					if( !IsEndOfFile && !IsEndOfLine )
					{
						token = GetToken();
					}

			}
			// Final column, filled by HandleElemData with mSampleID.
			mElemData.AddCol( "SamplesID", "System.Int32", false );
		}

		/// <summary>
		/// Reads one tokenized element row and adds its values to the current record, using the
		/// positions HandleElemHeader recorded to decide what each token feeds.
		/// </summary>
		private void HandleElemData()
		{
			while( !IsEndOfFile && !IsEndOfLine )
			{				
				// Tokens come from the line the caller split with Tokenize; CurrentToken then
				// gives the position compared below.
				string token = GetToken();
				if( token != null && token != "" )
				{
					token = token.Trim();
					if( CurrentToken == mElementTokenCnt )
					{
						mCurrentElemName = token;
						mElemData.AddData( token );
					}
					else if( CurrentToken == mResultsTokenCnt )
					{
						// Example: "< 0.5" splits into "<" and "0.5", filling Flag, Result and
						// ResultReported with "<", "0.5" and "<0.5". A plain "0.5" skips Flag and
						// writes "0.5" to both Result and ResultReported.
						string[] vals = token.Split(' ');
						if( vals.Length > 1 )
						{
							mElemData.AddData( vals[0]);
							mElemData.AddData( vals[1] );
							mElemData.AddData( vals[0]+vals[1] );
						}
						else
						{
							mElemData.SkipCol();
							mElemData.AddData(token);							
							mElemData.AddData(token);							
						}
					}
					else if( CurrentToken == mAbsErrorTokenCnt)
					{
						// "(0.03)" becomes "0.03" so it can fill the double AbsError column.
						if( token.StartsWith("(") )
						{
							token = token.Replace("(", "");
							token = token.Replace(")", "");
						}
						mElemData.AddData( token );
					}
					else if( CurrentToken != mBlankTokenCnt )
					{
						mElemData.AddData( token );
					}
				}
			}
			// Closing value for the SamplesID column, linking the row to the sample committed just
			// before.
			mElemData.AddData( (double)mSampleID );
		}

		#region IGetData Members

		/// <summary>
		/// <p>getBrowserData : load Browser Data</p>
		/// </summary>
		/// <param name="dataSet">the DataSet</param>
		/// <param name="setupParam">parameters for SetSessionData</param>
		/// <returns>non</returns>
		public void GetBrowserData(DataSet dataSet, ISetupParams setupParam)
		{
			// With as, a setupParam that is not FileParams gives null, and the next line then
			// throws NullReferenceException outside the try.
			mFileParams = setupParam as FileParams;
			mElemSelect = mFileParams.GetElemSelect;
			mElemOrder = mFileParams.GetElemOrder;

			bool isBrowser = true;
		

			try
			{
				// Opened inside the try so the finally closes it even when parsing throws.
				this.Open();

				BuildSamplesTbl( dataSet, isBrowser );
				BuildElemTbl( dataSet );

				// Each call restarts the state machine, but mSampleID and the other fields keep
				// their values from earlier calls.
				mFindState = FindState.FindSampleDataLabel;
				while( !IsEndOfFile )
				{
					string line = GetLine();
					if( line != null && line != "" )
					{
						switch( mFindState )
						{
							case FindState.FindSampleDataLabel:
							{
								if( line.StartsWith("Preset Sample Data") )
								{
									mFindState = FindState.FindSampleData;
								}
								break;
							}
							case FindState.FindSampleData:
							{
								Tokenize( "[\t]" );
								string token = GetToken();
								// Needs a line with at least two tab-separated tokens whose first
								// is "Sample Name"; other lines in this state are skipped.
								if( token != null && token != "" && TokenCnt>1 )
								{
									string tokenTrm = token.Trim();
									if( tokenTrm == "Sample Name" )
									{
										// The record is opened once, and the lines that follow add
										// to it until a blank line.
										mSampleData.NewRecord();
										this.HandleSampleData( tokenTrm );

										while( !IsEndOfFile )
										{
											line = GetLine();
											if( line != null && line != "" )
											{
												Tokenize( "[\t]" );
												token = GetToken();
												this.HandleSampleData( token );
											}
											else
											{
												// The blank line commits the sample; the last row's
												// SamplesID is then the id new element rows point
												// to. Example: with ids 1 and 2 already present, the
												// new sample gets 3 and mSampleID becomes 3.
												mSampleData.NewRecordEnd();
												if( mSplTbl.Rows.Count > 0 )
												{
													mSampleID = (int)mSplTbl.Rows[mSplTbl.Rows.Count-1][mSplIDOrd];
												}
												mFindState = FindState.FindResultLabel;
												break;
											}
										}
									}
								}
								break;
							}
							case FindState.FindResultLabel:
							{
								if( line.StartsWith("Result") )
								{
									mFindState = FindState.FindResult;
								}	
								break;
							}
							case FindState.FindResult:
							{
								Tokenize( "[\t]" );
								string token = GetToken();
								if( token != null && token != "" && TokenCnt>1 )
								{
									string tokenTrm = token.Trim();
									// The element header line must begin with "Z";
									// HandleElemHeader then lays out the Elements columns.
									if( tokenTrm == "Z" )
									{
										this.HandleElemHeader( tokenTrm );
										while( !IsEndOfFile )
										{
											line = GetLine();
											if( line != null && line != "" )
											{
												// One record per non-empty row; a blank line ends
												// the block and moves to Exit.
												mElemData.NewRecord();
												Tokenize( "[\t]" );
												this.HandleElemData();
												// Browser mode reports each element symbol to the
												// selector and keeps every row.
												mElemSelect.AddElement( mCurrentElemName );
												mElemData.NewRecordEnd();
											}
											else
											{
												mFindState = FindState.Exit;
												break;
											}
										}
									}
								}
								break;
							}
							case FindState.Exit:
								// Reached only when another non-empty line follows the result
								// block; otherwise the loop ends at end of file.
								return;
						}
					}
				}
			}
			catch( DataTierEndOfFile eofe )
			{
				// All four handlers build the same message: with tokens pending on the current
				// line it adds the line number, the token position and the token before
				// CurrentToken, otherwise just the file. The cause becomes the inner exception of
				// a new DataTierException.
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}
				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", eofe );
			}
			catch( DataTierEndOfLine eole )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", eole );
			}
			catch( DataTierException dte )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", dte );

			}
			catch( Exception e )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", e );
			}
			finally
			{
				// Runs on success, on return from Exit, and after any rethrow.
				Close();
			}
			
		}

		/// <summary>
		/// <p>getSessionData : load Session Data one at a time</p>
		/// </summary>
		/// <param name="dataSet">the DataSet</param>
		/// <param name="setupParam">parameters for SetSessionData</param>
		/// <returns>non</returns>
		public void GetSessionData(DataSet dataSet, ISetupParams setupParam)
		{
			bool isBrowser = false;
			mFileParams = setupParam as FileParams;
			// A new table on each call, so rows held from an earlier file are not reused.
			mElemDataRows = new Hashtable();
			mElemSelect = mFileParams.GetElemSelect;
			mElemOrder = mFileParams.GetElemOrder;

			// Order takes precedence over subset selection: with an order, mDisplayOrderElements
			// holds the ordered names; with only a subset, the selected names; with neither, it
			// keeps its old value and is not read.
			if (mElemOrder.IsApplyElemOrder)
            {
				mDisplayOrderElements = mElemOrder.GetElemOrderToApply(mElemSelect);
			}
			else if (mElemSelect.IsApplySubsetElements)
            {
				mDisplayOrderElements = mElemSelect.GetSelectedElements();
			}
		
			try
			{
				this.Open();

				BuildSamplesTbl( dataSet, isBrowser );
				BuildElemTbl( dataSet );

				mFindState = FindState.FindSampleDataLabel;
				while( !IsEndOfFile )
				{
					string line = GetLine();
					if( line != null && line != "" )
					{
						switch( mFindState )
						{
							case FindState.FindSampleDataLabel:
							{
								if( line.StartsWith("Preset Sample Data") )
								{
									mFindState = FindState.FindSampleData;
								}
								break;
							}
							case FindState.FindSampleData:
							{
								Tokenize( "[\t]" );
								string token = GetToken();
								if( token != null && token != "" && TokenCnt>1 )
								{
									string tokenTrm = token.Trim();
									if( tokenTrm == "Sample Name" )
									{
										mSampleData.NewRecord();
										this.HandleSampleData( tokenTrm );

										while( !IsEndOfFile )
										{
											line = GetLine();
											if( line != null && line != "" )
											{
												Tokenize( "[\t]" );
												token = GetToken();
												this.HandleSampleData( token );
											}
											else
											{
												mSampleData.NewRecordEnd();

												if( mSplTbl.Rows.Count > 0 )
												{
													mSampleID = (int)mSplTbl.Rows[mSplTbl.Rows.Count-1][mSplIDOrd];
												}
												mFindState = FindState.FindResultLabel;
												break;
											}
										}
										
									}
								}
								break;
							}
							case FindState.FindResultLabel:
							{
								if( line.StartsWith("Result") )
								{
									mFindState = FindState.FindResult;
								}	
								break;
							}
							case FindState.FindResult:
							{
								Tokenize( "[\t]" );
								string token = GetToken();
								if( token != null && token != "" && TokenCnt>1 )
								{
									string tokenTrm = token.Trim();
									if( tokenTrm == "Z" )
									{
										this.HandleElemHeader( tokenTrm );
										
										while( !IsEndOfFile )
										{
											line = GetLine();
											if( line != null && line != "" )
											{
												mElemData.NewRecord();

												Tokenize( "[\t]" );
												this.HandleElemData();

												// With an order, the row is held by element name
												// instead of committed; Hashtable.Add throws on a
												// repeated element name, and the catch below turns
												// that into a DataTierException.
												if (mElemOrder.IsApplyElemOrder)
                                                {
													mElemDataRows.Add( mCurrentElemName, mElemData.GetRow );
												}
												else if (mElemSelect.IsApplySubsetElements)
                                                {
													// With only a subset, rows for unselected elements
													// are built but never committed by NewRecordEnd.
													if ( mDisplayOrderElements.Contains( mCurrentElemName ) )
                                                    {
														mElemData.NewRecordEnd();
													}
												}
												else
                                                {
													mElemData.NewRecordEnd();
												}
											}
											else
											{
												if (mElemOrder.IsApplyElemOrder)
                                                {
													// At the blank line that ends the block, the held
													// rows are added in display order.
													AddDisplayElementRows( mElemDataRows, mElemTbl );
												}
												mFindState = FindState.Exit;
												break;
											}
										}
									}
								}
								break;
							}
							case FindState.Exit:
								return;
						}
					}
				}
			}
			catch( DataTierEndOfFile eofe )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", eofe );
			}
			catch( DataTierEndOfLine eole )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", eole );
			}
			catch( DataTierException dte )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", dte );
			}
			catch( Exception e )
			{
				string msg;
				if( Tokens != null && Tokens.Length > 0 && !IsEndOfFile && !IsEndOfLine )
				{
					msg = String.Format( " File parsing error: File - {0} \n Line - '{1}' and Token Count - '{2}', Token - '{3}' ", new object[] {Connection, LineNum, CurrentToken, GetToken(CurrentToken-1)} );
				}
				else
				{
					msg = String.Format( " File parsing error: File - {0}", Connection );
				}

				throw new DataTierException( msg, "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", e );
			}
			finally
			{
				Close();
			}
		}
		#endregion

		/// <summary>
		/// <p>Add display elements</p>
		/// </summary>
		/// <param name="dataRowsHash"></param>
		/// <param name="tbl"></param>
		/// <returns></returns>
		private void AddDisplayElementRows( Hashtable dataRowsHash, DataTable tbl )
		{
			// Adds held rows to tbl in the order of mDisplayOrderElements, skipping names the file
			// lacked. Example: order Fe, Cu, Zn with rows held for Zn and Fe adds Fe then Zn. Held
			// rows whose names are not in the order list are never added.
			DataRow dataRow;
			int hashCount = dataRowsHash.Count;
			int cnt = 0;
			foreach (string elemName in mDisplayOrderElements)
            {
				dataRow = (DataRow)dataRowsHash[elemName];
				if( dataRow != null )
				{
					tbl.Rows.Add( dataRow );
					cnt++;
					// Stops once every held row has been added, so the rest of the order list is
					// not scanned.
					if( cnt == hashCount )
						break;
				}
			}
		}
	}
}
