using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MFA3;

/// <summary>
/// The program as Main joins it: Form1 on the test's thread, the worker on its own, the stand-in
/// programmer and device behind them.
/// </summary>
class App : IDisposable
{
    public readonly Form1 Form;
    private readonly CShMem m_shmem = new CShMem();
    private readonly Thread m_thread;

    public App()
    {
        CWorker worker = new CWorker(m_shmem);
        m_thread = new Thread(worker.entryPoint);
        m_thread.IsBackground = true;
        Form = new Form1(m_shmem, worker, CCatalogue.create());
        Form.Show();
        m_thread.Start();
        idle();
    }

    /// <summary>
    /// Runs the window's messages until the condition holds; fails after 60 s.
    /// </summary>
    public void until(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > 60000) throw new TimeoutException();
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Waits until the worker has served all that was posted and waits for more, and what it
    /// notified is shown.
    /// </summary>
    public void idle()
    {
        int quiet = 0;
        until(() => {
            bool waiting = slot() == null && (m_thread.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0;
            quiet = waiting ? quiet + 1 : 0;
            return quiet > 10;
        });
    }

    private object slot()
    {
        return typeof(CShMem).GetField("m_req", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_shmem);
    }

    public string status()
    {
        StatusStrip strip = (StatusStrip)field("worker_statusStrip");
        return strip.Items[1].Text;
    }

    public object field(string name)
    {
        return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    /// <summary>
    /// Clicks a menu item given by its path, such as "Device/Status".
    /// </summary>
    public void click(string path)
    {
        ToolStripItemCollection items = Form.MainMenuStrip.Items;
        ToolStripMenuItem item = null;
        foreach (string name in path.Split('/'))
        {
            item = null;
            foreach (ToolStripItem candidate in items)
            {
                if (candidate.Text.Replace("&", "") == name) item = (ToolStripMenuItem)candidate;
            }
            if (item == null) throw new ArgumentException(path);
            item.ShowDropDown();
            items = item.DropDownItems;
        }
        if (!item.Enabled) throw new InvalidOperationException(path + " is disabled");
        item.PerformClick();
        Application.DoEvents();
    }

    public void Dispose()
    {
        m_shmem.post(new CRequest(CRequest.TYPE.EXIT));
        Form.Close();
        Form.Dispose();
        m_thread.Join(10000);
    }
}
