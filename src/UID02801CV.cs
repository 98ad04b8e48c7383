/*
 * Builds and renders one record form with a paged grid for the CQTMITM table, keyed by the screen
 * code held in UID_CODE. OnInit reads request status and session values and creates the shared
 * StreamContext, then lays out the fixed inputs, the custom fields, the permission-gated security
 * and audit captions, the lookup box and the grid, and attaches them all to the window. setValue
 * copies input text into the entity and getValue copies the entity back into the controls. Render
 * builds the toolbars, filters the grid by a CQT_NO value read from the shared panels, adds any
 * quick-lookup condition and writes out the window. OnInit is expected to run first, because
 * Trans, the form and the panels are all created there.
 */
namespace Ixlelin.UserPanel
{
    using System.Collections.Generic;
    using Dot.StreamObject;
    using Ixlelin.Framework;
    using Ixlelin.Framework.Business;
    using Ixlelin.Framework.UI;
    using Ixlelin.Framework.Util;

    /// <summary>
    /// Holds the form controls, the entity and the framework helpers for one request; every helper
    /// that talks to the database receives the same Trans created in OnInit.
    /// </summary>
    public class UID02801CV
    {
        private string _DbName = "";
        private string _ZZLiveBlock = "";
        private string _ZZLOGON_ID = "";
        private string _ZZEventOpts = "";
        private string _ZZVIEW_STATUS_CODE = "";
        private string _ZZVIEW_STAGEU_CODE = "";
        private string _ZZEventStatus = "";
        private string _ZZEventStage = "";
        private string _ZZEventArgs = "";
        private string _LOGON_LANG = "";
        private string _ATVT_CODE = "";
        /// <summary>
        /// Starts as "NONE" and is only exposed through the property; the toolbars in Render take
        /// the entity's DATA_STATUS_CODE instead.
        /// </summary>
        private string _DATA_STATUS_CODE = "NONE";

        private const string ZFILE_NAME = "UID02801CV";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Left mutable and reset in OnInit; it keys captions, panel values, permissions, custom
        /// fields and dependencies for this screen.
        /// </summary>
        private string UID_CODE = "UID02801C";

        /// <summary>
        /// Replaced in OnInit by the panels that dbTab creates, so values set here beforehand do
        /// not survive; getValue and Render publish and read cross-screen values through it.
        /// </summary>
        private WebPanels objWebPanels = new WebPanels();
        private XEventArgs objXEventArgs = new XEventArgs();
        /// <summary>
        /// Handed to the window just before rendering, so entries added by callers before Render
        /// reach the output.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        /// <summary>
        /// Keyed store of request status, loaded from the HttpContext in OnInit; "IsPostBack", the
        /// view status and the view stage are read from and written to it.
        /// </summary>
        private XStatus _STATUS_DATA = new XStatus();
        private WebOption _WebOption = new WebOption();
        private WebLookup _WebLookup = new WebLookup();
        private Window oWindow = new Window();
        private WebBTNS objWebBTNS = new WebBTNS();
        private WebCellsPanel _WebCellsPanel = new WebCellsPanel();

        private XForm oXForm;

        /// <summary>
        /// These security and audit captions are placed on the form only when the user holds the
        /// SECURITY_CODE right, but getValue fills their text in every case.
        /// </summary>
        private WebCaption objCQTMITM_USECURITY_CODE1 = new WebCaption();
        private WebCaption objCQTMITM_USECURITY_CODE2 = new WebCaption();
        private WebCaption objCQTMITM_USECURITY_CODE3 = new WebCaption();
        private WebCaption objCQTMITM_USECURITY_CODE4 = new WebCaption();
        private WebCaption objCQTMITM_USECURITY_CODE5 = new WebCaption();
        private WebCaption objCQTMITM_USECURITY_CODE6 = new WebCaption();
        private WebCaption objCQTMITM_UZADD_DATE = new WebCaption();
        private WebCaption objCQTMITM_UZADD_USER = new WebCaption();
        private WebCaption objCQTMITM_UZCHG_DATE = new WebCaption();
        private WebCaption objCQTMITM_UZCHG_USER = new WebCaption();
        private WebCaption objCQTMITM_USECURITY_RIGHT = new WebCaption();
        private WebCaption objCQTMITM_USTAGE_CODE = new WebCaption();
        /// <summary>
        /// Hidden box that OnInit always adds to the form, whatever the user's rights.
        /// </summary>
        private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
        private WebCaption objCQTMITM_XUID_CODE = new WebCaption();

