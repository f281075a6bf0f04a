using System;
using System.Threading;
using System.Windows.Forms;

namespace MFA3
{
	public static class Program
	{
		/// <summary>
		/// Starts the worker with the main window, and ends it when the window closes.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			CShMem shmem = new CShMem();
			CWorker worker = new CWorker(shmem);
			Thread thread = new Thread(new ThreadStart(worker.entryPoint));
			thread.IsBackground = true;
			Form1 form = new Form1(shmem, worker, CCatalogue.create());
			// The worker notifies the window at once, so it starts once the window can take it.
			form.Load += delegate { thread.Start(); };
			Application.Run(form);
			shmem.post(new CRequest(CRequest.TYPE.EXIT));
		}
	}
}
