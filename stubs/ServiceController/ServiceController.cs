// Stand-in for the Windows service manager (System.ServiceProcess.ServiceController), which these
// machines lack: Mono's own ServiceController throws NotImplementedException from every member.
// ODSGUI compiles this file in place of the System.ServiceProcess reference when not built on
// Windows, with only the members that ODSGUI uses. It drives the real ODS Service through
// Debian's mono-service host in the install folder:
//   Start   mono <install>/mono-service.exe -l:<install>/ODSService.lock <install>/ODSService.exe
//   Status  Running while the pid in ODSService.lock is alive, else Stopped
//   Stop    SIGTERM to that pid, which runs ODSService.OnStop
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4,
        Paused = 7
    }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }

    public class ServiceController
    {
        private string _ServiceName;

        public string ServiceName
        {
            get
            {
                return _ServiceName;
            }
            set
            {
                _ServiceName = value;
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                try
                {
                    Process.GetProcessById(ServicePid());
                    return ServiceControllerStatus.Running;
                }
                catch
                {
                    return ServiceControllerStatus.Stopped;
                }
            }
        }

        public bool CanStop
        {
            get
            {
                return Status == ServiceControllerStatus.Running;
            }
        }

        public void Start()
        {
            string folder = Application.StartupPath + "/";
            Process.Start("mono", "\"" + folder + "mono-service.exe\" \"-l:" + folder + "ODSService.lock\" \"" + folder + "ODSService.exe\"");
        }

        public void Stop()
        {
            Process.Start("kill", ServicePid().ToString()).WaitForExit();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus)
            {
                Thread.Sleep(250);
            }
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The service did not reach the " + desiredStatus + " status in time.");
                }
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// The pid that mono-service wrote to the lock file; throws when there is none.
        /// </summary>
        private int ServicePid()
        {
            return Convert.ToInt32(File.ReadAllText(Application.StartupPath + "/ODSService.lock").Trim());
        }
    }
}
