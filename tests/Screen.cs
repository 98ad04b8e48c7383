/*
 * Gives each test a private copy of the database and a way to click through the screen. The
 * constructor creates a temporary folder, points DataDirectory at it, and runs the framework and
 * screen SQL scripts found beside the project file. Page sends one request through the handler
 * with a built HttpContext. Click and Pick rebuild the browser's post from the returned HTML: its
 * inputs, checked boxes, selected options and the clicked button's query. Parallel runs are
 * disabled because DataDirectory and HttpContext.Current are shared by the whole process.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh database from the two SQL files, and sends its requests through the
/// handler the web server runs, posting back what the page holds as a browser does.
/// </summary>
public abstract class Screen : IDisposable
{
	/// <summary>
	/// A new GUID per test instance keeps the instances' files apart; Dispose removes the folder.
	/// </summary>
	private readonly string _Folder = Path.Combine(Path.GetTempPath(), "UID02801C-" + Guid.NewGuid().ToString("N"));

	protected Screen()
	{
		Directory.CreateDirectory(_Folder);
		// DataDirectory is set before any SQL runs, so the scripts below already see it.
		AppDomain.CurrentDomain.SetData("DataDirectory", _Folder);
		// Walks up from the output folder, dropping one segment at a time, until it reaches the
		// folder holding UID02801C.csproj, where the SQL files live.
		string root = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "UID02801C.csproj"))) root = Path.GetDirectoryName(root);
		// The framework script comes first so that the screen's script can rely on its tables;
		// both run as one batch.
		Sql(File.ReadAllText(Path.Combine(root, "stubs/framework.sql")) + File.ReadAllText(Path.Combine(root, "db/UID02801C.sql")));
	}

	public void Dispose()
	{
		Directory.Delete(_Folder, true);
	}

	protected static StreamContext Db()
	{
		return new StreamContext(ZZGeneral.DbName());
	}

	protected static void Sql(string sql)
	{
		Db().Execute(sql);
	}

	protected static string Page(string query)
	{
		StringWriter output = new StringWriter();
		// All fields travel in the query string, which Request[name] reads like form fields.
		HttpContext context = new HttpContext(new HttpRequest("UID02801C.ashx", "http://127.0.0.1/UID02801C.ashx", query), new HttpResponse(output));
		// Set as current because ZZGeneral.XRequest reads the request fields from
		// HttpContext.Current.
		HttpContext.Current = context;
		new UID02801CHandler().ProcessRequest(context);
		return output.ToString();
	}

	/// <summary>The first request of the demo logon for quotation Q001.</summary>
	protected static string Open()
	{
		return Page("ZZLiveBlock=DEMO&UID02801A.XCQT_NO=Q001");
	}

	protected static string Field(string page, string name)
	{
		// Needs the name attribute directly followed by value; it returns null when absent and
		// decodes entities, so "&gt;" becomes ">".
		Match input = Regex.Match(page, "name=\"" + Regex.Escape(name) + "\" value=\"([^\"]*)\"");
		return input.Success ? HttpUtility.HtmlDecode(input.Groups[1].Value) : null;
	}

	protected static int Rows(string page)
	{
		// Counts every PICKUP on the page, which the tests take as one per grid row.
		return Regex.Matches(page, "PICKUP").Count;
	}

	/// <summary>Posts the page's fields, with the edits ("name=value"), to the button's query (none for null).</summary>
	protected static string Click(string page, string caption, params string[] edits)
	{
		return Post(page, page, caption, edits);
	}

	/// <summary>Clicks the grid row of a line.</summary>
	protected static string Pick(string page, string line)
	{
		// Searching buttons from the row's cell onward makes the first Pick button found belong to
		// that row, while the fields still come from the whole page; a line not on the page makes
		// Substring throw.
		return Post(page, page.Substring(page.IndexOf("<td>" + line + "</td>")), "Pick", new string[0]);
	}

	private static string Post(string page, string buttons, string caption, string[] edits)
	{
		NameValueCollection fields = new NameValueCollection();
		// Matches only inputs whose attributes come in the order type, name, value.
		foreach (Match input in Regex.Matches(page, "<input type=\"(\\w+)\" name=\"([^\"]*)\" value=\"([^\"]*)\"([^>]*)>"))
		{
			// An unchecked checkbox is left out, as a browser leaves it out.
			if (input.Groups[1].Value != "checkbox" || input.Groups[4].Value.Contains("checked"))
			{
				fields[HttpUtility.HtmlDecode(input.Groups[2].Value)] = HttpUtility.HtmlDecode(input.Groups[3].Value);
			}
		}
		// Without Singleline the pattern only finds selects written on one line; a select posts
		// its selected option, else its first.
		foreach (Match select in Regex.Matches(page, "<select name=\"([^\"]*)\">.*?</select>"))
		{
			Match option = Regex.Match(select.Value, "<option value=\"([^\"]*)\" selected");
			fields[select.Groups[1].Value] = option.Success ? option.Groups[1].Value : Regex.Match(select.Value, "<option value=\"([^\"]*)\"").Groups[1].Value;
		}
		// Splits at the first "=", so "ZZEventArgs=PRINT;LABEL" gives that name and value, and
		// edits override the page's values.
		foreach (string edit in edits) fields[edit.Split('=')[0]] = edit.Substring(edit.IndexOf('=') + 1);
		// The caption must match the button text exactly, and the part of formaction after "?"
		// becomes the request query.
		Match button = Regex.Match(buttons, "formaction=\"[^\"?]*\\?([^\"]*)\">" + Regex.Escape(caption ?? "") + "</button>");
		Assert.True(caption == null || button.Success, caption + " is not on the page");
		string query = caption == null ? "" : HttpUtility.HtmlDecode(button.Groups[1].Value);
		// Removes page fields that the button query also names, so the button's values are not
		// sent twice or overridden.
		foreach (string key in HttpUtility.ParseQueryString(query).AllKeys) fields.Remove(key);
		return Page(query + "&" + string.Join("&", fields.AllKeys.Select(k => k + "=" + HttpUtility.UrlEncode(fields[k]))));
	}
}
