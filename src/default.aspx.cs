/*
 * Each page load lists the products of one category from the Northwind database in a grid. The
 * constructor subscribes Page_Init and Page_Load. Page_Load reads the "kategorie" query-string
 * value and falls back to "1". It passes that value as a SQL parameter, fills a DataSet through a
 * SqlDataAdapter and binds the result to dgProdukty. The page's controls are reached through
 * virtual properties whose setters are synchronized and only store the new value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SQLInjection
{
	public class _default : System.Web.UI.Page
	{
		/// <summary>
		/// Each attribute links a private field to the property of the same name that wraps it.
		/// </summary>
		[System.Runtime.CompilerServices.AccessedThroughProperty("HyperLink1")]
		private System.Web.UI.WebControls.HyperLink _HyperLink1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("dgProdukty")]
		private System.Web.UI.WebControls.DataGrid _dgProdukty;
		[System.Runtime.CompilerServices.AccessedThroughProperty("HyperLink2")]
		private System.Web.UI.WebControls.HyperLink _HyperLink2;
		private object designerPlaceholderDeclaration;

		protected virtual System.Web.UI.WebControls.DataGrid dgProdukty
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this._dgProdukty;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				if ((this._dgProdukty != null))
				{
				}
				this._dgProdukty = value;
				if ((this._dgProdukty != null))
				{
				}
			}
		}
		
		protected virtual System.Web.UI.WebControls.HyperLink HyperLink1
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this._HyperLink1;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				if ((this._HyperLink1 != null))
				{
				}
				this._HyperLink1 = value;
				if ((this._HyperLink1 != null))
				{
				}
			}
		}
		
		protected virtual System.Web.UI.WebControls.HyperLink HyperLink2
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this._HyperLink2;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode()]
			set
			{
				if ((this._HyperLink2 != null))
				{
				}
				this._HyperLink2 = value;
				if ((this._HyperLink2 != null))
				{
				}
			}
		}

		public _default()
		{
			// Subscribing in the constructor means both handlers are attached before ASP.NET
			// raises Init and Load.
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.Page_Init);
		}

		private void Page_Init(object sender, System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			DataSet dsDataSet = new DataSet();
			SqlConnection cnPolaczenie;
			cnPolaczenie = new SqlConnection("data source=(local); Integrated Security=SSPI;Initial Catalog=Northwind");
			
			// The indexer gives null only when the key is absent, so "?kategorie=" yields an empty
			// string and skips the default below.
			string kategoria = Request.QueryString["kategorie"];

			if (kategoria == null)
				kategoria = "1";
		
			// The category reaches SQL Server as the @kategoria parameter and is never part of the
			// command text. For example, "3" selects the rows whose CategoryID is 3.
			SqlCommand cmdPolecenie = new SqlCommand("SELECT ProductID,ProductName,QuantityPerUnit FROM Products WHERE CategoryID=@kategoria", cnPolaczenie);
			cmdPolecenie.Parameters.Add(new SqlParameter("@kategoria", kategoria));
			
			SqlDataAdapter adpAdapter = new SqlDataAdapter(cmdPolecenie);
			// Fill opens the closed connection itself, loads the rows into a new table in
			// dsDataSet, and closes the connection again.
			adpAdapter.Fill(dsDataSet);
		
			// No DataMember is set, so the grid binds to the DataSet's first table, the one Fill
			// just created.
			dgProdukty.DataSource = dsDataSet;
			dgProdukty.DataBind();
		}
	}
}
