// Stand-in device for IP_Utility's tests and lab runs (not a real device): plays several IP
// cameras / recorders in one process. Run it only inside the lab namespace (stubs/lab).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Camera
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0 || args[0] == "-h" || args[0] == "--help")
            {
                Usage();
                return args.Length == 0 ? 2 : 0;
            }
            Device[] devices;
            try
            {
                devices = args.Select(Device.Parse).ToArray();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Usage();
                return 2;
            }
            try
            {
                Lab.Start(devices);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot start: {0}", ex.Message);
                Lab.Stop();
                return 1;
            }
            foreach (var d in devices)
            {
                Console.WriteLine("started {0}", d);
            }
            // runs until killed, or until its standard input closes (not when that is /dev/null)
            if (StdinIsNull()) Thread.Sleep(Timeout.Infinite);
            while (Console.In.ReadLine() != null)
            {
            }
            Lab.Stop();
            return 0;
        }

        private static void Usage()
        {
            Console.Error.WriteLine(
                "usage: mono Camera.exe SPEC [SPEC...]\n" +
                "  SPEC = family,ip,port,platform[,mac][,model=..][,fw=..][,serial=..][,user=..][,pwd=..][,channels=..][,reboot=..]\n" +
                "  family: ZalvaRel (UDP 6005) | LORVALIA (UDP 6055) | ENR (UDP 2900, platforms 30-36)\n" +
                "  platform (hex): " + string.Join(" ", Platform.All.Select(p => p.Code + "=" + p.Name)) + "\n" +
                "  defaults: account admin/123456, firmware <key>-V1.00.00, restart 5 s (reboot=-1: never back)\n" +
                "  e.g. mono Camera.exe ZalvaRel,10.77.0.11,80,04,00:1A:77:00:00:11 ENR,10.77.0.13,80,31");
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static bool StdinIsNull()
        {
            try
            {
                var buffer = new byte[256];
                var n = readlink("/proc/self/fd/0", buffer, buffer.Length);
                return n > 0 && Encoding.ASCII.GetString(buffer, 0, n) == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
