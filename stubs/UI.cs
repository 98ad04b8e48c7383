// Stand-in for the framework's web UI (Ixlelin.Framework.UI), written for this screen from its
// callers. The renderer is plain: one HTML form with no styling and no script; each button posts
// the form to a query string that carries its event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
	/// <summary>A page action: Process dispatches ZZEventArgs "ACTION;DEFINED" to its handlers.</summary>
	public abstract class BaseAction
	{
		public string DbName { get; set; }
		public StreamContext Trans { get; set; }
		public string ZZEventArgs { get; set; }
		public string ZZVIEW_STATUS_CODE { get; set; }

		public virtual void Process()
		{
			string[] args = (ZZEventArgs ?? "").Split(new[] { ';' }, 2);
			string defined = args.Length > 1 ? args[1] : "";
			switch (args[0])
			{
				case "": break;
				case "RETRIEVE": OnRetrieve(defined); break;
				case "DEFAULT": OnDefault(); break;
				case "ADDNEW": OnAddNew(); break;
				case "UPDATE": OnUpdate(); break;
				case "DELETE": OnDelete(); break;
				case "SAVE":
					if (ZZVIEW_STATUS_CODE == "ADDNEW") OnAddNew();
					else if (ZZVIEW_STATUS_CODE == "UPDATE") OnUpdate();
					break;
				default: OnUserDef(args[0], defined); break;
			}
		}

		public virtual void OnRetrieve(string cDefined_Code) { }
		public virtual void OnDefault() { }
		public virtual void OnAddNew() { }
		public virtual void OnUpdate() { }
		public virtual void OnDelete() { }
		public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }
		public abstract void OnInit(HttpContext objHttpContext);
		public abstract void Render(HtmlTextWriter objTextWriter);
	}

	/// <summary>The status fields of the request; set values are posted back by the window.</summary>
	public class XStatus : VContexts
	{
		public static readonly string[] EventFields = { "ZZEventArgs", "ZZEventStatus", "ZZEventOpts" };

		public void OnInit(HttpContext objHttpContext)
		{
			foreach (string key in EventFields.Concat(new[] { "ZZLiveBlock", "LOGON_LANG", "ZZEventStage", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "IsPostBack" }))
			{
				this[key] = objHttpContext.Request[key] ?? "";
			}
		}

		public new string this[string key]
		{
			get { return getValue(key); }
			set { base[key] = value; }
		}
	}

	/// <summary>Values shared by the panels of a page, posted as "uid.key".</summary>
	public class WebPanels
	{
		internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		private readonly Dictionary<string, VContexts> _Contexts = new Dictionary<string, VContexts>();

		public string this[string uid, string key]
		{
			get
			{
				string value;
				return Values.TryGetValue(uid + "." + key, out value) ? value : "";
			}
			set { Values[uid + "." + key] = value ?? ""; }
		}

		public void setValue(string uid, string key, VContexts value)
		{
			_Contexts[uid + "." + key] = value;
		}

		public VContexts getVContexts(string uid, string key)
		{
			VContexts value;
			return _Contexts.TryGetValue(uid + "." + key, out value) ? value : new VContexts();
		}
	}

	/// <summary>A part of a screen: its code and its context.</summary>
	public class XOption
	{
		public string UID_CODE { get; set; }
		public StreamContext Trans { get; set; }

		protected List<VContexts> Rows(string table)
		{
			return Trans.Select("SELECT * FROM " + table + " WHERE UID_CODE = @p0 ORDER BY rowid", UID_CODE).Select(row => new VContexts(row)).ToList();
		}
	}

	/// <summary>Builds the panel values from the request's "uid.key" fields.</summary>
	public class dbTab : XOption
	{
		public WebPanels Panels = new WebPanels();

		public void Create()
		{
			HttpRequest request = HttpContext.Current.Request;
			foreach (string key in request.QueryString.AllKeys.Concat(request.Form.AllKeys).Where(k => k != null && k.Contains(".")))
			{
				Panels.Values[key] = request[key];
			}
		}
	}

	/// <summary>Sign-in stand-in: a logon key (live block) is looked up in ZZLIVE; there is no sign-in.</summary>
	public class XLiveManagement
	{
		private static readonly XLiveManagement _Instance = new XLiveManagement();

		public static XLiveManagement getInstance()
		{
			return _Instance;
		}

		public string DbName { get; set; }

		public VContexts this[string liveBlock]
		{
			get
			{
				Dictionary<string, object> row = new StreamContext(DbName).Select("SELECT LOGON_ID, LOGON_LANG FROM ZZLIVE WHERE LIVE_BLOCK = @p0", liveBlock).FirstOrDefault();
				return row == null ? new VContexts() : new VContexts(row);
			}
		}
	}

	public class ZZCaptions
	{
		private readonly Dictionary<string, string> _Captions = new Dictionary<string, string>();

		public string DbName { get; set; }

		public void LoadCaption()
		{
			foreach (Dictionary<string, object> row in new StreamContext(DbName).Select("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
			{
				_Captions[row["UID_CODE"] + "." + row["LABEL_ID"]] = Convert.ToString(row["CAPTION"]);
			}
		}

		/// <summary>The stored caption, else the label itself.</summary>
		public string Caption(string uid, string label)
		{
			string caption;
			return _Captions.TryGetValue(uid + "." + label, out caption) ? caption : label;
		}
	}

	/// <summary>A form control. It takes input when the view status is in STATUS_CODE (empty: always); HIDDEN hides it.</summary>
	public class AComponent
	{
		public string Name { get; set; }
		public string OnBlurEvents { get; set; }
		public int Length { get; set; }
		public int Height { get; set; }
		public int Decimal_Point { get; set; }
		public string STATUS_CODE { get; set; } = "";
		public bool Compulsory { get; set; }
		public string Caption { get; set; } = "";
		public int COLSPAN { get; set; }
		public int ROWSPAN { get; set; }
		public int Index { get; set; }
		public bool NEW_LINE { get; set; }
		public bool NEW_CELL { get; set; }
		public bool LINE_REVEAL { get; set; }
		public string Text { get; set; } = "";

		protected virtual string InputType
		{
			get { return "text"; }
		}

		public bool Hidden
		{
			get { return STATUS_CODE.Split(',').Contains("HIDDEN") || InputType == "hidden"; }
		}

		protected virtual bool TakesInput(string viewStatus)
		{
			return STATUS_CODE == "" || STATUS_CODE.Split(',').Contains(viewStatus);
		}

		public void Render(HtmlTextWriter writer, string viewStatus)
		{
			string type = Hidden ? "hidden" : InputType;
			writer.Write("<input type=\"{0}\" name=\"{1}\" value=\"{2}\"", type, Window.Encode(Name), Window.Encode(type == "checkbox" ? "Y" : Text));
			if (type == "checkbox" && Text == "Y") writer.Write(" checked");
			if (type == "number") writer.Write(" step=\"any\"");
			if (!Hidden && !TakesInput(viewStatus)) writer.Write(type == "checkbox" ? " disabled" : " readonly");
			writer.Write(">");
		}
	}

	public class WebTextBox : AComponent
	{
	}

	public class WebFloatBox : AComponent
	{
		protected override string InputType { get { return "number"; } }
	}

	public class WebDateBox : AComponent
	{
		protected override string InputType { get { return "date"; } }
	}

	public class WebCheckBox : AComponent
	{
		protected override string InputType { get { return "checkbox"; } }
	}

	public class WebHideBox : AComponent
	{
		protected override string InputType { get { return "hidden"; } }
	}

	/// <summary>A read-only text of the form.</summary>
	public class WebCaption : AComponent
	{
		protected override bool TakesInput(string viewStatus) { return false; }
	}

	/// <summary>A choice of values; until one is set, the first, as a select box posts it.</summary>
	public class WebOption
	{
		private string _Text = "";

		public List<KeyValuePair<string, string>> Options = new List<KeyValuePair<string, string>>();
		public string Name { get; set; }
		public string STATUS_CODE { get; set; }
		public string VIEW_STATUS_CODE { get; set; }

		public void Add(string value, string caption)
		{
			Options.Add(new KeyValuePair<string, string>(value, caption));
		}

		public string Text
		{
			get { return _Text == "" && Options.Count > 0 ? Options[0].Key : _Text; }
			set { _Text = value ?? ""; }
		}
	}

	/// <summary>The quick lookup bar: a text and the column choice.</summary>
	public class WebLookup
	{
		public string UGET_CODE { get; set; }
		public StreamContext Trans { get; set; }
		public string DbName { get; set; }
		public WebOption XWebOption { get; set; }
		public string Text { get; set; } = "";
	}

	public class XForm
	{
		private readonly List<AComponent> _Objects = new List<AComponent>();
		private readonly List<AComponent> _AuthObjects = new List<AComponent>();

		public string UID_CODE { get; set; }
		public string DbName { get; set; }
		public List<VContexts> Depends = new List<VContexts>();

		public void AddObject(AComponent objComponent)
		{
			_Objects.Add(objComponent);
		}

		public void AuthObject(AComponent objComponent)
		{
			_AuthObjects.Add(objComponent);
		}

		public void AddXDepend(List<VContexts> depends)
		{
			Depends = depends;
		}

		/// <summary>The controls in Index order, then the audit captions as added.</summary>
		public IEnumerable<AComponent> Objects
		{
			get { return _Objects.OrderBy(o => o.Index).Concat(_AuthObjects); }
		}
	}

	/// <summary>The screen's field dependency rows (ZZXDEPEND).</summary>
	public class XDepend : XOption
	{
		public List<VContexts> Depends = new List<VContexts>();

		public void Process()
		{
			Depends = Rows("ZZXDEPEND");
		}
	}

	/// <summary>The screen's custom field rows (ZZCDF).</summary>
	public class ZZCDF : XOption
	{
		public List<VContexts> ZZCDFS = new List<VContexts>();

		public void Process()
		{
			ZZCDFS = Rows("ZZCDF");
		}
	}

	public class WebBTNS : List<VContexts>
	{
	}

	/// <summary>The buttons of the ';' list of sets in ZZBTNS whose data status fits DATA_STATUS_CODE.</summary>
	public class ZZBTNS : XOption
	{
		public string BTNS_CODE { get; set; }
		public string BTN_CLASS_CODE { get; set; } = "";
		public string DATA_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public WebBTNS XWebBTNS = new WebBTNS();

		public void Process()
		{
			foreach (string set in BTNS_CODE.Split(';').Where(s => s != ""))
			{
				foreach (Dictionary<string, object> row in Trans.Select("SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND (@p1 = '' OR BTN_CLASS_CODE = @p1) ORDER BY ORDINAL", set, BTN_CLASS_CODE))
				{
					VContexts button = new VContexts(row);
					string fits = button.getValue("DATA_STATUS_CODE");
					if (fits == "" || fits.Split(',').Contains(DATA_STATUS_CODE)) XWebBTNS.Add(button);
				}
			}
		}
	}

	public class dbToolbar : ZZBTNS
	{
	}

	/// <summary>The grid: a stored query (USQL_CODE) with where clauses, read a page at a time.</summary>
	public class WebCellsPanel : XOption
	{
		private readonly ZZQLite _QLite = new ZZQLite();

		public string ZZMUKI_EDITION { get; set; }
		public string Name { get; set; }
		public string USQL_CODE { get; set; }
		public string STATUS_CODE { get; set; }
		public bool IsRender { get; set; }
		public string DbName { get; set; }
		public int PageSize { get; set; }
		public bool WxfLook_Up { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public string ZZEventArgs { get; set; }

		/// <summary>The PK data of the current row.</summary>
		public string Pointer_Value { get; set; }

		/// <summary>The page shown (PAGE), from the posted field Name + "_PAGE".</summary>
		public VContexts VIEW_STATUS { get; set; } = new VContexts();

		public Wxf Wxf = new Wxf();
		public bool HasNextPage;

		internal int Page
		{
			get { return Math.Max(1, VIEW_STATUS.getInteger("PAGE")); }
		}

		public void OnInit(HttpContext objHttpContext)
		{
			VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"] ?? "1";
		}

		public void AddSimpleWhereClause(string table, string column, string value)
		{
			_QLite.AddSimpleWhereClause(table, column, value);
		}

		public void AddXWhereClause(string mode, string column, string value)
		{
			_QLite.AddXWhereClause(mode, column, value);
		}

		public void Process()
		{
			new ZZSQLStatement { Trans = Trans, oZZQLite = _QLite }.Process(USQL_CODE);
			_QLite.Make();
			int page = Page;
			QueryRows rows = new QueryRows(Trans) { CommandText = _QLite.SQLStatement, Top = page * PageSize + 1 };
			rows.Open();
			List<AttributeMapping> columns = _QLite.AttributeMappings;
			Wxf.XDeclareStart();
			columns.ForEach(Wxf.XDeclare);
			Wxf.XDeclareFinal();
			ZZCOLUMN key = new ZZCOLUMN { Trans = Trans };
			for (int n = 0; !rows.EOF; n++, rows.MoveNext())
			{
				HasNextPage = n == page * PageSize;
				if (n < (page - 1) * PageSize || HasNextPage) continue;
				Wxf.AddNew();
				List<string> pk = new List<string>();
				for (int i = 0; i < columns.Count; i++)
				{
					Wxf[columns[i].Name] = rows[i];
					key.getDefault(columns[i].TableName, columns[i].ColumnName);
					if (key.PK_COLUMN_BIT) pk.Add(ZZGeneral.Base64Encoder(columns[i].ColumnName + "=" + rows[i]));
				}
				Wxf.PK_DATA = string.Join("|", pk);
				Wxf.Update();
			}
			rows.Close();
		}
	}

	/// <summary>The page: collects its parts, loads posted control values and writes one HTML form.</summary>
	public class Window
	{
		private const string LookupName = "Txt_Quick_Lookup";
		private WebPanels _Panels = new WebPanels();
		private WebLookup _Lookup;
		private XForm _Form;
		private WebCellsPanel _Grid;
		private WebBTNS _Toolbar = new WebBTNS();
		private string _Path = "";

		public StreamContext Trans { get; set; }
		public string ZZLiveBlock { get; set; }
		public string LOGON_LANG { get; set; }
		public string DbName { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public XStatus WindowsStatus { get; set; }
		public string UID_CODE { get; set; }
		public string Template { get; set; }
		public List<LogisticException> Exceptions { get; set; }

		public void AddPanels(WebPanels panels) { _Panels = panels; }
		public void AddLookUp(WebLookup lookup) { _Lookup = lookup; }
		public void AddWebForm(XForm form) { _Form = form; }
		public void AddWxfPanel(WebCellsPanel grid) { _Grid = grid; }
		public void AddToolBar(WebBTNS buttons) { _Toolbar = buttons; }

		internal static string Encode(object value)
		{
			return HttpUtility.HtmlAttributeEncode(Convert.ToString(value));
		}

		public void OnInit(HttpContext objHttpContext)
		{
			HttpRequest request = objHttpContext.Request;
			_Path = request.Path;
			foreach (AComponent component in _Form.Objects) component.Text = request[component.Name] ?? component.Text;
			_Lookup.Text = request[LookupName] ?? "";
			_Lookup.XWebOption.Text = request[_Lookup.XWebOption.Name];
		}

		private void Hidden(HtmlTextWriter writer, string name, string value)
		{
			writer.Write("<input type=\"hidden\" name=\"{0}\" value=\"{1}\">\n", Encode(name), Encode(value));
		}

		private void Button(HtmlTextWriter writer, string caption, string query)
		{
			writer.Write("<button type=\"submit\" formaction=\"{0}\">{1}</button>\n", Encode(_Path + "?" + query), HttpUtility.HtmlEncode(caption));
		}

		private void EventButton(HtmlTextWriter writer, string caption, string args, string status, string opts)
		{
			Button(writer, caption, "ZZEventArgs=" + HttpUtility.UrlEncode(args) + "&ZZEventStatus=" + HttpUtility.UrlEncode(status)
				+ (opts == "" ? "" : "&ZZEventOpts=" + HttpUtility.UrlEncode(opts)));
		}

		public void Render(HtmlTextWriter objTextWriter)
		{
			HtmlTextWriter w = objTextWriter;
			w.Write("<!DOCTYPE html>\n<html lang=\"{0}\"><head><meta charset=\"utf-8\"><title>{1}</title></head><body>\n", Encode(LOGON_LANG), Encode(UID_CODE));
			w.Write("<form method=\"post\" action=\"{0}\">\n", Encode(_Path));
			foreach (KeyValuePair<string, string> status in WindowsStatus.Where(s => !XStatus.EventFields.Contains(s.Key)))
			{
				Hidden(w, status.Key, status.Key == "IsPostBack" ? "1" : status.Value);
			}
			foreach (KeyValuePair<string, string> panel in _Panels.Values) Hidden(w, panel.Key, panel.Value);

			w.Write("<ul id=\"exceptions\">\n");
			foreach (LogisticException exception in Exceptions)
			{
				w.Write("<li>{0} {1} {2}</li>\n", HttpUtility.HtmlEncode(exception.Name), HttpUtility.HtmlEncode(exception.Logistic), HttpUtility.HtmlEncode(exception.Refx));
			}
			w.Write("</ul>\n<p id=\"lookup\">\n");
			WebOption option = _Lookup.XWebOption;
			if (option.STATUS_CODE == "HIDDEN")
			{
				Hidden(w, option.Name, option.Text);
			}
			else
			{
				w.Write("<select name=\"{0}\">", Encode(option.Name));
				foreach (KeyValuePair<string, string> item in option.Options)
				{
					w.Write("<option value=\"{0}\"{1}>{2}</option>", Encode(item.Key), item.Key == option.Text ? " selected" : "", HttpUtility.HtmlEncode(item.Value));
				}
				w.Write("</select>\n");
			}
			w.Write("<input type=\"text\" name=\"{0}\" value=\"{1}\">\n", LookupName, Encode(_Lookup.Text));
			EventButton(w, "Lookup", "RETRIEVE;LOOKUP", "VIEW", "");
			w.Write("</p>\n<p id=\"toolbar\">\n");
			foreach (VContexts button in _Toolbar)
			{
				EventButton(w, button.getValue("CAPTION"), button.getValue("EVENT_ARGS"), button.getValue("EVENT_STATUS"), "");
			}
			w.Write("</p>\n");
			foreach (AComponent component in _Form.Objects.Where(c => c.Hidden)) component.Render(w, VIEW_STATUS_CODE);
			w.Write("<table id=\"form\"><tr>");
			foreach (AComponent component in _Form.Objects.Where(c => !c.Hidden))
			{
				if (component.NEW_LINE) w.Write("</tr>\n<tr>");
				w.Write("<th>{0}</th><td>", HttpUtility.HtmlEncode(component.Caption));
				component.Render(w, VIEW_STATUS_CODE);
				w.Write("</td>");
			}
			w.Write("</tr></table>\n");
			if (_Grid != null && _Grid.IsRender) RenderGrid(w);
			w.Write("</form></body></html>\n");
		}

		private void RenderGrid(HtmlTextWriter w)
		{
			int page = _Grid.Page;
			Hidden(w, _Grid.Name + "_PAGE", page.ToString());
			w.Write("<table id=\"{0}\">\n<tr><th></th>", Encode(_Grid.Name));
			foreach (string column in _Grid.Wxf.Columns) w.Write("<th>{0}</th>", HttpUtility.HtmlEncode(column));
			w.Write("<th></th></tr>\n");
			foreach (WxfRow row in _Grid.Wxf.Rows)
			{
				bool current = row.PK_DATA == _Grid.Pointer_Value;
				w.Write(current ? "<tr class=\"current\"><td>&gt;</td>" : "<tr><td></td>");
				foreach (string column in _Grid.Wxf.Columns) w.Write("<td>{0}</td>", HttpUtility.HtmlEncode(Convert.ToString(row[column])));
				w.Write("<td>");
				EventButton(w, "Pick", "RETRIEVE;PICKUP", "VIEW", row.PK_DATA);
				w.Write("</td></tr>\n");
			}
			w.Write("</table>\n");
			if (page > 1) Button(w, "Previous page", _Grid.Name + "_PAGE=" + (page - 1));
			if (_Grid.HasNextPage) Button(w, "Next page", _Grid.Name + "_PAGE=" + (page + 1));
		}
	}
}