        private StreamContext Trans;
        private XConvert _Convert = new XConvert();
        private ZZCaptions _Captions = new ZZCaptions();
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        /// <summary>
        /// Keeps the controls built from custom field definitions; each one is also added to the
        /// form.
        /// </summary>
        private List<AComponent> _ZZCDFElect = new List<AComponent>();
        /// <summary>
        /// The record that setValue fills from the controls and getValue copies back; Render reads
        /// its DATA_STATUS_CODE and PK_DATA.
        /// </summary>
        private UID02801CE _UID02801CEntity = new UID02801CE();

        /// <summary>
        /// Editable inputs bound to entity columns; their layout and rules are set in OnInit.
        /// </summary>
        private WebTextBox objCQTMITM_CQT_NO = new WebTextBox();
        private WebTextBox objCQTMITM_CQT_DMI = new WebTextBox();
        private WebTextBox objCQTMITM_MITEM_NAME01 = new WebTextBox();
        private WebTextBox objCQTMITM_MITEM_NAME02 = new WebTextBox();
        private WebFloatBox objCQTMITM_MITEM_AMT = new WebFloatBox();

        /// <summary>
        /// Copies the current control text into the entity, converting through _Convert; MITEM_AMT
        /// goes through ToDecimal and the other fields stay strings.
        /// </summary>
        public void setValue()
        {
            _UID02801CEntity.CQT_NO = _Convert.ToString(objCQTMITM_CQT_NO.Text);
            _UID02801CEntity.CQT_DMI = _Convert.ToString(objCQTMITM_CQT_DMI.Text);
            // An empty IsPostBack value is taken as the first request: a non-empty
            // "lnk_CQTMITM_CQT_DMI" request value then replaces the textbox value, while on later
            // posts the textbox value is kept.
            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_CQTMITM_CQT_DMI") != "")
                {
                    _UID02801CEntity.CQT_DMI = ZZGeneral.XRequest("lnk_CQTMITM_CQT_DMI");
                }
            }
            _UID02801CEntity.MITEM_NAME01 = _Convert.ToString(objCQTMITM_MITEM_NAME01.Text);
            _UID02801CEntity.MITEM_NAME02 = _Convert.ToString(objCQTMITM_MITEM_NAME02.Text);
            _UID02801CEntity.MITEM_AMT = _Convert.ToDecimal(objCQTMITM_MITEM_AMT.Text);
        }

        /// <summary>
        /// Pushes entity values into the controls and the shared panels, the reverse of setValue;
        /// the security and audit fields are assigned without _Convert.
        /// </summary>
        public void getValue()
        {
            // Publishes CQT_DMI under this screen's code so other screens can read it, the same
            // way Render reads "XCQT_NO" under "UID02801A".
            objWebPanels[UID_CODE, "XCQT_DMI"] = _Convert.ToString(_UID02801CEntity.CQT_DMI);
            objCQTMITM_CQT_NO.Text = _Convert.ToString(_UID02801CEntity.CQT_NO);
            objCQTMITM_CQT_DMI.Text = _Convert.ToString(_UID02801CEntity.CQT_DMI);
            objCQTMITM_MITEM_NAME01.Text = _Convert.ToString(_UID02801CEntity.MITEM_NAME01);
            objCQTMITM_MITEM_NAME02.Text = _Convert.ToString(_UID02801CEntity.MITEM_NAME02);
            objCQTMITM_MITEM_AMT.Text = _Convert.ToString(_UID02801CEntity.MITEM_AMT);
            objCQTMITM_USECURITY_CODE1.Text = _UID02801CEntity.USECURITY_CODE1;
            objCQTMITM_USECURITY_CODE2.Text = _UID02801CEntity.USECURITY_CODE2;
            objCQTMITM_USECURITY_CODE3.Text = _UID02801CEntity.USECURITY_CODE3;
            objCQTMITM_USECURITY_CODE4.Text = _UID02801CEntity.USECURITY_CODE4;
            objCQTMITM_USECURITY_CODE5.Text = _UID02801CEntity.USECURITY_CODE5;
            objCQTMITM_USECURITY_CODE6.Text = _UID02801CEntity.USECURITY_CODE6;
            objCQTMITM_USECURITY_RIGHT.Text = _UID02801CEntity.USECURITY_RIGHT.ToString();
            objCQTMITM_UZADD_DATE.Text = _UID02801CEntity.UZADD_DATE;
            objCQTMITM_UZADD_USER.Text = _UID02801CEntity.UZADD_USER;
            objCQTMITM_UZCHG_DATE.Text = _UID02801CEntity.UZCHG_DATE;
            objCQTMITM_UZCHG_USER.Text = _UID02801CEntity.UZCHG_USER;
        }

