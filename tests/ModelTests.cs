/*
 * Each test drives screen UID02801C through the page helpers and then checks both the returned
 * HTML and the database rows read back through Scalar. One test calls the model UID02801CM
 * directly instead. Every test starts from a freshly loaded database, and the assertions take that
 * seed as holding 20 lines with the key counter ZZHDKEY.LAST_NO at 20. Several tests change rights
 * or counters with plain SQL first, then show how each job answers.
 */
using System;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;
using Xunit;

/// <summary>The jobs that change lines, the model's public Search, and the rights they rest on.</summary>
public class ModelTests : Screen
{
	/// <summary>
	/// Opens a new context per call and returns the first value, or null when no row matches;
	/// integer columns come back as long, hence 21L.
	/// </summary>
	private static object Scalar(string sql)
	{
		return Db().Scalar(sql);
	}

	[Fact]
	public void Default_FillsTheStoredDefaultsAndOpensAddNew()
	{
		// The amount 1 and the name Item 1 come from the stored defaults that New fills into an
		// empty form.
		string page = Click(Click(Open(), "First"), "New");
		Assert.Equal("1", Field(page, "Txt_CQTMITM_MITEM_AMT"));
		Assert.Equal("ADDNEW", Field(page, "ZZVIEW_STATUS_CODE"));
		Assert.Contains("name=\"Txt_CQTMITM_MITEM_NAME01\" value=\"Item 1\"></td>", page);
	}

