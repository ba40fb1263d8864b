using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeLio.Tests
{
    /// <summary>
    /// Shows Form1 on its own STA thread, fills its boxes, clicks one button and pumps messages
    /// until the log satisfies done or the time-out passes. Returns the log text.
    /// </summary>
    static class FormRunner
    {
        public static string Click(string url, string user, string password, string button, Func<string, bool> done)
        {
            string log = null;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new Form1())
                    {
                        form.Show();
                        form.Controls.Find("textBoxUrl", true)[0].Text = url;
                        form.Controls.Find("textBoxUserName", true)[0].Text = user;
                        form.Controls.Find("textBoxPassword", true)[0].Text = password;
                        var textBoxLog = form.Controls.Find("textBoxLog", true)[0];
                        ((Button)form.Controls.Find(button, true)[0]).PerformClick();
                        var watch = Stopwatch.StartNew();
                        while (!done(textBoxLog.Text) && watch.Elapsed < TimeSpan.FromSeconds(30))
                        {
                            Application.DoEvents();
                            Thread.Sleep(10);
                        }
                        log = textBoxLog.Text;
                        form.Close();
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw error;
            return log;
        }
    }
}
