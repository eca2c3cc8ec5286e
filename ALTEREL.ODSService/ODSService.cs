using System.ComponentModel;
using System.ServiceProcess;
using System.Timers;
using ALTEREL.ODSDevices;
using ALTEREL.XMLSettings;
using ALTEREL.LogHandler;
using ALTEREL.ODSWrapper;


namespace ALTEREL.ODSService
{
	/// <summary>
	/// This is a service class that extends ServiceBase
	///  
	/// </summary>
	public class ODSService : System.ServiceProcess.ServiceBase
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// This is created with the service, but no settings are read until OnStart calls Start.
		/// </summary>
		private ODSAutoUpdate _AutoUpdate = new ODSAutoUpdate();
		public ODSService()
		{
			InitializeComponent();
		}

		// The main entry point for the process
		static void Main()
		{
			System.ServiceProcess.ServiceBase[] ServicesToRun;
		
			ServicesToRun = new System.ServiceProcess.ServiceBase[] { new ODSService() };

			System.ServiceProcess.ServiceBase.Run(ServicesToRun);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ODSService
			// 
			components = new System.ComponentModel.Container();
			this.ServiceName = "ODS Service";
			AutoLog = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		/// 
		protected override void OnStart(string[] args)
		{
			// Start reads the registry and settings.xml before the first tick, so those must be in
			// place when the service starts.
			_AutoUpdate.Start();
		}
 
		/// <summary>
		/// Stop this service.
		/// </summary>
		protected override void OnStop()
		{
			_AutoUpdate.Stop();
		}
		
	}
}
