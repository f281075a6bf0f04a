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
    /// Answers each message box that the code opens with the given button, and lists their
    /// captions; a file dialog gets the file name given and is accepted, or cancelled on Cancel.
    /// </summary>
    public static List<string> answer(DialogResult result, string file = null)
    {
        List<string> captions = new List<string>();
        if (s_timer != null) s_timer.Dispose();
        s_timer = new Timer();
        s_timer.Interval = 50;
        s_timer.Tick += (s, e) => {
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (!form.Modal || form.DialogResult != DialogResult.None || !form.Visible) continue;
                captions.Add(form.Text);
                if (form.GetType().Name == "DialogForm")
                {
                    find<ComboBox>(form, cb => cb.DropDownStyle == ComboBoxStyle.DropDown && cb.GetType() == typeof(ComboBox)).Text = file;
                    find<Button>(form, b => (result == DialogResult.Cancel) ? b.Text == "Cancel" : b.Text == "Open" || b.Text == "Save").PerformClick();
                }
                else
                {
                    form.DialogResult = result;
                }
            }
        };
        s_timer.Start();
        return captions;
    }

    private static T find<T>(Control parent, Func<T, bool> match) where T : Control
    {
        foreach (Control control in parent.Controls)
        {
            if (control is T && control.Visible && match((T)control)) return (T)control;
            T found = find<T>(control, match);
            if (found != null) return found;
        }
        return null;
    }

    private static Timer s_timer;
}
