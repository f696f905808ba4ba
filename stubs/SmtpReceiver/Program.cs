// Stands in for an SMTP server: the start of the receiver, with the port and the mail folder from
// SmtpReceiver.exe.config. It runs until Enter is pressed or the process is ended.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace SmtpStandIn
{
    public static class Program
    {
        public static void Main()
        {
            int port = Int32.Parse(ConfigurationManager.AppSettings["Port"] ?? "25");
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["MailFolder"] ?? "mail");
            using (var receiver = new SmtpReceiver(port, folder))
            {
                Console.WriteLine("SMTP receiver on 127.0.0.1:{0}, keeping mail in {1}", receiver.Port, folder);
                if (Console.IsInputRedirected) Thread.Sleep(Timeout.Infinite);
                Console.ReadLine();
            }
        }
    }
}
