/*
 * Holds the business logic for one screen over CQTMITM rows keyed by CQT_DMI. It checks the
 * caller's document rights, validates and fills default field values, and runs search, record
 * navigation, insert, update and delete through the transaction from the base class. Initialize
 * passes the transaction, live block and logon id to the helper objects and loads the data-access
 * rights for CQTMITM, so it has to run before the other operations. Problems go back as
 * LogisticException entries in the entity's Exceptions list, and the entity is returned rather
 * than an error raised. AddNew, Update and a retrieve that finds a row set DATA_STATUS_CODE to
 * "Verified".
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Entity;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// One instance serves one screen code. The document-right checks use "UID02801C", and Default
	/// looks up values under the same code, which the constructor sets.
	/// </summary>
	public class UID02801CM : BLogic
	{
		// Define Class Attribtue
		ZZDefault objDefault = new ZZDefault();
		/// <summary>
		/// Used only as the tag on trace output from Retrieves.
		/// </summary>
		readonly static string ZFILE_NAME = "UID02801CM";

		// Define Entity variable
		CriteriaRetrieve objRetrieveEntity;
		List<EntityObject> objEntityContainer;

		readonly static string IXLELIN_EDITION = "MIN";

		/// <summary>
		/// Shared by Retrieves, Update and Delete. Each of them replaces it with a fresh condition
		/// before use, so no filter carries over from one call to the next.
		/// </summary>
		Condition objCondition;
//====================================================================================
// 安全控管引用 START
//====================================================================================
		ZZDataPermission _DataPermission = new ZZDataPermission();
		ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		ZZSetting _Setting = new ZZSetting();
		XConvert _Convert = new XConvert();
//====================================================================================
// 安全控管引用 END
//====================================================================================

		public UID02801CM()
		{
			// establish the UID code by the class name
			// ex.WID09001C.. WID09001CM..
			objDefault.UID_CODE = "UID02801C";
		}
		
		/// <summary>
		/// The helpers get the transaction, live block and logon id only here. A helper used before
		/// this call would lack them.
		/// </summary>
		public void Initialize()
		{
			// Default values are looked up through this object, so it needs the session context
			// before Default is called.
			objDefault.ZZLiveBlock = base.ZZLiveBlock;
			objDefault.Trans = base.Trans;
			objDefault.ZZLOGON_ID = base.ZZLOGON_ID;
			_Convert.ZZLiveBlock = base.ZZLiveBlock;
			_Convert.Trans = base.Trans;

			//
			// 資料權限查核
			//
			_DataPermission.ZZLiveBlock = base.ZZLiveBlock;
			_DataPermission.Trans = base.Trans;
			_DataPermission.TABLE_NAME = "CQTMITM";
			_DataPermission.ZZLOGON_ID = base.ZZLOGON_ID;
			// Loads the current user's access rights for CQTMITM. AccessCondition, UpdateCondition
			// and DeleteCondition later use these rights to narrow queries.
			_DataPermission.DataAccessRight();
			_DocsPermission.ZZLiveBlock = base.ZZLiveBlock;
			_DocsPermission.Trans = base.Trans;
			_Setting.ZZLOGON_ID = base.ZZLOGON_ID;
			_Setting.Trans = base.Trans;



		}
		
		// verify infromation on one entity object
		public UID02801CE Verify(UID02801CE _Entity)
		{
			// The key is trimmed before any check, so a key that differs only by surrounding
			// spaces is stored and compared in trimmed form.
			_Entity.CQT_DMI = _Entity.CQT_DMI.Trim();


			// The checks do not stop at the first miss. An entity missing both the name and the
			// amount comes back with two DataMiss entries.
			if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.MITEM_NAME01))
			{
				_Entity.Exceptions.Add(new LogisticException("MITEM_NAME01", "DataMiss", ""));
			}
			if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.MITEM_AMT))
			{
				_Entity.Exceptions.Add(new LogisticException("MITEM_AMT", "DataMiss", ""));
			}

			return _Entity;
		}
		
		// verify infromation on list entity object
		public List<UID02801CE> Verify(List<UID02801CE> _Entitys)
		{
			// The result list holds the same entity objects that were passed in, now carrying any
			// exceptions added by Verify.
			List<UID02801CE> _EntityResult = new List<UID02801CE>();
			foreach(UID02801CE _Entity in _Entitys)
			{
				// each entity verified
				_EntityResult.Add(Verify(_Entity));
			}
			return _EntityResult;
		}
		
		// Set default value for the entity
		public UID02801CE Default(UID02801CE _Entity)
		{
			// Each field is replaced by whatever objDefault returns for that field name, given the
			// current value. This lets configured defaults fill new records.
			_Entity.CQT_DMI = objDefault.getDefault("CQT_DMI", _Entity.CQT_DMI);
			_Entity.MITEM_NAME01 = objDefault.getDefault("MITEM_NAME01", _Entity.MITEM_NAME01);
			_Entity.MITEM_NAME02 = objDefault.getDefault("MITEM_NAME02", _Entity.MITEM_NAME02);
			_Entity.MITEM_AMT = objDefault.getDefault("MITEM_AMT", _Entity.MITEM_AMT);
			return _Entity;
		}
		
		// Set default value for list entity
		public List<UID02801CE> Default(List<UID02801CE> _Entitys)
		{
			List<UID02801CE> _EntityResult = new List<UID02801CE>();
			foreach(UID02801CE _Entity in _Entitys)
			{
				// each entity with default value ( action new )
				_EntityResult.Add(Default(_Entity));
			}
			return _EntityResult;
		}
		
		// Define Search function( this is special case, easy to implemental the qury function)
		public UID02801CE Search(Ixlelin.Framework.Business.XEventArgs objEventArgs, UID02801CE _Entity)
		{
//====================================================================================
// 安全控管 START
//====================================================================================
			if (!_DocsPermission.AccessRight("UID02801C", base.ZZLOGON_ID, "ACCESS"))
			{
				// Without ACCESS right no query is built, and the entity returns with only this
				// exception and no Wxf.
				_Entity.Exceptions.Add(new LogisticException("UID02801C", "NotAccessRight", ""));
				return _Entity;
			}
//====================================================================================
// 安全控管 END
//====================================================================================

			// Get SQLStatement from QID Table
			ZZSQLStatement oZZSQLStatement = new ZZSQLStatement();
			oZZSQLStatement.Trans = base.Trans;
			oZZSQLStatement.UID_CODE = "UID02801C";
			oZZSQLStatement.ZZLiveBlock = base.ZZLiveBlock;
			// Asks for one row more than the caller's Top. For example, Top 50 allows up to 51
			// rows. The same limit is given to QueryRows below, so both agree.
			oZZSQLStatement.Restrict = objEventArgs.Top + 1;

			oZZSQLStatement.Process("QID02801C");

			// Ixlelin Query Language object 
			ZZQLite oZZQLite = oZZSQLStatement.oZZQLite;

			// procedure all query condition ( dynamic where clause )
			oZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
			// Each T/V pair from the event data adds one dynamic filter. Up to three filters are
			// combined into the statement loaded for QID02801C.
			oZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
			oZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);

			// Make builds the final SQL text from the loaded statement and the filters added
			// above. CommandText reads it afterward, so this call must come first.
			oZZQLite.Make();

			// exec the data source
			QueryRows oQueryRows = new QueryRows(base.Trans);
			oQueryRows.CommandText = oZZQLite.SQLStatement;
			oQueryRows.Top = oZZSQLStatement.Restrict;
			oQueryRows.Open();

			// result data
			Wxf _Wxf = new Wxf();

			// declare variable
			_Wxf.XDeclareStart();
			AttributeMapping _AttributeMapping;
			// Declares one output column for each attribute mapping, in mapping order. The fill
			// loop below reads the query columns by position in the same order.
			foreach (AttributeMapping _AttributeMapping2 in oZZQLite.AttributeMappings)
			{
				_AttributeMapping = (AttributeMapping)_AttributeMapping2;
				_Wxf.XDeclare(_AttributeMapping);
			}
			_Wxf.XDeclareFinal();

			#region "IsPK column info"
			// create insance for check column
			ZZCOLUMN _ZZCOLUMN = new ZZCOLUMN();
			_ZZCOLUMN.Trans = base.Trans;
			#endregion "IsPK column info"

			// fill in data
			while(!oQueryRows.EOF)
			{
				// Reset for each row. It gathers that row's primary-key parts into one string.
				string _P_DATA = "";
				_Wxf.AddNew();

				// The column index runs next to the mapping loop. It assumes the query returns its
				// columns in the same order as AttributeMappings.
				int iCol = 0;
				foreach (AttributeMapping _AttributeMapping2 in oZZQLite.AttributeMappings)
				{
					_AttributeMapping = (AttributeMapping)_AttributeMapping2;

					// value..
					object _Value0 = oQueryRows[iCol];

					_Wxf[_AttributeMapping.Name] = _Value0;

					#region "IsPK column info"
					// Loads column metadata for the mapped table and column, so PK_COLUMN_BIT
					// shows whether this column belongs to the primary key.
					_ZZCOLUMN.getDefault(_AttributeMapping.TableName, _AttributeMapping.ColumnName);
					if (_ZZCOLUMN.PK_COLUMN_BIT)
					{
						if (_P_DATA != "") _P_DATA += "|";
						// Each key part is Base64 of "COLUMN=value", and parts are joined with
						// "|". For example, two key columns give two encoded segments with one "|"
						// between them.
						_P_DATA += ZZGeneral.Base64Encoder(_AttributeMapping.ColumnName + "=" + _Value0);
					}
					#endregion "IsPK column info"

					iCol++;
				}

				// The key string is attached to the current row before Update commits it. The next
				// row then begins with AddNew.
				_Wxf.PK_DATA = _P_DATA; _Wxf.Update();
				oQueryRows.MoveNext();
			}
			oQueryRows.Close();

			_Entity.Wxf = _Wxf;
			return _Entity;
		}
		
		// Define Retrieve( Select / First / Next / Prev / Last / Lookup ) function
		public UID02801CE Retrieves(Ixlelin.Framework.Business.XEventArgs objEventArgs, UID02801CE _Entity)
		{
//====================================================================================
// 安全控管 START
//====================================================================================
			if (!_DocsPermission.AccessRight("UID02801C", base.ZZLOGON_ID, "ACCESS"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02801C", "NotAccessRight", ""));
				return _Entity;
			}
//====================================================================================
// 安全控管 END
//====================================================================================
			// result for List<UID02801CE>
			List<UID02801CE> _EntityResult = new List<UID02801CE>();

			// Define Retrieve Key
			CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(CQTMITMEntity));
			// Caps the number of entities the store returns. The loop below only ever uses the
			// first one.
			objRetrieveEntity.Top = objEventArgs.Top;
			objCondition = objRetrieveEntity.NewCondition();

			// Sorting type
			bool _Sort = _Setting.getBoolean("ZZOrderByAsc", "YES");

			// The event code chooses the filter and sort direction. Every branch sorts on CQT_DMI,
			// and _Sort is true for the ascending setting. LAST reverses the order so the last key
			// comes first, and PREV does the same for the nearest smaller key.
			switch (objEventArgs.UDEF_CODE)
			{
				// Define Action:FIRST..
				case "FIRST":
					objRetrieveEntity.OrderBy("CQT_DMI", _Sort);
					break;
				// Define Action:LAST..
				case "LAST":
					objRetrieveEntity.OrderBy("CQT_DMI", !_Sort);
					break;
				// Define Action:NEXT..
				case "NEXT":
					// NEXT moves past P_DATA when it is filled, and otherwise past the current
					// CQT_DMI. For example, with ascending order and current key 100, the
					// condition CQT_DMI > 100 sorted ascending returns 101 first.
					if (_Entity.P_DATA == "")
					{
						if (_Sort)
						{
							objCondition.GreaterThan("CQT_DMI",_Entity.CQT_DMI);
						}
						else
						{
							objCondition.LessThan("CQT_DMI",_Entity.CQT_DMI);
						}
					}
					else
					{
						if (_Sort)
						{
							// When P_DATA is filled, the row to move past comes from that value
							// instead of the key shown on the entity.
							objCondition.GreaterThan("CQT_DMI",_Entity.P_DATA);
						}
						else
						{
							objCondition.LessThan("CQT_DMI",_Entity.P_DATA);
						}
					}
					objRetrieveEntity.OrderBy("CQT_DMI", _Sort);
					break;
				// Define Action:PREV..
				case "PREV":
					// For example, with ascending order and key 100, the condition is CQT_DMI <
					// 100 sorted descending, so the nearest smaller key, such as 99, comes first.
					if (_Sort)
					{
						objCondition.LessThan("CQT_DMI",_Entity.CQT_DMI);
					}
					else
					{
						objCondition.GreaterThan("CQT_DMI",_Entity.CQT_DMI);
					}
					// Reversing the sort is what makes the first result the immediate neighbour
					// and not the smallest key overall.
					objRetrieveEntity.OrderBy("CQT_DMI", !_Sort);
					break;
				case "CANCEL":
					objRetrieveEntity.OrderBy("CQT_DMI", _Sort);
					break;
				case "LOOKUP":
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
					ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
					string _LUColumnName = (string)objEventArgs.Data["LOOKUP_COLUMN_NAME"];
					string _LUData = (string)objEventArgs.Data["LOOKUP_DATA"];
					// The lookup column names are separated by ";". Each resulting piece is
					// matched against the same LOOKUP_DATA value.
					_LUColumnName += ";";
					string[] LUColumns = _LUColumnName.Split(new char[] { ';' });
					for(int x=0;x < LUColumns.Length; x++)
					{
						// 多欄位尋找條件
						string _LUColumn = LUColumns[x];
						// This tests how many entries the event data holds, not how many columns
						// were given. With more than one entry, each column gets its own nested
						// condition. Otherwise the expression goes straight onto the top-level
						// condition.
						if (objEventArgs.Data.Count > 1)
						{
							Condition _Condition = objCondition.NewCondition();
							_Condition.Expression(_LUColumn, _LUData);
						}
						else
						{
							objCondition.Expression(_LUColumn, _LUData);
						}
					}
					// 排序
					objRetrieveEntity.OrderBy("CQT_DMI", _Sort);
					break;
				case "ACTIVETAB":
					// An empty key leaves the condition open, so the first row in sort order is
					// returned instead of one exact match.
					if (_Entity.CQT_DMI != "") objCondition.Equals("CQT_DMI",_Entity.CQT_DMI);
					// 排序
					objRetrieveEntity.OrderBy("CQT_DMI", _Sort);
					break;
				default:
					if (_Entity.CQT_DMI != "") objCondition.Equals("CQT_DMI",_Entity.CQT_DMI);
					// 排序
					objRetrieveEntity.OrderBy("CQT_DMI", _Sort);
					break;
			}
//====================================================================================
// 資料權限處理 START
//====================================================================================
			_DataPermission.AccessCondition(objCondition);
			// Every branch goes through the data-permission filter. When CQT_NO is given, results
			// are also limited to rows under that CQT_NO.
			if (!Dot.StreamObject.Util.IsNullOrEmpty(_Entity.CQT_NO)) objCondition.Equals("CQT_NO",_Entity.CQT_NO);
//====================================================================================
// 資料權限處理 END
//====================================================================================

			List<CQTMITMEntity> _Results = base.Trans.RetrieveEntitys<CQTMITMEntity>(objRetrieveEntity);
			ZZTrace.Debug(ZFILE_NAME, "...123456...[" + _Results.Count);

			// not results we found
			if (_Results.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
			{
				// Only NEXT, PREV, FIRST and LAST with no rows return here with an exception. An
				// empty LOOKUP or ACTIVETAB falls through and returns the entity unchanged.
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataEOF", "DataEOF"));
				return _Entity;
			}
			else if (_Results.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
			{
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataBOF", "DataBOF"));
				return _Entity;
			}
			else if (_Results.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
			{
				// Neither end found a row, which means the filtered set is empty.
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataBlank", "DataBlank"));
				return _Entity;
			}
			else if (_Results.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
			{
			}
			else if (_Results.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
			{
			}
			else
			{
				// select or active tab
				if (_Results.Count == 0)
				{
					// For CANCEL with no rows, the entity is still marked Verified, keeping its
					// current values. Any other code with no rows returns the entity untouched.
					if (objEventArgs.UDEF_CODE == "CANCEL")
					{
						_Entity.DATA_STATUS_CODE = "Verified";
					}
				}
			}

			// foreach all entitys
			foreach(CQTMITMEntity _TmpEntity in _Results)
			{
				// entity
				CQTMITMEntity _Entity2 = _TmpEntity;

				// Sets the framework's debug-log flag each time a row is copied.
				ZZTrace.IXLELIN_DEBUG_LOG = true;

//====================================================================================
// START USER CODE 
				//撰寫retrieve區

				_Entity.CQT_NO = _Entity2.CQT_NO;
				// The stored key overwrites the one sent in, so the entity now shows the row that
				// was actually found, such as the neighbour after NEXT.
				_Entity.CQT_DMI = _Entity2.CQT_DMI;
				_Entity.MITEM_NAME01 = _Entity2.MITEM_NAME01;
				_Entity.MITEM_NAME02 = _Entity2.MITEM_NAME02;
				_Entity.MITEM_AMT = _Entity2.MITEM_AMT;
//====================================================================================
// 主檔共同欄位 START
//====================================================================================
				_Entity.UZADD_DATE = _Convert.ToDateTimeString(_Entity2.ZADD_DATE);
				_Entity.UZADD_USER = _Entity2.ZADD_USER;
				_Entity.UZCHG_DATE = _Convert.ToDateTimeString(_Entity2.ZCHG_DATE);
				_Entity.UZCHG_USER = _Entity2.ZCHG_USER;
				_Entity.USECURITY_CODE1 = _Entity2.ZSECURITY_CODE1;
				_Entity.USECURITY_CODE2 = _Entity2.ZSECURITY_CODE2;
				_Entity.USECURITY_CODE3 = _Entity2.ZSECURITY_CODE3;
				_Entity.USECURITY_CODE4 = _Entity2.ZSECURITY_CODE4;
				_Entity.USECURITY_CODE5 = _Entity2.ZSECURITY_CODE5;
				_Entity.USECURITY_CODE6 = _Entity2.ZSECURITY_CODE6;

//====================================================================================
// 主檔共同欄位 END
//====================================================================================
	
// END
//====================================================================================
				// check fo status
				_Entity.DATA_STATUS_CODE = "Verified";
				// Returns after the first result. Only the top row in the chosen order is copied
				// into the entity.
				return _Entity;
			}
			return _Entity;
		}

		// Define Addnew function
		public UID02801CE AddNew(UID02801CE _Entity)
		{
//====================================================================================
// 安全控管 START
//====================================================================================
			if (!_DocsPermission.AccessRight("UID02801C", base.ZZLOGON_ID, "ADDNEW"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02801C", "NotAddnewRight", ""));
				return _Entity;
			}
//====================================================================================
// 安全控管 END
//====================================================================================
			// action type
			_Entity.ATVT_CODE = "ADDNEW";

			// Verified
			_Entity = Verify(_Entity);

			// Any error about verified
			if (_Entity.Exceptions.Count > 0) return _Entity;

			// new new object entity
			CQTMITMEntity _NewEntity = new CQTMITMEntity();

//====================================================================================
// 自動編號 START
//====================================================================================
			ZZHDKeyLib objHDLib = new ZZHDKeyLib();
			// The key is generated from the "UID02801C" prefix. Any CQT_DMI the client sent is
			// replaced, and validation has already passed before this point.
			objHDLib.Trans = base.Trans;
			objHDLib.PREFIX_CODE = "UID02801C";
			objHDLib.Process();
			_Entity.CQT_DMI = objHDLib.DT_NO;
//====================================================================================
// 自動編號 END
//====================================================================================


			_NewEntity.CQT_DMI = _Entity.CQT_DMI;

			// retrive for if the data inserted 
			base.Trans.RetrieveEntity(_NewEntity);
			// Verified after the lookup means a row with the generated key already exists. The
			// insert is abandoned with DataExist, and the key is passed as detail.
			if ((_NewEntity as EntityObject).Verified)
			{
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataExist", _Entity.CQT_DMI));
				return _Entity;
			}

//====================================================================================
// 主檔共同欄位 START
//====================================================================================
			_NewEntity.ZADD_DATE = System.DateTime.Now;
			_NewEntity.ZADD_USER = base.ZZLOGON_ID;
			// 寫入資料安全控管
			_DataPermission.TABLE_NAME = "CQTMITM";
			// The rights are reloaded here, so the security codes and right stamped on the new row
			// match the user's current CQTMITM access.
			_DataPermission.DataAccessRight();
			_NewEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
			_NewEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
			_NewEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
			_NewEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
			_NewEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
			_NewEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
			_NewEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
			_Entity.UZADD_DATE = _Convert.ToDateTimeString(_NewEntity.ZADD_DATE);
			_Entity.UZADD_USER = _NewEntity.ZADD_USER;
			// The change fields are copied from the new entity, which has no change date or user
			// set in this method.
			_Entity.UZCHG_DATE = _Convert.ToDateTimeString(_NewEntity.ZCHG_DATE);
			_Entity.UZCHG_USER = _NewEntity.ZCHG_USER;
			_Entity.USECURITY_CODE1 = _NewEntity.ZSECURITY_CODE1;
			_Entity.USECURITY_CODE2 = _NewEntity.ZSECURITY_CODE2;
			_Entity.USECURITY_CODE3 = _NewEntity.ZSECURITY_CODE3;
			_Entity.USECURITY_CODE4 = _NewEntity.ZSECURITY_CODE4;
			_Entity.USECURITY_CODE5 = _NewEntity.ZSECURITY_CODE5;
			_Entity.USECURITY_CODE6 = _NewEntity.ZSECURITY_CODE6;
//====================================================================================
// 主檔共同欄位 END
//====================================================================================

//====================================================================================
// START USER CODE 
			// 撰寫addnew區
			_NewEntity.CQT_NO = _Entity.CQT_NO;
			// CQT_DMI is the generated key set above. The other fields come from the validated
			// entity.
			_NewEntity.CQT_DMI = _Entity.CQT_DMI;
			_NewEntity.MITEM_NAME01 = _Entity.MITEM_NAME01;
			_NewEntity.MITEM_NAME02 = _Entity.MITEM_NAME02;
			_NewEntity.MITEM_AMT = _Entity.MITEM_AMT;
// END
//====================================================================================

			// save it
			base.Trans.SaveChanges(_NewEntity);

			// return to client browser
			_Entity.DATA_STATUS_CODE = "Verified";

			return _Entity;
		}

		// Define Update Function
		public UID02801CE Update(UID02801CE _Entity)
		{
//====================================================================================
// 安全控管 START
//====================================================================================
			if (!_DocsPermission.AccessRight("UID02801C", base.ZZLOGON_ID, "UPDATE"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02801C", "NotUpdateRight", ""));
				return _Entity;
			}
//====================================================================================
// 安全控管 END
//====================================================================================
			_Entity.ATVT_CODE = "UPDATE";

			// Flagging the missing key before Verify means one response lists the missing key
			// along with any missing field values.
			if (_Entity.CQT_DMI == "") 
			{
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataMiss", ""));
			}

			// Verified
			_Entity = Verify(_Entity);

			// Any error about verified
			if (_Entity.Exceptions.Count > 0) return _Entity;

			// find the entity
			objRetrieveEntity = new CriteriaRetrieve(typeof(CQTMITMEntity));
			// Update gets a fresh criteria object and condition, so filters from an earlier call
			// on the shared fields are dropped.
			objCondition = objRetrieveEntity.NewCondition();

			// do search condition
			objCondition.Equals("CQT_DMI", _Entity.CQT_DMI);

//====================================================================================
// 資料安控 START
//====================================================================================
			_DataPermission.UpdateCondition(objCondition);
//====================================================================================
// 資料安控 END
//====================================================================================
			EntityObject _TmpEntity = base.Trans.RetrieveEntity(objRetrieveEntity);
			// A row outside the user's update rights is filtered out by UpdateCondition, so null
			// and unverified results both report DataNotFd.
			if (_TmpEntity != null)
			{
				// transfor the object to interal class
				CQTMITMEntity _UpdateEntity = (CQTMITMEntity)_TmpEntity;

				// is exists for the data..
				if ((_UpdateEntity as EntityObject).Verified)
				{
					// The change stamp is set before SaveChanges so it is stored with the edited
					// values. The creation fields and security codes are left as they were.
					_UpdateEntity.ZCHG_DATE = System.DateTime.Now;
					_UpdateEntity.ZCHG_USER = base.ZZLOGON_ID;

//====================================================================================
// START USER CODE 
					// 撰寫update 區
					_UpdateEntity.CQT_NO = _Entity.CQT_NO;
					_UpdateEntity.CQT_DMI = _Entity.CQT_DMI;
					_UpdateEntity.MITEM_NAME01 = _Entity.MITEM_NAME01;
					_UpdateEntity.MITEM_NAME02 = _Entity.MITEM_NAME02;
					_UpdateEntity.MITEM_AMT = _Entity.MITEM_AMT;
// END
//====================================================================================
			
					// saving...
					base.Trans.SaveChanges(_UpdateEntity);

					_Entity.UZADD_DATE = _Convert.ToDateTimeString(_UpdateEntity.ZADD_DATE);
					_Entity.UZADD_USER = _UpdateEntity.ZADD_USER;
					_Entity.UZCHG_DATE = _Convert.ToDateTimeString(_UpdateEntity.ZCHG_DATE);
					_Entity.UZCHG_USER = _UpdateEntity.ZCHG_USER;
					_Entity.USECURITY_CODE1 = _UpdateEntity.ZSECURITY_CODE1;
					_Entity.USECURITY_CODE2 = _UpdateEntity.ZSECURITY_CODE2;
					_Entity.USECURITY_CODE3 = _UpdateEntity.ZSECURITY_CODE3;
					_Entity.USECURITY_CODE4 = _UpdateEntity.ZSECURITY_CODE4;
					_Entity.USECURITY_CODE5 = _UpdateEntity.ZSECURITY_CODE5;
					_Entity.USECURITY_CODE6 = _UpdateEntity.ZSECURITY_CODE6;

					_Entity.DATA_STATUS_CODE = "Verified";
				}
				else
				{
					// The lookup returned an object, but it does not match a stored row.
					_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataNotFd", ""));
				}
			}
			else
			{
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataNotFd", ""));
			}
			return _Entity;
		}

		// Define Delete Function
		public UID02801CE Delete(UID02801CE _Entity)
		{
//====================================================================================
// 安全控管 START
//====================================================================================
			if (!_DocsPermission.AccessRight("UID02801C", base.ZZLOGON_ID, "DELETE"))
			{
				_Entity.Exceptions.Add(new LogisticException("UID02801C", "NotDeleteRight", ""));
				return _Entity;
			}
//====================================================================================
// 安全控管 END
//====================================================================================
			_Entity.ATVT_CODE = "DELETE";

			// Unlike Update, an empty key returns at once without checking any other fields.
			if (_Entity.CQT_DMI == "")
			{
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataMiss", ""));
				return _Entity;
			}

			// find the entity
			objRetrieveEntity = new CriteriaRetrieve(typeof(CQTMITMEntity));
			objCondition = objRetrieveEntity.NewCondition();

			// do search condition
			objCondition.Equals("CQT_DMI", _Entity.CQT_DMI);

//====================================================================================
// 資料安控 START
//====================================================================================
			_DataPermission.DeleteCondition(objCondition);
//====================================================================================
// 資料安控 END
//====================================================================================
			EntityObject _DeleteEntity = base.Trans.RetrieveEntity(objRetrieveEntity);
			// DeleteCondition limits the lookup to rows the user may delete. A missing row and a
			// row the user may not delete both end as DataNotFd.
			if (_DeleteEntity != null)
			{
				// Only a row confirmed by the lookup is deleted. On success no status is set, and
				// the entity returns with no exceptions.
				if (_DeleteEntity.Verified)
				{
					// deleting...
					base.Trans.DeleteEntity(_DeleteEntity);
				}
				else
				{
					_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataNotFd", ""));
					return _Entity;
				}
			}
			else
			{
				_Entity.Exceptions.Add(new LogisticException("CQT_DMI", "DataNotFd", ""));
			}
			return _Entity;
		}		

		/// <summary>
		/// UserDefine
		/// </summary>
		/// <param name="cMethod"></param>
		/// <param name="_Entity"></param>
		/// <returns></returns>
		public UID02801CE UserDefine(XEventArgs cMethod, UID02801CE _Entity)
		{
			// Takes no action for any event code and returns the entity as received.
			return _Entity;
		}
	}
}
