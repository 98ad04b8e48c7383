/*
 * Holds one CQTMITM row as plain get/set properties, each tied to its column by an
 * AttributeMapping that names the table and the column. Whatever maps entities reads those
 * attributes, not the property names, to build its SQL, so a rename of a property changes nothing
 * in the database as long as its attribute stays. The class only stores values; it does no checks,
 * conversion or defaulting beyond the field initialisers.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
	/// <summary>
	/// A row of CQTMITM, the line items of a quotation, keyed by CQT_DMI. An unset date is
	/// DateTime.MinValue and is stored as NULL.
	/// </summary>
	public class CQTMITMEntity : EntityObject
	{
		/// <summary>
		/// Every string field starts as an empty string, so a fresh entity reads "" rather than
		/// null for each text column; a setter can still store null, as none of them checks its
		/// value.
		/// </summary>
		private string _CQT_NO = "";
		/// <summary>
		/// The attribute carries the table and column for this property; every property of the
		/// class names the same table, CQTMITM, and the column name here happens to match the
		/// property name.
		/// </summary>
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

		/// <summary>
		/// The amount starts at 0 and is kept as decimal, so it is held in base ten without binary
		/// rounding.
		/// </summary>
		private decimal _MITEM_AMT = 0;
		[AttributeMapping(TableName="CQTMITM", ColumnName="MITEM_AMT")]
		public decimal MITEM_AMT
		{
			get { return _MITEM_AMT; }
			set { this._MITEM_AMT = value;}
		}

		/// <summary>
		/// The ZADD and ZCHG properties are ordinary settable values; nothing in this class fills
		/// them, so any date or user they carry comes from the caller.
		/// </summary>
		private DateTime _ZADD_DATE = DateTime.MinValue;
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZADD_DATE")]
		public DateTime ZADD_DATE
		{
			get { return _ZADD_DATE; }
			set { this._ZADD_DATE = value;}
		}

		private string _ZADD_USER = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZADD_USER")]
		public string ZADD_USER
		{
			get { return _ZADD_USER; }
			set { this._ZADD_USER = value;}
		}

		private DateTime _ZCHG_DATE = DateTime.MinValue;
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZCHG_DATE")]
		public DateTime ZCHG_DATE
		{
			get { return _ZCHG_DATE; }
			set { this._ZCHG_DATE = value;}
		}

		private string _ZCHG_USER = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZCHG_USER")]
		public string ZCHG_USER
		{
			get { return _ZCHG_USER; }
			set { this._ZCHG_USER = value;}
		}

		/// <summary>
		/// The six ZSECURITY_CODE columns are separate properties with the same empty default and
		/// mapping pattern; a seventh would need its own field, property and attribute.
		/// </summary>
		private string _ZSECURITY_CODE1 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_CODE1")]
		public string ZSECURITY_CODE1
		{
			get { return _ZSECURITY_CODE1; }
			set { this._ZSECURITY_CODE1 = value;}
		}

		private string _ZSECURITY_CODE2 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_CODE2")]
		public string ZSECURITY_CODE2
		{
			get { return _ZSECURITY_CODE2; }
			set { this._ZSECURITY_CODE2 = value;}
		}

		private string _ZSECURITY_CODE3 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_CODE3")]
		public string ZSECURITY_CODE3
		{
			get { return _ZSECURITY_CODE3; }
			set { this._ZSECURITY_CODE3 = value;}
		}

		private string _ZSECURITY_CODE4 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_CODE4")]
		public string ZSECURITY_CODE4
		{
			get { return _ZSECURITY_CODE4; }
			set { this._ZSECURITY_CODE4 = value;}
		}

		private string _ZSECURITY_CODE5 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_CODE5")]
		public string ZSECURITY_CODE5
		{
			get { return _ZSECURITY_CODE5; }
			set { this._ZSECURITY_CODE5 = value;}
		}

		private string _ZSECURITY_CODE6 = "";
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_CODE6")]
		public string ZSECURITY_CODE6
		{
			get { return _ZSECURITY_CODE6; }
			set { this._ZSECURITY_CODE6 = value;}
		}

		/// <summary>
		/// ZSECURITY_RIGHT is the only int column and starts at 0.
		/// </summary>
		private int _ZSECURITY_RIGHT = 0;
		[AttributeMapping(TableName="CQTMITM", ColumnName="ZSECURITY_RIGHT")]
		public int ZSECURITY_RIGHT
		{
			get { return _ZSECURITY_RIGHT; }
			set { this._ZSECURITY_RIGHT = value;}
		}
	}
}
