using System.Web;
using System.Web.UI;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// The start of the screen, named by web/UID02801C.ashx: each request runs a new page action
	/// through OnInit, Process and Render.
	/// </summary>
	public class UID02801CHandler : IHttpHandler
	{
		public bool IsReusable
		{
			get { return false; }
		}

		public void ProcessRequest(HttpContext context)
		{
			context.Response.ContentType = "text/html";
			UID02801CUI objAction = new UID02801CUI();
			objAction.OnInit(context);
			objAction.Process();
			HtmlTextWriter objTextWriter = new HtmlTextWriter(context.Response.Output);
			objAction.Render(objTextWriter);
			objTextWriter.Flush();
		}
	}
}
