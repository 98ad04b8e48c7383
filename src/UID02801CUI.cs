/*
 * Connects a web view object with a model for records in the CQTMITM table, and defines the entity
 * those two exchange. OnInit copies request state from the view into the base action and the
 * model. Process then opens a writable StreamContext on DbName, hands it to the model and runs
 * base.Process, rolling back on an exception and closing the context in every case. Each handler
 * calls one model operation and copies the returned entity and view codes back to the view only
 * when the result is accepted. The exception list is published to the view in every case.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;

namespace Ixlelin.UserPanel
{
   public  class UID02801CUI : BaseAction
	{
		#region define
		/// <summary>
		/// Tag passed as the first argument to every ZZTrace call in this class.
		/// </summary>
		private const string ZFILE_NAME 		= "UID02801CC";
		private const string IXLELIN_EDITION	    = "MIN";
		#endregion define
		
		#region declaration
		/// <summary>
		/// Kept for the whole action: OnRetrieve and OnUserDef fill it and pass it to the model,
		/// and values set by one call stay for the next.
		/// </summary>
		private XEventArgs       _XEventArgs    = new XEventArgs();
		private UID02801CM       _UID02801CM    = new UID02801CM();
		private WebLookup        objWebLookup    = new WebLookup();
		private WebOption        objWebOption    = new WebOption();

		/// <summary>
		/// Only its VIEW_STATUS is set, in the ACTIVETAB branch of OnRetrieve.
		/// </summary>
		private WebCellsPanel    oWebWxfPanel   = new WebCellsPanel();
		private ZZCaptions       _Captions      = new ZZCaptions();
		private UID02801CV       _UID02801CV    = new UID02801CV();
		#endregion declaration
		
		#region constructor
		public UID02801CUI()
		{
		}

		/// <summary>
		/// Fills the lookup arguments and entity key fields according to the code, then calls
		/// Retrieves. The returned entity replaces the view's entity only when its DATA_STATUS_CODE
		/// is "Verified".
		/// </summary>
		public override void OnRetrieve(string cDefined_Code) 
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			UID02801CE         oEntity     = _UID02801CV.Entity;
			
			if(cDefined_Code=="LOOKUP")
			{
				// Three lookup cases follow: a named column, the ZZLOOKUP_ANY_COLUMN marker, or an
				// empty option.
				if(_UID02801CV.ZZWebOption!="")
				{
					if(_UID02801CV.ZZWebOption!="ZZLOOKUP_ANY_COLUMN")
					{
						// The named column is used as given and saved in panel state, so ACTIVETAB
						// can restore it later.
						_XEventArgs.Data["LOOKUP_DATA"]        = _UID02801CV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02801CV.ZZWebOption;
						_UID02801CV.ZZPanels["UID02801C","lookup"]     =_UID02801CV.ZZLookup;
						_UID02801CV.ZZPanels["UID02801C","column"]     =_UID02801CV.ZZWebOption;
					}
					else
					{
						// Builds a list of qualified columns separated by ';'. Each entry adds its
						// own leading ';', so the result begins with one:
						// ";CQTMITM.CQT_NO;CQTMITM.CQT_DMI;CQTMITM.MITEM_NAME01;CQTMITM.MITEM_NAME02".
						String cCqtUD    	       = "";
						cCqtUD    	      	      += ";CQTMITM.CQT_NO";
						cCqtUD    	      	      += ";CQTMITM.CQT_DMI";
						cCqtUD    	      	      += ";CQTMITM.MITEM_NAME01";
						cCqtUD    	      	      += ";CQTMITM.MITEM_NAME02";

						_XEventArgs.Data["LOOKUP_DATA"]        = _UID02801CV.ZZLookup;
						_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cCqtUD;
						_UID02801CV.ZZPanels["UID02801C","lookup"]     =_UID02801CV.ZZLookup;
						// Panel state keeps the marker, not the built list. A restored column
						// therefore comes back into this branch on the next LOOKUP and the list is
						// built again.
						_UID02801CV.ZZPanels["UID02801C","column"]     ="ZZLOOKUP_ANY_COLUMN";
					}
				}
				else
				{
					_XEventArgs.Data["LOOKUP_DATA"]        = _UID02801CV.ZZLookup;
					// With no option the search uses CQT_DMI, but the saved column stays the empty
					// option, so a later restore still takes this branch.
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "CQT_DMI";
					_UID02801CV.ZZPanels["UID02801C","lookup"]     =_UID02801CV.ZZLookup;
					_UID02801CV.ZZPanels["UID02801C","column"]     =_UID02801CV.ZZWebOption;
				}
			}
			else if (cDefined_Code=="PICKUP")
			{
				// ZZEventOpts holds key=value pairs joined by '|', and DecodeBase64 is set on the
				// splitter before Split. Only CQT_DMI is read from the result.
				Spliter p=new Spliter(_UID02801CV.ZZEventOpts);
				p.Separator='|';
				p.Separatorb='=';
				p.DecodeBase64=true;
				p.Split();
			            //Primary Key

	                    oEntity.CQT_DMI          = p["CQT_DMI"];
			}
			else if (cDefined_Code=="ACTIVETAB")
			{
				// Reads back the lookup, column and stage saved under the "UID02801C" panel key.
				_UID02801CV.ZZLookup     = _UID02801CV.ZZPanels["UID02801C","lookup"];
				_UID02801CV.ZZWebOption  = _UID02801CV.ZZPanels["UID02801C","column"];
				_UID02801CV.ZZEventStage = _UID02801CV.ZZPanels["UID02801C","stage"];
				
				oWebWxfPanel.VIEW_STATUS = _UID02801CV.ZZPanels.getVContexts("UID02801C","view_status");

				                                                       oEntity.CQT_NO         = _UID02801CV.ZZPanels["UID02801A","XCQT_NO"];
			}
			                       	 				
                  	 	 // Runs for every code, including "NEXT" from OnDelete. CQT_NO always
                  	 	 // comes from panel "UID02801A", whatever an earlier branch assigned.
                  	 	 oEntity.CQT_NO         = _UID02801CV.ZZPanels["UID02801A","XCQT_NO"];
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE1 ");     
	        // On a result that is not Verified the view keeps its previous entity, but it still
	        // receives this result's exceptions below.
	        UID02801CE          oEntityA   = _UID02801CM.Retrieves(_XEventArgs,oEntity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntityA.DATA_STATUS_CODE);     
			foreach(LogisticException logx in oEntityA.Exceptions)
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + logx.Name + " - " + logx.Logistic + " - " + logx.Refx);     
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntityA.Exceptions.Count);     
			ZZTrace.Debug(ZFILE_NAME,oEntityA.CQT_DMI);     
			if(cDefined_Code=="LOOKUP")
			{
				if(oEntityA.DATA_STATUS_CODE=="Verified")
				{
					_UID02801CV.Entity                = oEntityA;
					_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
					_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
				}
			}
			else
			{
				if(oEntityA.DATA_STATUS_CODE=="Verified")
				{
					_UID02801CV.Entity                = oEntityA;
					_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
					_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
				}
			}
			_UID02801CV.Exceptions = oEntityA.Exceptions;
		}
		
		/// <summary>
		/// Lets the model fill in default values. The transaction is committed only when the model
		/// reports no exceptions.
		/// </summary>
		public override void OnDefault()
		{
			// The model works from the current view entity. A failed call leaves that entity in
			// place.
			UID02801CE oEntity   = _UID02801CM.Default(_UID02801CV.Entity);
			if(oEntity.Exceptions.Count==0)
			{
				base.Trans.Commit();
				_UID02801CV.Entity                = oEntity;
				_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
				_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
			}
			_UID02801CV.Exceptions = oEntity.Exceptions;
		}

		public override void OnUpdate()
		{
			// Same pattern as OnDefault: commit and copy back only when the exception list is
			// empty. The traces log the status and every exception first.
			UID02801CE       oEntity     = _UID02801CM.Update(_UID02801CV.Entity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);     
			foreach(LogisticException logx in oEntity.Exceptions)
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + logx.Name + " - " + logx.Logistic + " - " + logx.Refx);     
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);     
			if(oEntity.Exceptions.Count==0)
			{
				base.Trans.Commit();
				_UID02801CV.Entity                = oEntity;
				_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
				_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
			}
			_UID02801CV.Exceptions = oEntity.Exceptions;
		}
		
		public override void OnAddNew()
		{
			// Same commit-on-success pattern as OnUpdate, using the model's AddNew.
			UID02801CE       oEntity     = _UID02801CM.AddNew(_UID02801CV.Entity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);     
			foreach(LogisticException logx in oEntity.Exceptions)
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + logx.Name + " - " + logx.Logistic + " - " + logx.Refx);     
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);     
			if(oEntity.Exceptions.Count==0)
			{
				base.Trans.Commit();
				_UID02801CV.Entity                = oEntity;
				_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
				_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
			}
			_UID02801CV.Exceptions = oEntity.Exceptions;
		}
		
		/// <summary>
		/// After a committed delete it reloads through OnRetrieve with code "NEXT". That call uses
		/// the view entity still holding the deleted record's CQT_DMI and runs none of the special
		/// branches.
		/// </summary>
		public override void OnDelete()
		{
			UID02801CE        oEntity     = _UID02801CM.Delete(_UID02801CV.Entity);
			if(oEntity.Exceptions.Count==0)
			{
				Trans.Commit();
				OnRetrieve("NEXT");
				_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
				_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
			}
			_UID02801CV.Exceptions = oEntity.Exceptions;
		}
		
		/// <summary>
		/// Passes the action code, defined code, current view status and sender "UID02801C" to the
		/// model. Unlike the other write handlers, it does not call Commit.
		/// </summary>
		public override void OnUserDef(string cAction_Code,string cDefined_Code) 
		{
			_XEventArgs.UDEF_CODE     = cDefined_Code;
			_XEventArgs.Events        = cAction_Code;
			_XEventArgs.STATUS_CODE   = _UID02801CV.ZZVIEW_STATUS_CODE;
			_XEventArgs.Sender        = "UID02801C";
			UID02801CE         oEntity   = _UID02801CM.UserDefine(_XEventArgs,_UID02801CV.Entity);
			if(oEntity.Exceptions.Count==0)
			{
				_UID02801CV.Entity                = oEntity;
				_UID02801CV.ZZVIEW_STATUS_CODE    = _UID02801CV.ZZEventStatus;
				_UID02801CV.ZZVIEW_STAGEU_CODE    = _UID02801CV.ZZEventStage;
				ZZTrace.Debug(ZFILE_NAME,cAction_Code + "," + cDefined_Code);
			}
			_UID02801CV.Exceptions = oEntity.Exceptions;
		}
		#endregion constructor

		#region abstract
		/// <summary>
		/// The steps must run in this order: create the context and make it writable, give it to
		/// the model, set ZZLiveBlock, call Initialize, and only then call base.Process.
		/// </summary>
		public override void Process()
		{
			try
			{   
				// DbName is the value OnInit copied from the view, so OnInit has to run before
				// this method.
				base.Trans = new StreamContext(DbName);
				
				base.Trans.Writeable                  = true;
				_UID02801CM.Trans                     = base.Trans;
				
				_UID02801CM.ZZLiveBlock               = _UID02801CV.ZZLiveBlock;
				
				_UID02801CM.Initialize();

				base.Process();
				ZZTrace.Debug(ZFILE_NAME,"Process");
			}
			catch(LogisticException lex)
			{
				// A LogisticException is added to the view's list so it can be shown to the user.
				// Any other exception is only traced.
				_UID02801CV.Exceptions.Add(lex);
			    ZZTrace.Error(ZFILE_NAME,lex);
				try {
					// A failure during rollback is traced so that it does not hide the original
					// exception.
					base.Trans.RollBack();
				} catch(Exception internal_ex) {
					ZZTrace.Error(ZFILE_NAME,internal_ex);
				}
			}
			catch(Exception outer_ex){
				ZZTrace.Error(ZFILE_NAME,outer_ex);
				try {
					base.Trans.RollBack();
				} catch(Exception) {
				}
			}
			finally{
				// Close also runs after success, so any work that needs saving must be committed
				// in the handlers.
				base.Trans.Close();
				ZZTrace.Debug(ZFILE_NAME,"Finally");
			}
		}
		/// <summary>
		/// The view is initialized from the HttpContext first, because every line after it reads
		/// values the view has set up. setValue runs last.
		/// </summary>
		public override void OnInit(HttpContext objHttpContext)
		{
			_UID02801CV.OnInit(objHttpContext);
			base.DbName                           = _UID02801CV.DbName;	

			base.DbName                           = _UID02801CV.DbName;	


			base.ZZEventArgs                      = _UID02801CV.ZZEventArgs;
			base.ZZVIEW_STATUS_CODE               = _UID02801CV.ZZVIEW_STATUS_CODE;
			_UID02801CM.ZZLOGON_ID                = _UID02801CV.ZZLOGON_ID;
			_UID02801CV.setValue();
		}

		/// <summary>
		/// The view calls getValue before it writes its HTML.
		/// </summary>
		public override void Render(HtmlTextWriter  objTextWriter)
		{
			_UID02801CV.getValue();
			_UID02801CV.Render(objTextWriter);
		}
		#endregion abstract
	}

	#region entity
	/// <summary>
	/// Record for one row. The five properties with AttributeMapping name CQTMITM columns, and the
	/// rest carry status, security and audit values with no mapping.
	/// </summary>
	public class UID02801CE : EntityObject
	{
		
		#region Fields and Properties

		private string _CQT_NO = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="CQT_NO")]
		public string CQT_NO
		{        
			get { return _CQT_NO; }
			set { this._CQT_NO = value;}
		}

		private string _CQT_DMI = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="CQT_DMI")]
		public string CQT_DMI
		{        
			get { return _CQT_DMI; }
			set { this._CQT_DMI = value;}
		}

		private string _MITEM_NAME01 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="MITEM_NAME01")]
		public string MITEM_NAME01
		{        
			get { return _MITEM_NAME01; }
			set { this._MITEM_NAME01 = value;}
		}

		private string _MITEM_NAME02 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="MITEM_NAME02")]
		public string MITEM_NAME02
		{        
			get { return _MITEM_NAME02; }
			set { this._MITEM_NAME02 = value;}
		}

		private decimal _MITEM_AMT = 0;
		[AttributeMapping(TableName="CQTMITM", ColumnName="MITEM_AMT")]
		public decimal MITEM_AMT
		{        
			get { return _MITEM_AMT; }
			set { this._MITEM_AMT = value;}
		}

 		/// <summary>
 		/// Each instance gets its own empty list. The handlers above treat Count == 0 as success.
 		/// </summary>
 		public List<LogisticException> Exceptions = new List<LogisticException>();

		private string _DATA_ATVT_CODE = "";
		public string DATA_ATVT_CODE
		{        
			get { return _DATA_ATVT_CODE; }
			set { this._DATA_ATVT_CODE = value;}
		}

		/// <summary>
		/// Stays "Unproven" unless the model changes it. OnRetrieve accepts a result only when this
		/// is "Verified".
		/// </summary>
		private string _DATA_STATUS_CODE = "Unproven";
		public string DATA_STATUS_CODE
		{        
			get { return _DATA_STATUS_CODE; }
			set { this._DATA_STATUS_CODE = value;}
		}

		private string _ATVT_CODE = "";
		public string ATVT_CODE
		{        
			get { return _ATVT_CODE; }
			set { this._ATVT_CODE = value;}
		}
		
		private string _P_DATA = "";
		public string P_DATA
		{        
			get { return _P_DATA; }
			set { this._P_DATA = value;}
		}
		
		private Wxf _Wxf = new Wxf();
		public Wxf Wxf  
		{         
			get { return _Wxf; }
			set { this._Wxf = value;}
		}
		private string _USECURITY_CODE1 = "";
		public string USECURITY_CODE1
		{        
			get { return _USECURITY_CODE1; }
			set { this._USECURITY_CODE1 = value;}
		}

		private string _USECURITY_CODE2 = "";
		public string USECURITY_CODE2
		{        
			get { return _USECURITY_CODE2; }
			set { this._USECURITY_CODE2 = value;}
		}

		private string _USECURITY_CODE3 = "";
		public string USECURITY_CODE3
		{        
			get { return _USECURITY_CODE3; }
			set { this._USECURITY_CODE3 = value;}
		}

		private string _USECURITY_CODE4 = "";
		public string USECURITY_CODE4
		{        
			get { return _USECURITY_CODE4; }
			set { this._USECURITY_CODE4 = value;}
		}

		private string _USECURITY_CODE5 = "";
		public string USECURITY_CODE5
		{        
			get { return _USECURITY_CODE5; }
			set { this._USECURITY_CODE5 = value;}
		}

		private string _USECURITY_CODE6 = "";
		public string USECURITY_CODE6
		{        
			get { return _USECURITY_CODE6; }
			set { this._USECURITY_CODE6 = value;}
		}

		private int _USECURITY_RIGHT = 50;
		public int USECURITY_RIGHT
		{        
			get { return _USECURITY_RIGHT; }
			set { this._USECURITY_RIGHT = value;}
		}
		private string _UZADD_DATE = "";
		public string UZADD_DATE
		{        
			get { return _UZADD_DATE; }
			set { this._UZADD_DATE = value;}
		}

		private string _UZADD_USER = "";
		public string UZADD_USER
		{        
			get { return _UZADD_USER; }
			set { this._UZADD_USER = value;}
		}

		private string _UZCHG_DATE = "";
		public string UZCHG_DATE
		{        
			get { return _UZCHG_DATE; }
			set { this._UZCHG_DATE = value;}
		}

		private string _UZCHG_USER = "";
		public string UZCHG_USER
		{        
			get { return _UZCHG_USER; }
			set { this._UZCHG_USER = value;}
		}


		#endregion
		/// <summary>
		/// Base64 of the key pair. For example, a CQT_DMI of "A1" gives the Base64 encoding of
		/// "CQT_DMI=A1".
		/// </summary>
		public String PK_DATA                {    get { return ZZGeneral.Base64Encoder("CQT_DMI=" + CQT_DMI);}  }

		#region Constructors

		public UID02801CE() 
		{

		}
					  
		#endregion
	}
	#endregion
}
