using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeldeLio.Stubs;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeLio.Tests
{
    static class FormRunner
    {
        public static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://localhost:{port}/";
        }

        /// <summary>
        /// Hosts the stand-in service, as setup leaves it, on a free loopback port and clicks
        /// button, and the button then if one is given, with the account's name and the given password
        /// until done holds.
        /// </summary>
        public static string ClickOnService(string button, string password, Action<FareService> setup, Func<string, bool> done, string then = null)
        {
            var service = new FareService();
            setup?.Invoke(service);
            var url = FreeUrl();
            service.Start(url);
            try
            {
                return Click(url, FareService.Name, password, button, done, then);
            }
            finally
            {
                service.Stop();
            }
        }

        // Mono's WinForms posts every await's continuation to the thread that made the first
        // control, so all forms of the run are shown on this one thread.
        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        static FormRunner()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in uiWork.GetConsumingEnumerable()) action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Shows Form1 on the UI thread, fills its boxes, clicks one button (and then, if given,
        /// another while the first run goes on) and pumps messages
        /// until the log satisfies done or the time-out passes, then half a second more so that
        /// a step that should not follow would show. Returns the log text.
        /// </summary>
        public static string Click(string url, string user, string password, string button, Func<string, bool> done, string then = null)
        {
            var run = new Task<string>(() =>
            {
                using (var form = new Form1())
                {
                    form.Show();
                    form.Controls.Find("textBoxUrl", true)[0].Text = url;
                    form.Controls.Find("textBoxUserName", true)[0].Text = user;
                    form.Controls.Find("textBoxPassword", true)[0].Text = password;
                    var textBoxLog = form.Controls.Find("textBoxLog", true)[0];
                    ((Button)form.Controls.Find(button, true)[0]).PerformClick();
                    if (then != null) ((Button)form.Controls.Find(then, true)[0]).PerformClick();
                    Pump(TimeSpan.FromSeconds(30), () => done(textBoxLog.Text));
                    Pump(TimeSpan.FromMilliseconds(500), () => false);
                    var log = textBoxLog.Text;
                    form.Close();
                    return log;
                }
            });
            uiWork.Add(() => run.RunSynchronously());
            return run.GetAwaiter().GetResult();
        }

        // Pumps messages until stop holds or the time passes.
        static void Pump(TimeSpan time, Func<bool> stop)
        {
            var watch = Stopwatch.StartNew();
            while (!stop() && watch.Elapsed < time)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
