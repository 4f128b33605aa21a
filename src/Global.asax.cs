using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace SQLInjection
{
	/// <summary>
	/// Description of Global.
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the designer container before any application event runs.
		/// </summary>
		public Global()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Left empty; kept so the runtime finds the handler names it wires by convention.
		/// </summary>
		public void Application_Start(Object sender, EventArgs e)
		{
		}

		public void Session_Start(Object sender, EventArgs e)
		{
		}

		public void Application_BeginRequest(Object sender, EventArgs e)
		{
		}

		public void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Nothing is logged here, so unhandled errors fall through to the default ASP.NET error
		/// page.
		/// </summary>
		public void Application_Error(Object sender, EventArgs e)
		{
		}

		public void Session_End(Object sender, EventArgs e)
		{
		}

		public void Application_End(Object sender, EventArgs e)
		{
		}
	}
}
