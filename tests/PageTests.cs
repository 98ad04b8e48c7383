/*
 * These tests drive the page as a user would, clicking its buttons and picking grid rows through
 * the Screen helpers. They then assert on HTML fragments, on field values and on grid row counts.
 * Rows added to ZZSETTING switch page settings before the page is opened, such as the sort order
 * and whether lookup searches any column.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The page jobs, each run as a user clicks through the page.</summary>
public class PageTests : Screen
{
	[Fact]
	public void OpenPage_ShowsFormLookupToolbarAndTheQuotationsLinesFifteenAPage()
	{
		// The grid is limited to quotation Q001, and with no current line the page has no Delete
		// button.
		string page = Open();
		Assert.Contains("<th>Quotation No.</th><td><input type=\"text\" name=\"Txt_CQTMITM_CQT_NO\"", page);
		Assert.Contains("<input type=\"hidden\" name=\"Txt_CQTMITM_CQT_DMI\"", page);
		Assert.Equal("UID02801C", Field(page, "Txt_CQTMITM_XUID_CODE"));
		Assert.Equal("ZZLOOKUP_ANY_COLUMN", Field(page, "Txt_Quick_Field"));
		Assert.Contains(">New</button>", page);
		Assert.DoesNotContain(">Delete</button>", page);
		Assert.Equal(15, Rows(page));
		Assert.DoesNotContain("Q002", page);
		Assert.Equal("DEMO", Field(page, "ZZLiveBlock"));
		Assert.Equal("1", Field(page, "IsPostBack"));

		// The second page holds the remaining three lines, and the quotation filter is carried
		// forward in UID02801A.XCQT_NO.
		string second = Click(page, "Next page");
		// Picks out the six-digit line keys shown in the grid cells.
		Assert.Equal(new[] { "000016", "000017", "000020" }, Regex.Matches(second, "<td>(0000\\d\\d)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
		Assert.Contains(">Previous page</button>", second);
		Assert.Equal("Q001", Field(second, "UID02801A.XCQT_NO"));
	}

	[Fact]
	public void Browse_MovesThroughTheLinesInKeyOrderAndMarksTheCurrentOne()
	{
		string page = Click(Open(), "First");
		Assert.Equal("000001", Field(page, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal("Item 1", Field(page, "Txt_CQTMITM_MITEM_NAME01"));
		// The current grid row is marked with a class and an encoded ">" in its first cell.
		Assert.Contains("<tr class=\"current\"><td>&gt;</td><td>Q001</td><td>000001</td>", page);
		Assert.Contains(">Delete</button>", page);
		Assert.Equal("000002", Field(Click(page, "Next"), "Txt_CQTMITM_CQT_DMI"));
		page = Click(page, "Last");
		Assert.Equal("000017", Field(page, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal("000016", Field(Click(page, "Previous"), "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal("000001", Field(Click(page, "Cancel"), "Txt_CQTMITM_CQT_DMI"));

		// The row is changed behind the page, so the asserts show that Edit rereads the line from
		// the database rather than keeping the posted values.
		Sql("UPDATE CQTMITM SET MITEM_NAME01 = 'Changed' WHERE CQT_DMI = '000017'");
		page = Click(page, "Edit");
		Assert.Equal("Changed", Field(page, "Txt_CQTMITM_MITEM_NAME01"));
		Assert.Equal("UPDATE", Field(page, "ZZVIEW_STATUS_CODE"));
		Assert.Contains("name=\"Txt_CQTMITM_MITEM_NAME01\" value=\"Changed\"></td>", page);
	}

	[Fact]
	public void Browse_FollowsTheSortSetting()
	{
		// With ZZOrderByAsc set to NO the order reverses, so First lands on the highest key and
		// Next goes down.
		Sql("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'NO')");
		string page = Click(Open(), "First");
		Assert.Equal("000017", Field(page, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal("000016", Field(Click(page, "Next"), "Txt_CQTMITM_CQT_DMI"));
	}

	[Fact]
	public void Browse_AtTheEndsReportsDataEofBofAndBlank()
	{
		Assert.Contains("<li>CQT_DMI DataBOF DataBOF</li>", Click(Click(Open(), "First"), "Previous"));
		// At the end, Next reports DataEOF and keeps the last line, 000017, in the form.
		string end = Click(Click(Open(), "Last"), "Next");
		Assert.Contains("<li>CQT_DMI DataEOF DataEOF</li>", end);
		Assert.Equal("000017", Field(end, "Txt_CQTMITM_CQT_DMI"));
		// With every line gone, First has nothing to show and reports DataBlank.
		Sql("DELETE FROM CQTMITM");
		Assert.Contains("<li>CQT_DMI DataBlank DataBlank</li>", Click(Open(), "First"));
	}

	[Fact]
	public void Lookup_MatchesAnyColumnOrTheChosenOneAndFiltersTheGrid()
	{
		// By default lookup matches the text in any column and narrows the grid to the matches.
		string any = Click(Open(), "Lookup", "Txt_Quick_Lookup=Line 12");
		Assert.Equal("000012", Field(any, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal(1, Rows(any));
		Assert.Equal("ZZLOOKUP_ANY_COLUMN", Field(any, "UID02801C.column"));

		// A lookup with no match empties the form and the grid.
		string none = Click(Open(), "Lookup", "Txt_Quick_Lookup=no such text");
		Assert.Equal("", Field(none, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal(0, Rows(none));

		Sql("INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', 'NO')");
		string page = Open();
		Assert.Contains("<select name=\"Txt_Quick_Field\"><option value=\"CQTMITM.CQT_NO\" selected>", page);
		Assert.Equal("", Field(Click(page, "Lookup", "Txt_Quick_Lookup=Line 12"), "Txt_CQTMITM_CQT_DMI"));
		string one = Click(page, "Lookup", "Txt_Quick_Field=CQTMITM.MITEM_NAME02", "Txt_Quick_Lookup=Line 12");
		Assert.Equal("000012", Field(one, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal(1, Rows(one));
		Assert.Equal("CQTMITM.MITEM_NAME02", Field(one, "UID02801C.column"));
	}

	[Fact]
	public void PickupAndLink_OpenTheLine()
	{
		string page = Pick(Open(), "000003");
		Assert.Equal("Item 3", Field(page, "Txt_CQTMITM_MITEM_NAME01"));
		Assert.Contains("<tr class=\"current\"><td>&gt;</td><td>Q001</td><td>000003</td>", page);

		Assert.Equal("Item 9", Field(Page("ZZLiveBlock=DEMO&ZZEventArgs=RETRIEVE;&lnk_CQTMITM_CQT_DMI=000009"), "Txt_CQTMITM_MITEM_NAME01"));
		Assert.Equal("Item 3", Field(Click(page, "Edit", "lnk_CQTMITM_CQT_DMI=000009"), "Txt_CQTMITM_MITEM_NAME01"));
	}

	[Fact]
	public void ActiveTab_RestoresTheLookupColumnAndStageALookupSaved()
	{
		string lookup = Click(Open(), "Lookup", "Txt_Quick_Field=CQTMITM.MITEM_NAME01", "Txt_Quick_Lookup=Item 5", "ZZEventStage=S2");
		// The post blanks the lookup and stage fields, so the values that come back are not read
		// from this post but from what the lookup kept.
		string page = Click(lookup, null, "Txt_Quick_Field=", "Txt_Quick_Lookup=", "ZZEventStage=", "ZZVIEW_STAGEU_CODE=", "ZZEventArgs=RETRIEVE;ACTIVETAB", "ZZEventStatus=VIEW");
		Assert.Equal("Item 5", Field(page, "Txt_Quick_Lookup"));
		Assert.Equal("CQTMITM.MITEM_NAME01", Field(page, "Txt_Quick_Field"));
		Assert.Equal("S2", Field(page, "ZZVIEW_STAGEU_CODE"));
		Assert.Equal("000005", Field(page, "Txt_CQTMITM_CQT_DMI"));
	}

	[Fact]
	public void CustomFields_AppearAsDateCheckNumberAndTextBoxes()
	{
		string page = Click(Open(), "New");
		// Each custom field renders as an input of its own type: date, checkbox, number or text.
		Assert.Contains("<th>Delivery date</th><td><input type=\"date\" name=\"Txt_CDF_DELIVERY\"", page);
		Assert.Contains("<th>Tax free</th><td><input type=\"checkbox\" name=\"Txt_CDF_TAXFREE\"", page);
		Assert.Contains("<th>Weight</th><td><input type=\"number\" name=\"Txt_CDF_WEIGHT\"", page);
		Assert.Contains("<th>Note</th><td><input type=\"text\" name=\"Txt_CDF_NOTE\" value=\"\"></td>", page);
	}
}
