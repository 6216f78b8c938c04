using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Framework
{
	/// <summary>
	/// This class provides a very simple queue for handling asynchronous background working.
	/// </summary>
	public class BackgroundWorkQueue : Queue<BackgroundWorkQueue.BackgroundWorkItem>
	{
		/// <summary>
		/// Cancels the currently executing work and clears the worker queue
		/// </summary>
		public void CancelWork()
		{
			// Clearing first leaves nothing for the cancelled item's completion handler to
			// dequeue, so no further work starts.
			if ( Count > 0 )
				currentItem = Peek();
			Clear();
			if ( currentItem != null && currentItem.IsBusy )
				currentItem.CancelAsync();
		}

		public void QueueWorker( object item, Action<object, DoWorkEventArgs> action, Action<object, RunWorkerCompletedEventArgs> actionComplete, Action<object, ProgressChangedEventArgs> progressChange )
		{
			using ( currentItem = new BackgroundWorkItem( item ) )
			{
				currentItem.WorkerReportsProgress = true;
				currentItem.WorkerSupportsCancellation = true;
				currentItem.ProgressChanged += ( sender, args ) =>
				{
					if ( progressChange != null )
						progressChange( sender, args );
				};

				currentItem.DoWork += ( sender, args ) =>
				{
					action( sender, args );
				};

				currentItem.RunWorkerCompleted += ( sender, args ) =>
				{
					if ( actionComplete != null )
						actionComplete( sender, args );

					// Each completion starts the next queued item, so items run one after another
					// in the order queued.
					if ( Count > 0 && ReferenceEquals( Peek(), sender ) )
					{
						Dequeue();
						if ( Count > 0 )
						{
							var bg = Peek();
							// The item passed to QueueWorker reaches the action as
							// DoWorkEventArgs.Argument.
							bg.RunWorkerAsync( bg.Argument );
						}
					}
				};

				Enqueue( currentItem );
				// Count is 1 only when the queue was empty before this Enqueue, so the new item
				// starts at once. Otherwise a completion handler starts it later.
				if ( Count == 1 )
				{
					var bg = Peek();
					bg.RunWorkerAsync( bg.Argument );
				}
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1034: Microsoft.Design : Change BackgroundWorkQueue.BackgroundWorkItem to not be nested. Move type outside of the enclosing type to fix this size violation." )]
		public class BackgroundWorkItem : AbortableBackgroundWorker
		{
			public BackgroundWorkItem( object argument )
			{
				Argument = argument;
			}

			public object Argument { get; private set; }
		}

		private BackgroundWorkItem currentItem;
	}
}