        /// <summary>
        /// Sets up status, session values, Trans, captions, controls and the grid in dependency
        /// order, and ends with the window's own OnInit once every part is attached.
        /// </summary>
        public void OnInit(System.Web.HttpContext objHttpContext)
        {
            UID_CODE = "UID02801C";
            DbName = Ixlelin.Framework.Util.ZZGeneral.DbName();
            // The status store has to be loaded from the context before any of the reads below, or
            // they would all see its empty state.
            _STATUS_DATA.OnInit(objHttpContext);
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            // The same query code is given to the grid panel as USQL_CODE further down.
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02801C";
            ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
            ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
            ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            ZZEventStage = _STATUS_DATA["ZZEventStage"];
            ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
            ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
            // A single StreamContext is created per call and passed to every helper below, so all
            // of them work on one connection context.
            Trans = new StreamContext(DbName);
            ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);
            XLiveManagement objEnvr = XLiveManagement.getInstance();
            objEnvr.DbName = DbName;
            // The session block named by ZZLiveBlock supplies the logon id used for the permission
            // check on the security captions.
            ZZLOGON_ID = objEnvr[ZZLiveBlock].getValue("LOGON_ID");
            // A language from the request status wins; the session value is used only when the
            // status gives none.
            if (LOGON_LANG == "")
            {
                LOGON_LANG = objEnvr[ZZLiveBlock].getValue("LOGON_LANG");
            }
            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;
            // A fresh caption set is created and its DbName set before LoadCaption runs; every
            // Caption lookup in this method comes after that load.
            _Captions = new ZZCaptions();
            _Captions.DbName = DbName;

            _DocsPermission.Trans = Trans;

            // dbTab builds the panel set for this screen code, and the window is given that set
            // rather than the one created with the field.
            dbTab objdbTab = new dbTab();
            objdbTab.UID_CODE = UID_CODE;
            objdbTab.Trans = Trans;
            objdbTab.Create();
            objWebPanels = objdbTab.Panels;

