using System;
using System.ComponentModel;
using System.Threading;

namespace IxtaTix.ObjectModel.Framework
{
	/// <summary>
	/// This class is a special "back ground worker" that is abortable.
	/// </summary>
	public class AbortableBackgroundWorker : BackgroundWorker
	{
		/// <summary>
		/// Working thread instance
		/// </summary>
		private Thread workerThread;

		// Overrides the BackgroundWorker OnDoWork method.
		protected override void OnDoWork(DoWorkEventArgs e)
		{
			// Kept so Abort can interrupt the thread that is running the work.
			workerThread = Thread.CurrentThread;
			try
			{
				base.OnDoWork( e );
			}
			catch ( ThreadInterruptedException )
			{
				// Interrupt lands only when the thread blocks, sleeps or waits. Setting Cancel
				// makes RunWorkerCompleted report Cancelled instead of an error.
				e.Cancel = true;
			}
			catch ( OperationCanceledException )
			{
				e.Cancel = true;
			}
			catch
			{
				throw;
			}
			finally
			{
				workerThread = null;
			}
		}

		/// <summary>
		/// If the thread is interrupted we Abort the task immediately.
		/// </summary>
		public void Abort()
		{
			if ( workerThread != null )
			{
				// The interrupt takes effect at the worker's next blocking call, not immediately.
				workerThread.Interrupt();
				workerThread = null;
			}
		}
	}
}
