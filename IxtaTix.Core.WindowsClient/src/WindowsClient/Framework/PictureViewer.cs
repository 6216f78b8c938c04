/*
 * Shows a bound list of PictureInfo objects as owner-drawn 130x130 tiles, with each thumbnail
 * painted over an outline whose color follows selection and hover. A BindingSource feeds the view:
 * its ListChanged events are mirrored index for index into Items, and selecting a tile moves the
 * source's Position. Each loaded item is queued, and a BackgroundWorker takes one item per run,
 * generates its thumbnail and repaints. When a run completes, the worker is restarted while the
 * queue still holds items. Setting HighlightImage marks the tile whose ImageInstance matches it
 * with a gradient and a "Current Photo" caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.WindowsClient.Framework
{

	public class PictureViewer : System.Windows.Forms.ListView
	{
		#region PictureViewer Properties

		/// <summary>
		/// Items are kept at the same indexes as this source, so OnDrawItem and
		/// OnSelectedIndexChanged can use a ListView index directly as a source index.
		/// </summary>
		private BindingSource dataSource;
		public ImageInstance HighlightImage
		{
			get { return hightlightImage; }
			set
			{
				hightlightImage = value;
				// Repaints straight away so the gradient and caption move to the new matching
				// tile.
				Refresh();
			}
		}
		private ImageInstance hightlightImage;

		public BindingSource DataSource
		{
			get { return dataSource; }
			// The old source's handlers are removed first so it stops pushing changes here; the
			// new value must not be null, because RefreshData and the subscriptions dereference
			// it.
			set
			{
				if (dataSource != null)
				{
					dataSource.ListChanged -= new ListChangedEventHandler(dataSource_ListChanged);
					dataSource.DataSourceChanged -= new EventHandler(dataSource_DataSourceChanged);
				}
				dataSource = value;
				RefreshData();
				dataSource.ListChanged += new ListChangedEventHandler(dataSource_ListChanged);
				dataSource.DataSourceChanged += new EventHandler(dataSource_DataSourceChanged);
			}
		}

		private void dataSource_DataSourceChanged(object sender, EventArgs e)
		{
			RefreshData();
		}

		#endregion
		#region Loading List Data

		public void RefreshData()
		{
			Items.Clear();
			// Every list entry must be a PictureInfo, or the foreach cast throws; the file name is
			// used as both item key and text.
			foreach (PictureInfo data in dataSource.List)
			{
				ListViewItem item = Items.Add(data.FileName, data.FileName);
				item.Tag = data;
				AddItemToQueue(data);
			}
		}

		private void dataSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				PictureInfo pi = dataSource[e.NewIndex] as PictureInfo;


				ListViewItem item = new ListViewItem(pi.FileName);
				item.Tag = pi;
				// Inserting at NewIndex rather than appending keeps ListView indexes in step with
				// source indexes; change types other than add, delete and reset are not handled
				// here.
				Items.Insert(e.NewIndex, item);
				AddItemToQueue(pi);
			}
			else if (e.ListChangedType == ListChangedType.ItemDeleted)
			{
				Items.RemoveAt(e.NewIndex);
			}
			else if (e.ListChangedType == ListChangedType.Reset)
			{
				RefreshData();
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (SelectedItems.Count > 0)
			{
				// Pushes the selection back into the source's currency, so other controls bound to
				// the same BindingSource follow the view.
				dataSource.Position = SelectedItems[0].Index;
			}
			Refresh();
		}
		#endregion
		#region Painting item

		public PictureViewer()
		{
			InitializeComponent();
			View = View.Tile;
			TileSize = new Size(130, 130);
			// OwnerDraw makes OnDrawItem paint every tile, in place of the default tile drawing.
			OwnerDraw = true;
			ShowItemToolTips = false;
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
			// The worker is static, so these handlers join those of any other PictureViewer
			// instance; Dispose removes them again.
			queueProcessor.DoWork +=
			new DoWorkEventHandler(GenerateImages);
			queueProcessor.ProgressChanged +=
				new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
			queueProcessor.RunWorkerCompleted +=
			new RunWorkerCompletedEventHandler(queueProcessor_RunWorkerCompleted);
			queueProcessor.WorkerReportsProgress = true;

		}


		/// <summary>
		/// Tile indexes listed here get the same Gainsboro outline as a tile under the mouse.
		/// </summary>
		List<int> featurePhotos = new List<int>();
		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{

			if (e == null) throw new ArgumentNullException("e");

			// Skips indexes the source no longer holds, which can happen while Items and the
			// source are out of step.
			if (e.ItemIndex >= dataSource.Count)
				return;

			// Get color for background and border
			Color color = Color.White;

			PictureInfo pi = dataSource[e.ItemIndex] as PictureInfo;
			String label = String.Empty;
			if (hightlightImage != null && hightlightImage == pi.ImageInstance)
			{
				label = "Current Photo";
			}
			// Outline color priority: selected uses the system highlight, hovered or featured uses
			// Gainsboro, anything else blends into BackColor.
			if (e.Item.Selected)
				color = SystemColors.Highlight;
			else if (e.Item.Bounds.Contains(PointToClient(Cursor.Position)) ||
				 featurePhotos.Contains(e.ItemIndex))
				color = Color.Gainsboro;
			else
				color = BackColor;

			if (!String.IsNullOrEmpty(label))
			{
				Int32 x = e.Bounds.X;
				Int32 y = e.Bounds.Y;
				Int32 width = e.Bounds.Width - 1;
				Rectangle bounds = e.Bounds;
				using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(x, y, width, bounds.Height - 1), Color.CornflowerBlue, Color.White, LinearGradientMode.ForwardDiagonal))
					e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));

			}

			// A selected tile gets a 3-pixel outline and any other a 1-pixel one; width and height
			// shrink by 1 so the right and bottom edges stay inside the tile.
			using (Pen pen = new Pen(color, e.Item.Selected ? 3 : 1))
				e.Graphics.DrawRectangle(pen, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));

			// Get item image
			Image image = pi.Thumbnail;
			// Centers the thumbnail horizontally, 4 pixels below the top edge: a 100-pixel-wide
			// thumbnail in a 130-pixel tile starts 15 pixels in.
			Int32 imageX = e.Bounds.X + ((e.Bounds.Width - image.Width) / 2);
			Int32 imageY = 4 + e.Bounds.Y;

			e.Graphics.DrawImage(image, new Rectangle(imageX, imageY, image.Width, image.Height),
			   new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);

			using (StringFormat p = new StringFormat())
			{
				p.Alignment = StringAlignment.Center;
				p.LineAlignment = StringAlignment.Near;
				p.Trimming = StringTrimming.EllipsisCharacter;
				p.FormatFlags = StringFormatFlags.NoWrap;

				// A 28-pixel band ending 4 pixels above the tile's bottom; the file name is drawn
				// at its top and the highlight caption at its bottom.
				Rectangle itemBounds = new Rectangle(e.Item.Bounds.X, (e.Item.Bounds.Bottom) - 32, e.Item.Bounds.Width, 28);
				using (SolidBrush fontBrush = new SolidBrush(ForeColor))
					e.Graphics.DrawString(e.Item.Text, Font, fontBrush, itemBounds, p);

				p.Alignment = System.Drawing.StringAlignment.Center;
				p.LineAlignment = System.Drawing.StringAlignment.Far;
				using (SolidBrush fontBrush = new SolidBrush(Color.DarkBlue))
					e.Graphics.DrawString(label, this.Font, fontBrush, itemBounds, p);
			}
		}

		public void AddItemToQueue(PictureInfo item)
		{
			lock (processingQueue)
			{
				if (!processingQueue.Contains(item))
					processingQueue.Enqueue(item);
			}
			// Starts the worker only when it is idle; if it is busy, RunWorkerCompleted restarts
			// it later for the newly queued item.
			if (!queueProcessor.IsBusy && processingQueue.Count >= 0)
				queueProcessor.RunWorkerAsync();
		}

		private void GenerateImages(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker w = sender as BackgroundWorker;
			PictureInfo pi;
			// Each run dequeues only one item under the lock; the remaining items are handled by
			// the restarts in queueProcessor_RunWorkerCompleted.
			lock (processingQueue)
			{
				if (processingQueue.Count != 0)
					pi = processingQueue.Dequeue() as PictureInfo;
				else
					return;
			}
			
			if (!pi.ThumbnailGenerated)
			{
				pi.GenerateImage();
				// Reporting progress raises ProgressChanged, whose handler repaints so the new
				// thumbnail shows.
				w.ReportProgress(1);
			}

		}
		private void queueProcessor_RunWorkerCompleted(object sender,
			RunWorkerCompletedEventArgs e)
		{
			// Keeps the one-item-per-run loop going until the queue is empty.
			if (processingQueue.Count > 0 && !queueProcessor.IsBusy)
				queueProcessor.RunWorkerAsync();
		}

		private void backgroundWorker_ProgressChanged(object sender,
				ProgressChangedEventArgs e)
		{
			this.Refresh();
		}

		private static BackgroundWorker queueProcessor = new BackgroundWorker();


		/// <summary>
		/// Shared between the caller of AddItemToQueue and the worker, so every dequeue and every
		/// contains-then-enqueue runs under a lock on it.
		/// </summary>
		private System.Collections.Queue processingQueue = new System.Collections.Queue();

		#endregion
		#region IDisposable pattern implementation

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Deregister event handler
			queueProcessor.DoWork -= new DoWorkEventHandler(GenerateImages);
			// Removing the handlers from the static worker stops it from calling into, or keeping
			// a reference to, this disposed control.
			queueProcessor.ProgressChanged -= new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
			queueProcessor.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(queueProcessor_RunWorkerCompleted);

			base.Dispose(disposing);
		}

		#endregion
		#region Designer

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			SuspendLayout();
			Activation = ItemActivation.OneClick;
			ResumeLayout(false);
		}

		#endregion

	}

}