            oWindow.AddPanels(objWebPanels);
            oWindow.Trans = Trans;
            oWindow.ZZLiveBlock = ZZLiveBlock;
            oWindow.LOGON_LANG = LOGON_LANG;
            ZZSetting objSetting = new ZZSetting();
            objSetting.Trans = Trans;
            _Captions.LoadCaption();
            // The quick-field selector defaults to VIEW; when the ZZLOOKUP_ANY_COLUMN setting is
            // on, an any-column entry is added as its first option and its status codes become
            // HIDDEN.
            _WebOption.Name = "Txt_Quick_Field";
            _WebOption.STATUS_CODE = "VIEW";
            _WebOption.VIEW_STATUS_CODE = "VIEW";
            if (objSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES"))
            {
                _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
                _WebOption.STATUS_CODE = "HIDDEN";
                _WebOption.VIEW_STATUS_CODE = "HIDDEN";
            }
            // These four column names must stay in step with the QuickField list that Render
            // builds for any-column searches.
            _WebOption.Add("CQTMITM.CQT_NO", _Captions.Caption(UID_CODE, "lbl_CQT_NO"));
            _WebOption.Add("CQTMITM.CQT_DMI", _Captions.Caption(UID_CODE, "lbl_CQT_DMI"));
            _WebOption.Add("CQTMITM.MITEM_NAME01", _Captions.Caption(UID_CODE, "lbl_MITEM_NAME01"));
            _WebOption.Add("CQTMITM.MITEM_NAME02", _Captions.Caption(UID_CODE, "lbl_MITEM_NAME02"));
            // The lookup box carries the option list, so the column the user picks and the text
            // typed are both read back in Render.
            _WebLookup.UGET_CODE = "QDD02801C";
            _WebLookup.Trans = Trans;
            _WebLookup.DbName = DbName;
            _WebLookup.XWebOption = _WebOption;
            oWindow.AddLookUp(_WebLookup);

            XOption objOption = new XOption();
            objOption.UID_CODE = UID_CODE;
            objOption.Trans = Trans;

            // Dependencies are collected after every control is on the form and then attached to
            // it.
            XDepend objXDepend = new XDepend();
            objXDepend.UID_CODE = UID_CODE;
            objXDepend.Trans = Trans;

            // Custom field definitions for this screen code are loaded by Process further down and
            // become extra controls.
            ZZCDF objZZCDF = new ZZCDF();
            objZZCDF.UID_CODE = UID_CODE;
            objZZCDF.Trans = Trans;

            oXForm = new XForm();
            oXForm.UID_CODE = UID_CODE;
            oXForm.DbName = DbName;
            // Fixed inputs get Index values 102000 to 106000 in steps of 1000; CQT_NO has an empty
            // STATUS_CODE, CQT_DMI is HIDDEN, and the others list "ADDNEW,UPDATE".
            objCQTMITM_CQT_NO.Name = "Txt_CQTMITM_CQT_NO";
            objCQTMITM_CQT_NO.OnBlurEvents = "";
            objCQTMITM_CQT_NO.Length = 12;
            objCQTMITM_CQT_NO.Height = 0;
            objCQTMITM_CQT_NO.Decimal_Point = 0;
            objCQTMITM_CQT_NO.STATUS_CODE = "";
            objCQTMITM_CQT_NO.Compulsory = false;
            objCQTMITM_CQT_NO.Caption = _Captions.Caption(UID_CODE, "lbl_CQT_NO");
            objCQTMITM_CQT_NO.COLSPAN = 1;
            objCQTMITM_CQT_NO.ROWSPAN = 1;
            objCQTMITM_CQT_NO.Index = 102000;
            objCQTMITM_CQT_NO.NEW_LINE = true;
            objCQTMITM_CQT_NO.NEW_CELL = true;
            objCQTMITM_CQT_NO.LINE_REVEAL = false;
            oXForm.AddObject(objCQTMITM_CQT_NO);
            objCQTMITM_CQT_DMI.Name = "Txt_CQTMITM_CQT_DMI";
            objCQTMITM_CQT_DMI.OnBlurEvents = "";
            objCQTMITM_CQT_DMI.Length = 15;
            objCQTMITM_CQT_DMI.Height = 0;
            objCQTMITM_CQT_DMI.Decimal_Point = 0;
            objCQTMITM_CQT_DMI.STATUS_CODE = "HIDDEN";
            objCQTMITM_CQT_DMI.Compulsory = false;
            objCQTMITM_CQT_DMI.Caption = _Captions.Caption(UID_CODE, "lbl_CQT_DMI");
            objCQTMITM_CQT_DMI.COLSPAN = 1;
            objCQTMITM_CQT_DMI.ROWSPAN = 1;
            objCQTMITM_CQT_DMI.Index = 103000;
            objCQTMITM_CQT_DMI.NEW_LINE = true;
            objCQTMITM_CQT_DMI.NEW_CELL = true;
            objCQTMITM_CQT_DMI.LINE_REVEAL = false;
            oXForm.AddObject(objCQTMITM_CQT_DMI);
            objCQTMITM_MITEM_NAME01.Name = "Txt_CQTMITM_MITEM_NAME01";
            objCQTMITM_MITEM_NAME01.OnBlurEvents = "";
            objCQTMITM_MITEM_NAME01.Length = 30;
            objCQTMITM_MITEM_NAME01.Height = 0;
            objCQTMITM_MITEM_NAME01.Decimal_Point = 0;
            objCQTMITM_MITEM_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
            // MITEM_NAME01 and MITEM_AMT are the only fixed inputs marked compulsory.
            objCQTMITM_MITEM_NAME01.Compulsory = true;
            objCQTMITM_MITEM_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_MITEM_NAME01");
            objCQTMITM_MITEM_NAME01.COLSPAN = 1;
            objCQTMITM_MITEM_NAME01.ROWSPAN = 1;
            objCQTMITM_MITEM_NAME01.Index = 104000;
            objCQTMITM_MITEM_NAME01.NEW_LINE = true;
            objCQTMITM_MITEM_NAME01.NEW_CELL = true;
            objCQTMITM_MITEM_NAME01.LINE_REVEAL = false;
            oXForm.AddObject(objCQTMITM_MITEM_NAME01);
            objCQTMITM_MITEM_NAME02.Name = "Txt_CQTMITM_MITEM_NAME02";
            objCQTMITM_MITEM_NAME02.OnBlurEvents = "";
            objCQTMITM_MITEM_NAME02.Length = 30;
            objCQTMITM_MITEM_NAME02.Height = 0;
            objCQTMITM_MITEM_NAME02.Decimal_Point = 0;
            objCQTMITM_MITEM_NAME02.STATUS_CODE = "ADDNEW,UPDATE";
            objCQTMITM_MITEM_NAME02.Compulsory = false;
            objCQTMITM_MITEM_NAME02.Caption = _Captions.Caption(UID_CODE, "lbl_MITEM_NAME02");
            objCQTMITM_MITEM_NAME02.COLSPAN = 1;
            objCQTMITM_MITEM_NAME02.ROWSPAN = 1;
            objCQTMITM_MITEM_NAME02.Index = 105000;
            objCQTMITM_MITEM_NAME02.NEW_LINE = true;
            objCQTMITM_MITEM_NAME02.NEW_CELL = true;
            objCQTMITM_MITEM_NAME02.LINE_REVEAL = false;
            oXForm.AddObject(objCQTMITM_MITEM_NAME02);
            objCQTMITM_MITEM_AMT.Name = "Txt_CQTMITM_MITEM_AMT";
            objCQTMITM_MITEM_AMT.OnBlurEvents = "";
            objCQTMITM_MITEM_AMT.Length = 18;
            objCQTMITM_MITEM_AMT.Height = 0;
            // The amount is the one fixed input with two decimal places, in a length of 18.
            objCQTMITM_MITEM_AMT.Decimal_Point = 2;
            objCQTMITM_MITEM_AMT.STATUS_CODE = "ADDNEW,UPDATE";
            objCQTMITM_MITEM_AMT.Compulsory = true;
            objCQTMITM_MITEM_AMT.Caption = _Captions.Caption(UID_CODE, "lbl_MITEM_AMT");
            objCQTMITM_MITEM_AMT.COLSPAN = 1;
            objCQTMITM_MITEM_AMT.ROWSPAN = 1;
            objCQTMITM_MITEM_AMT.Index = 106000;
            objCQTMITM_MITEM_AMT.NEW_LINE = true;
            objCQTMITM_MITEM_AMT.NEW_CELL = true;
            objCQTMITM_MITEM_AMT.LINE_REVEAL = false;
            oXForm.AddObject(objCQTMITM_MITEM_AMT);
            // Each definition row picks its control type by CDF_TP_CODE: "D" a date box, "L" a
            // check box, "N" a float box, and any other value, including empty, a text box.
            objZZCDF.Process();
            foreach (VContexts objPropertys in objZZCDF.ZZCDFS)
            {
                AComponent objWebControl;
                if (objPropertys.getValue("CDF_TP_CODE") == "D")
                {
                    objWebControl = new WebDateBox();
                }
                else if (objPropertys.getValue("CDF_TP_CODE") == "L")
                {
                    objWebControl = new WebCheckBox();
                }
                else if (objPropertys.getValue("CDF_TP_CODE") == "N")
                {
                    objWebControl = new WebFloatBox();
                }
                else
                {
                    objWebControl = new WebTextBox();
                }
                // For a row with CDF_CODE "X1", CDF_TP_CODE "N" and COLUMN_NULLABLE false, this
                // produces a compulsory WebFloatBox named "Txt_CDF_X1".
                objWebControl.Name = "Txt_CDF_" + objPropertys.getValue("CDF_CODE");
                objWebControl.Length = objPropertys.getInteger("CDF_LENGTH");
                objWebControl.Height = 1;
                objWebControl.Decimal_Point = objPropertys.getInteger("DECIMAL_POINT");
                objWebControl.STATUS_CODE = objPropertys.getValue("STATUS_CODE");
                objWebControl.Compulsory = !objPropertys.getBoolean("COLUMN_NULLABLE");
                // A LABEL_ID is looked up in the loaded captions; without one, the raw CDF_NAME01
                // text becomes the caption.
                if (objPropertys.getValue("LABEL_ID") != "")
                {
                    objWebControl.Caption = _Captions.Caption(UID_CODE, objPropertys.getValue("LABEL_ID"));
                }
                else
                {
                    objWebControl.Caption = objPropertys.getValue("CDF_NAME01");
                }
                objWebControl.COLSPAN = 1;
                objWebControl.ROWSPAN = 1;
                // Custom fields take their position from ORDINAL and a Height of 1, while the
                // fixed inputs use explicit Index values and a Height of 0.
                objWebControl.Index = objPropertys.getInteger("ORDINAL");
                objWebControl.NEW_LINE = true;
                objWebControl.NEW_CELL = true;
                objWebControl.LINE_REVEAL = false;
                _ZZCDFElect.Add(objWebControl);
                oXForm.AddObject(objWebControl);
            }
            // Only with the SECURITY_CODE right are the security and audit captions attached,
            // through AuthObject rather than AddObject; NEW_LINE is set true on the first of each
            // pair and set false only on the stage caption.
            if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
            {
                objCQTMITM_USECURITY_CODE1.NEW_LINE = true;
                objCQTMITM_USECURITY_CODE1.Name = "Txt_CQTMITM_USECURITY_CODE1";
                objCQTMITM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
                oXForm.AuthObject(objCQTMITM_USECURITY_CODE1);
                objCQTMITM_USECURITY_CODE2.Name = "Txt_CQTMITM_USECURITY_CODE2";
                objCQTMITM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
                oXForm.AuthObject(objCQTMITM_USECURITY_CODE2);
                objCQTMITM_USECURITY_CODE3.NEW_LINE = true;
                objCQTMITM_USECURITY_CODE3.Name = "Txt_CQTMITM_USECURITY_CODE3";
                objCQTMITM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
                oXForm.AuthObject(objCQTMITM_USECURITY_CODE3);
                objCQTMITM_USECURITY_CODE4.Name = "Txt_CQTMITM_USECURITY_CODE4";
                objCQTMITM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
                oXForm.AuthObject(objCQTMITM_USECURITY_CODE4);
                objCQTMITM_USECURITY_CODE5.NEW_LINE = true;
                objCQTMITM_USECURITY_CODE5.Name = "Txt_CQTMITM_USECURITY_CODE5";
                objCQTMITM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
                oXForm.AuthObject(objCQTMITM_USECURITY_CODE5);
                objCQTMITM_USECURITY_CODE6.Name = "Txt_CQTMITM_USECURITY_CODE6";
                objCQTMITM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
                oXForm.AuthObject(objCQTMITM_USECURITY_CODE6);
                objCQTMITM_USECURITY_RIGHT.NEW_LINE = true;
                objCQTMITM_USECURITY_RIGHT.Name = "Txt_CQTMITM_USECURITY_RIGHT";
                objCQTMITM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
                oXForm.AuthObject(objCQTMITM_USECURITY_RIGHT);
                objCQTMITM_USTAGE_CODE.NEW_LINE = false;
                objCQTMITM_USTAGE_CODE.Name = "Txt_CQTMITM_USTAGE_CODE";
                objCQTMITM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
                oXForm.AuthObject(objCQTMITM_USTAGE_CODE);
                objCQTMITM_UZADD_DATE.NEW_LINE = true;
                objCQTMITM_UZADD_DATE.Name = "Txt_CQTMITM_UZADD_DATE";
                objCQTMITM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
                oXForm.AuthObject(objCQTMITM_UZADD_DATE);
                objCQTMITM_UZADD_USER.Name = "Txt_CQTMITM_UZADD_USER";
                objCQTMITM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
                oXForm.AuthObject(objCQTMITM_UZADD_USER);
                objCQTMITM_UZCHG_DATE.NEW_LINE = true;
                objCQTMITM_UZCHG_DATE.Name = "Txt_CQTMITM_UZCHG_DATE";
                objCQTMITM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
                oXForm.AuthObject(objCQTMITM_UZCHG_DATE);
                objCQTMITM_UZCHG_USER.Name = "Txt_CQTMITM_UZCHG_USER";
                objCQTMITM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
                oXForm.AuthObject(objCQTMITM_UZCHG_USER);
            }
            // Index 102002 falls between the CQT_NO input at 102000 and CQT_DMI at 103000.
            objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");
            objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
            objDATA_VFS_UXDIR_CODE.Index = 102002;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
            // The screen code caption is attached in every case, with its text fixed to this
            // screen's code.
            objCQTMITM_XUID_CODE.NEW_LINE = true;
            objCQTMITM_XUID_CODE.Name = "Txt_CQTMITM_XUID_CODE";
            objCQTMITM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
            objCQTMITM_XUID_CODE.Text = "UID02801C";
            oXForm.AuthObject(objCQTMITM_XUID_CODE);
            _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
            objXDepend.Process();
            oXForm.AddXDepend(objXDepend.Depends);

            // The form is added only after all controls and dependencies are on it.
            oWindow.AddWebForm(oXForm);
            // The grid shows 15 rows per page and runs its own OnInit before the lookup flag is
            // turned on.
            _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
            _WebCellsPanel.Name = "Wxf";
            _WebCellsPanel.UID_CODE = UID_CODE;
            _WebCellsPanel.USQL_CODE = "QID02801C";
            _WebCellsPanel.STATUS_CODE = "VIEW";
            _WebCellsPanel.IsRender = true;
            _WebCellsPanel.DbName = DbName;
            _WebCellsPanel.PageSize = 15;
            _WebCellsPanel.OnInit(objHttpContext);
            _WebCellsPanel.WxfLook_Up = true;
            // USQL_CODE was just given a non-empty value, so with this code the grid is always
            // added to the window.
            if (_WebCellsPanel.USQL_CODE != "")
            {
                oWindow.AddWxfPanel(_WebCellsPanel);
            }
            oWindow.DbName = DbName;
            // The window is initialised last so it sees the panels, lookup, form and grid attached
            // above.
            oWindow.OnInit(objHttpContext);
        }

