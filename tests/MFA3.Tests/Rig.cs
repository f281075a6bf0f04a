using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Runs requests through the worker on the test's thread, as the program's worker thread does,
/// and keeps what the worker notifies.
/// </summary>
class Rig
{
    public readonly List<CNotifyMsg> Messages = new List<CNotifyMsg>();
    public readonly CWorker Worker;
    private readonly CShMem m_shmem = new CShMem();

    public Rig()
    {
        Worker = new CWorker(m_shmem);
        Worker.subscribe(msg => Messages.Add(msg));
    }

    /// <summary>
    /// Posts the requests then EXIT, and serves them until EXIT.
    /// </summary>
    public List<CNotifyMsg> run(params CRequest[] requests)
    {
        List<CRequest> chain = new List<CRequest>(requests);
        chain.Add(new CRequest(CRequest.TYPE.EXIT));
        Messages.Clear();
        m_shmem.post(new CRequest(chain.ToArray()));
        Worker.entryPoint();
        return Messages;
    }

    public CNotifyMsg last(CNotifyMsg.TYPE type)
    {
        return Messages.FindLast(msg => msg.type == type);
    }

    /// <summary>
    /// Answers each message box that the code opens on this thread with the given button, and
    /// lists their captions.
    /// </summary>
    public static List<string> answer(DialogResult result)
    {
        List<string> captions = new List<string>();
        if (s_timer != null) s_timer.Dispose();
        s_timer = new Timer();
        s_timer.Interval = 50;
        s_timer.Tick += (s, e) => {
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (form.Modal && form.DialogResult == DialogResult.None)
                {
                    captions.Add(form.Text);
                    form.DialogResult = result;
                }
            }
        };
        s_timer.Start();
        return captions;
    }

    private static Timer s_timer;
}
