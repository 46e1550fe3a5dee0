// Stand-in for System.ServiceProcess.ServiceController, the Windows service manager,
// which this host lacks (Mono's GetServices() throws NotImplementedException).
// It reports the services that this host has: none.
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        Running = 4
    }

    public class ServiceController
    {
        public string ServiceName { get; set; }

        public ServiceControllerStatus Status { get; set; }

        public static ServiceController[] GetServices()
        {
            return new ServiceController[0];
        }
    }
}