        /// <summary>
        /// Builds the toolbars, applies the grid filters and renders the window; it relies on
        /// Trans, the form and the grid set up in OnInit.
        /// </summary>
        public void Render(System.Web.UI.HtmlTextWriter objTextWriter)
        {
            // The grid's view status and the current stage are published to the shared panels
            // before anything is rendered.
            objWebPanels.setValue(UID_CODE, "view_status", _WebCellsPanel.VIEW_STATUS);
            objWebPanels[UID_CODE, "stage"] = ZZVIEW_STAGEU_CODE;

            // The basic toolbar is built from the entity's data status, and its buttons replace
            // objWebBTNS before being added to the window.
            dbToolbar objdbToolbar = new dbToolbar();
            objdbToolbar.BTNS_CODE = "BASIC;";
            objdbToolbar.UID_CODE = UID_CODE;
            objdbToolbar.Trans = Trans;
            objdbToolbar.DATA_STATUS_CODE = _UID02801CEntity.DATA_STATUS_CODE;
            objdbToolbar.Process();
            objWebBTNS = objdbToolbar.XWebBTNS;
            ZZBTNS objZZBTNS;

            // Each ZZBTNS run gets a new instance, built from the entity's data status; the second
            // also takes the view stage.
            objZZBTNS = new ZZBTNS();
            objZZBTNS.BTNS_CODE = "UID02801C_FUNS;Basic_VFS";
            objZZBTNS.UID_CODE = UID_CODE;
            objZZBTNS.BTN_CLASS_CODE = "FUNS";
            objZZBTNS.Trans = Trans;
            objZZBTNS.DATA_STATUS_CODE = _UID02801CEntity.DATA_STATUS_CODE;
            objZZBTNS.Process();

            objZZBTNS = new ZZBTNS();
            objZZBTNS.BTNS_CODE = "ADVANCE;UID02801C";
            objZZBTNS.UID_CODE = UID_CODE;
            objZZBTNS.BTN_CLASS_CODE = "PRINT";
            objZZBTNS.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            objZZBTNS.Trans = Trans;
            objZZBTNS.DATA_STATUS_CODE = _UID02801CEntity.DATA_STATUS_CODE;
            objZZBTNS.Process();
            oWindow.AddToolBar(objWebBTNS);
            // The stage caption shows the current view stage, but it is on the form only when the
            // security block was attached.
            objCQTMITM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;

            // View status and stage are written back into the status store, which the window
            // receives as WindowsStatus before rendering.
            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
            oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.Trans = Trans;
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.ZZEventArgs = ZZEventArgs;
            // PK_DATA from the entity is passed to the grid as its pointer value.
            _WebCellsPanel.Pointer_Value = _UID02801CEntity.PK_DATA;
            if (_WebCellsPanel.USQL_CODE != "")
            {
                // The grid is limited to rows whose CQTMITM.CQT_NO equals the "XCQT_NO" value
                // stored under "UID02801A" in the shared panels.
                _WebCellsPanel.AddSimpleWhereClause("CQTMITM", "CQT_NO", objWebPanels["UID02801A", "XCQT_NO"]);
                // A quick-lookup condition is added only when both a column choice and search text
                // are present.
                if (_WebOption.Text != "" && _WebLookup.Text != "")
                {
                    // Builds
                    // ";CQTMITM.CQT_NO;CQTMITM.CQT_DMI;CQTMITM.MITEM_NAME01;CQTMITM.MITEM_NAME02",
                    // with a leading semicolon, for the any-column case.
                    string QuickField = "";
                    QuickField += ";CQTMITM.CQT_NO";
                    QuickField += ";CQTMITM.CQT_DMI";
                    QuickField += ";CQTMITM.MITEM_NAME01";
                    QuickField += ";CQTMITM.MITEM_NAME02";
                    ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);
                    // Option text that contains ";" is taken as a column list and sent as given;
                    // exactly "ZZLOOKUP_ANY_COLUMN" uses QuickField; anything else, such as
                    // "CQTMITM.MITEM_NAME01", is sent as one column with an empty mode.
                    if (_WebOption.Text.IndexOf(";") >= 0)
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
                    }
                    else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", QuickField, _WebLookup.Text);
                    }
                    else
                    {
                        _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
                    }
                }
            }
            // The grid runs its query only after the key filter and any lookup condition are in
            // place.
            _WebCellsPanel.Process();
            oWindow.WindowsStatus = _STATUS_DATA;
            oWindow.UID_CODE = "UID02801C";
            oWindow.Template = "";
            oWindow.Trans = Trans;
            // Exceptions collected by callers are handed over here so the window can render them.
            oWindow.Exceptions = Exceptions;
            oWindow.Render(objTextWriter);
        }


        #region Properties

        /// <summary>
        /// setValue and getValue act on whichever entity is set here, so replacing it redirects
        /// both.
        /// </summary>
        public UID02801CE Entity
        {
            get { return _UID02801CEntity; }
            set { _UID02801CEntity = value; }
        }

        /// <summary>
        /// Passes straight through to the lookup box text, which Render uses as the search value.
        /// </summary>
        public string ZZLookup
        {
            get { return _WebLookup.Text; }
            set { _WebLookup.Text = value; }
        }

        /// <summary>
        /// Passes straight through to the selected quick-field option, which picks the branch
        /// Render follows when searching.
        /// </summary>
        public string ZZWebOption
        {
            get { return _WebOption.Text; }
            set { _WebOption.Text = value; }
        }

        /// <summary>
        /// The OnInit replaces this value with the panels built by dbTab.
        /// </summary>
        public WebPanels ZZPanels
        {
            get { return objWebPanels; }
            set { objWebPanels = value; }
        }

        /// <summary>
        /// The OnInit overwrites this with the framework's database name before anything uses it.
        /// </summary>
        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        /// <summary>
        /// Filled from the request status in OnInit and used to find the session block for the
        /// logon id and language.
        /// </summary>
        public string ZZLiveBlock
        {
            get { return _ZZLiveBlock; }
            set { _ZZLiveBlock = value; }
        }

        /// <summary>
        /// Taken from the session block in OnInit and used for the SECURITY_CODE permission check.
        /// </summary>
        public string ZZLOGON_ID
        {
            get { return _ZZLOGON_ID; }
            set { _ZZLOGON_ID = value; }
        }

        /// <summary>
        /// Filled from the request status in OnInit.
        /// </summary>
        public string ZZEventOpts
        {
            get { return _ZZEventOpts; }
            set { _ZZEventOpts = value; }
        }

        /// <summary>
        /// Read from the request status in OnInit and written back to it in Render, so a value set
        /// between the two is kept.
        /// </summary>
        public string ZZVIEW_STATUS_CODE
        {
            get { return _ZZVIEW_STATUS_CODE; }
            set { _ZZVIEW_STATUS_CODE = value; }
        }

        /// <summary>
        /// Same round trip as the view status; it also becomes the stage caption text and goes to
        /// the window, the grid and the print buttons.
        /// </summary>
        public string ZZVIEW_STAGEU_CODE
        {
            get { return _ZZVIEW_STAGEU_CODE; }
            set { _ZZVIEW_STAGEU_CODE = value; }
        }

        public string ZZEventStatus
        {
            get { return _ZZEventStatus; }
            set { _ZZEventStatus = value; }
        }

        public string ZZEventStage
        {
            get { return _ZZEventStage; }
            set { _ZZEventStage = value; }
        }

        /// <summary>
        /// Filled from the request status in OnInit and passed to the grid in Render.
        /// </summary>
        public string ZZEventArgs
        {
            get { return _ZZEventArgs; }
            set { _ZZEventArgs = value; }
        }

        /// <summary>
        /// Set from the request status in OnInit, falling back to the session language when empty,
        /// and passed to the window.
        /// </summary>
        public string LOGON_LANG
        {
            get { return _LOGON_LANG; }
            set { _LOGON_LANG = value; }
        }

        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }

        /// <summary>
        /// Defaults to "NONE"; Render takes its toolbar status from the entity instead.
        /// </summary>
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }

        #endregion
    }
}