	[Fact]
	public void AddNew_NumbersTheLineStampsItAndCommits()
	{
		// The key counter goes from 20 to 21, and the new line takes it as the six-digit key
		// 000021.
		string page = Click(Click(Open(), "New"), "Save", "Txt_CQTMITM_CQT_NO=Q001", "Txt_CQTMITM_MITEM_NAME01=Washer", "Txt_CQTMITM_MITEM_AMT=3.25");
		Assert.Equal("000021", Field(page, "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal("VIEW", Field(page, "ZZVIEW_STATUS_CODE"));
		Assert.Equal("demo", Field(page, "Txt_CQTMITM_UZADD_USER"));
		// Only the date part is compared, since the stamped time varies between runs.
		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Field(page, "Txt_CQTMITM_UZADD_DATE").Substring(0, 10));
		// The security code HQ and right 50 are stamped from the demo logon's data rights, not
		// from the posted form.
		Assert.Equal("Q001|Washer|3.25|demo|HQ|50", Scalar("SELECT CQT_NO || '|' || MITEM_NAME01 || '|' || MITEM_AMT || '|' || ZADD_USER || '|' || ZSECURITY_CODE1 || '|' || ZSECURITY_RIGHT FROM CQTMITM WHERE CQT_DMI = '000021'"));
		Assert.Equal(21L, Scalar("SELECT LAST_NO FROM ZZHDKEY"));
	}

	[Fact]
	public void AddNew_ReportsMissingFieldsAndKeepsTheViewInAddNew()
	{
		// A name of only a space counts as missing, like the empty amount; the counter staying at
		// 20 shows no number was used.
		string page = Click(Click(Open(), "New"), "Save", "Txt_CQTMITM_MITEM_NAME01= ", "Txt_CQTMITM_MITEM_AMT=");
		Assert.Contains("<li>MITEM_NAME01 DataMiss </li>", page);
		Assert.Contains("<li>MITEM_AMT DataMiss </li>", page);
		Assert.Equal("ADDNEW", Field(page, "ZZVIEW_STATUS_CODE"));
		Assert.Equal(20L, Scalar("SELECT LAST_NO FROM ZZHDKEY"));
	}

	[Fact]
	public void AddNew_OnATakenNumberRollsTheNumberBack()
	{
		// Setting the counter to 16 makes the next number 000017, which is already taken, so the
		// insert fails, the counter returns to 16 and the count stays 20.
		Sql("UPDATE ZZHDKEY SET LAST_NO = 16");
		string page = Click(Click(Open(), "New"), "Save", "Txt_CQTMITM_MITEM_NAME01=Washer", "Txt_CQTMITM_MITEM_AMT=1");
		Assert.Contains("<li>CQT_DMI DataExist 000017</li>", page);
		Assert.Equal(16L, Scalar("SELECT LAST_NO FROM ZZHDKEY"));
		Assert.Equal(20L, Scalar("SELECT COUNT(*) FROM CQTMITM"));
	}

	[Fact]
	public void Update_SavesTheLineWithinTheLogonsDataRights()
	{
		string page = Click(Click(Pick(Open(), "000004"), "Edit"), "Save", "Txt_CQTMITM_MITEM_NAME01=Renamed", "Txt_CQTMITM_MITEM_AMT=7");
		Assert.Equal("VIEW", Field(page, "ZZVIEW_STATUS_CODE"));
		Assert.Equal("demo", Field(page, "Txt_CQTMITM_UZCHG_USER"));
		Assert.Equal("Renamed|7|demo", Scalar("SELECT MITEM_NAME01 || '|' || MITEM_AMT || '|' || ZCHG_USER FROM CQTMITM WHERE CQT_DMI = '000004'"));

		string other = Click(page, "Save", "ZZVIEW_STATUS_CODE=UPDATE", "Txt_CQTMITM_CQT_DMI=000020", "Txt_CQTMITM_MITEM_NAME01=Taken");
		Assert.Contains("<li>CQT_DMI DataNotFd </li>", other);
		Assert.Equal("Branch item", Scalar("SELECT MITEM_NAME01 FROM CQTMITM WHERE CQT_DMI = '000020'"));
	}

	[Fact]
	public void Delete_RemovesTheLineAndShowsTheNextOne()
	{
		// After the delete the page moves to the next line by key, 000005.
		string page = Click(Pick(Open(), "000004"), "Delete");
		Assert.Equal("000005", Field(page, "Txt_CQTMITM_CQT_DMI"));
		Assert.Null(Scalar("SELECT 1 FROM CQTMITM WHERE CQT_DMI = '000004'"));

		Assert.Contains("<li>CQT_DMI DataNotFd </li>", Click(page, "Delete", "Txt_CQTMITM_CQT_DMI=000020"));
		Assert.NotNull(Scalar("SELECT 1 FROM CQTMITM WHERE CQT_DMI = '000020'"));
	}

	[Fact]
	public void DispatchByAction_UserDefinedKeepsTheLineAndSaveFollowsTheViewStatus()
	{
		// A null caption posts no button query, so the event comes straight from ZZEventArgs; the
		// user-defined action keeps the line and takes its view status from ZZEventStatus.
		string page = Click(Pick(Open(), "000006"), null, "ZZEventArgs=PRINT;LABEL", "ZZEventStatus=PRINTED");
		Assert.Equal("Item 6", Field(page, "Txt_CQTMITM_MITEM_NAME01"));
		Assert.Equal("PRINTED", Field(page, "ZZVIEW_STATUS_CODE"));

		// Save under VIEW status writes nothing, so the name and the row count are unchanged.
		Click(page, "Save", "ZZVIEW_STATUS_CODE=VIEW", "Txt_CQTMITM_MITEM_NAME01=Not saved");
		Assert.Equal("Item 6", Scalar("SELECT MITEM_NAME01 FROM CQTMITM WHERE CQT_DMI = '000006'"));
		Assert.Equal(20L, Scalar("SELECT COUNT(*) FROM CQTMITM"));
	}

	[Fact]
	public void Search_FiltersByTheGivenColumnsAndReturnsEachRowsPkData()
	{
		// The model needs a transaction and a logon before Initialize, and Initialize before
		// Search.
		UID02801CM model = new UID02801CM();
		model.Trans = Db();
		model.ZZLOGON_ID = "demo";
		model.Initialize();
		XEventArgs args = new XEventArgs();
		args.Top = 9;
		// Each T/V pair gives a column and a value; the rows 000001 and 000010 to 000017 show the
		// values are not matched by equality.
		args.Data["T1"] = "CQTMITM.MITEM_NAME01";
		args.Data["V1"] = "Item 1";
		args.Data["T2"] = "CQTMITM.MITEM_NAME02";
		args.Data["V2"] = "Line 1";
		UID02801CE result = model.Search(args, new UID02801CE());
		Assert.Equal(new[] { "000001", "000010", "000011", "000012", "000013", "000014", "000015", "000016", "000017" }, result.Wxf.Rows.ConvertAll(r => (string)r["CQT_DMI"]));
		Assert.Equal(new UID02801CE { CQT_DMI = "000001" }.PK_DATA, result.Wxf.Rows[0].PK_DATA);
		Assert.Equal(new[] { "CQT_NO", "CQT_DMI", "MITEM_NAME01", "MITEM_NAME02", "MITEM_AMT" }, result.Wxf.Columns);

		args.Top = 15;
		args.Data.Clear();
		Assert.Equal(16, model.Search(args, new UID02801CE()).Wxf.Rows.Count);

		// An unknown logon has no access right, so Search reports NotAccessRight in Exceptions
		// instead of rows.
		model.ZZLOGON_ID = "nobody";
		Assert.Equal("NotAccessRight", model.Search(args, new UID02801CE()).Exceptions[0].Logistic);
	}

	[Fact]
	public void Rights_WithoutTheRightEachActionAnswersItsMessage()
	{
		// The line is picked before the rights are removed, so the page still carries the buttons
		// that the later posts click.
		string page = Pick(Open(), "000003");
		Assert.Contains("<th>Added by</th>", page);
		Sql("DELETE FROM ZZDOCS_AUTH WHERE RIGHT_CODE IN ('ADDNEW', 'UPDATE', 'DELETE', 'SECURITY_CODE')");
		Assert.DoesNotContain("<th>Added by</th>", Open());
		Assert.Contains("<li>UID02801C NotAddnewRight </li>", Click(page, "Save", "ZZVIEW_STATUS_CODE=ADDNEW"));
		Assert.Contains("<li>UID02801C NotUpdateRight </li>", Click(page, "Save", "ZZVIEW_STATUS_CODE=UPDATE"));
		Assert.Contains("<li>UID02801C NotDeleteRight </li>", Click(page, "Delete"));
		Assert.NotNull(Scalar("SELECT 1 FROM CQTMITM WHERE CQT_DMI = '000003'"));
		// An unknown ZZLiveBlock is refused as a whole with NotAccessRight.
		Assert.Contains("<li>UID02801C NotAccessRight </li>", Click(page, "First", "ZZLiveBlock=UNKNOWN"));
	}

	[Fact]
	public void DataRights_HideTheRowsOfOtherSecurityCodes()
	{
		Assert.Equal("Item 3", Field(Pick(Click(Pick(Open(), "000003"), "Next page"), "000020"), "Txt_CQTMITM_MITEM_NAME01"));
		Sql("UPDATE ZZDATA_AUTH SET SECURITY_CODE1 = 'BR'");
		Assert.Equal("000020", Field(Click(Open(), "First"), "Txt_CQTMITM_CQT_DMI"));
		Assert.Equal("BR", Field(Click(Click(Open(), "New"), "Save", "Txt_CQTMITM_MITEM_NAME01=Own", "Txt_CQTMITM_MITEM_AMT=1"), "Txt_CQTMITM_USECURITY_CODE1"));
	}
}
