namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Represents a container of annotation objects.
	/// </summary>
	public class AnnContainer : IDisposable
	{
		#region Private fields

		/// <summary>
		/// Membership in this collection decides each object's Container; the handlers below keep
		/// it up to date.
		/// </summary>
		private AnnObjectCollection objects = new AnnObjectCollection();
		private Matrix transform = new Matrix();
		private AnnRectangle bounds;
		private AnnUnitConverter converter;
		private string name = "(no name)";
		private bool visible = true;
		private Image backgroundImage;
		private bool drawImageBackground;
		private bool redrawOutlines;
		private bool drawObjectEventsEnabled = true;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnContainer"/> class.
		/// </summary>
		public AnnContainer()
		{
			// Adding an object sets its Container to this container, so an object is drawn and
			// hit-tested relative to its last owner.
			objects.ItemAdded += new EventHandler<RasterCollectionEventArgs>(
				delegate(object sender, RasterCollectionEventArgs e)
				{
					(e.Object as AnnObject).Container = this;
				});

			// Removing an object clears its Container back to null.
			objects.ItemRemoved += new EventHandler<RasterCollectionEventArgs>(
				delegate(object sender, RasterCollectionEventArgs e)
				{
					(e.Object as AnnObject).Container = null;
				});
		}

		#endregion

		#region Public properties
		
		/// <summary>
		/// Gets the collection of annotation objects contained by the container.
		/// </summary>
		public AnnObjectCollection Objects
		{
			get { return objects; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Transform"/> that is applied to the
		/// annotation objects contained by the annotation container.
		/// </summary>
		public Matrix Transform
		{
			get { return transform; }
			set 
			{
				// The setter keeps a clone, so the caller still owns and must dispose the matrix
				// it passed in. A null value throws after the old matrix has already been
				// disposed.
				transform.Dispose();
				transform = value.Clone();
			}
		}
		
		/// <summary>
		/// Gets or sets the bounds of the container 
		/// relative to the document object space.
		/// </summary>
		public AnnRectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		/// <summary>
		/// Gets the invalid rectangle of the container.
		/// </summary>
		public Rectangle InvalidRectangle
		{
			// Bounds are used without unit conversion, so this is in pixels only when Bounds is in
			// pixels.
			get { return Rectangle.Round(bounds.ToRectangleF()); }
		}

		/// <summary>
		/// Gets or sets the <see cref="AnnUnitConverter"/> used for <see cref="AnnUnit.Render"/> conversions.
		/// <para>
		/// You must provide an annotation unit converter or all unit conversions for AnnUnit.Render will fail.
		/// </para>
		/// </summary>
		public AnnUnitConverter UnitConverter
		{
			get { return converter; }
			set { converter = value; }
		}

		/// <summary>
		/// Gets or sets the name of the container. The default name is "(no name)".
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the container is visible.
		/// The default value is true.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// Gets or sets the background image of the container.
		/// </summary>
		public Image BackgroundImage
		{
			get { return backgroundImage; }
			set
			{
				// The new image is cloned before the old one is disposed, so the same instance can
				// be assigned again.
				Image old = backgroundImage;
				if (value == null)
					backgroundImage = null;
				else
					backgroundImage = value.Clone() as Image;

				if (old != null)
					old.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the background image should be drawn.
		/// </summary>
		public bool DrawImageBackground
		{
			get { return drawImageBackground; }
			set { drawImageBackground = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether outlines are redrawn over
		/// objects. This is useful for drawing outlines over a filled object. 
		/// </summary>
		public bool RedrawOutlines
		{
			get { return redrawOutlines; }
			set { redrawOutlines = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Draws the container to a graphics surface using the current
		/// <see cref="Transform"/> matrix.		
		/// </summary>
		/// <param name="g">The graphics surface to draw.</param>
		public void Draw(Graphics g)
		{
			// Bail if the container is not visible.
			if (!visible)
				return;

			// Save the graphics state.
			GraphicsState state = g.Save();

			// Set the clip region to the bounds of the container.
			AnnTransformer xfm = new AnnTransformer(UnitConverter, transform);
			// The clip covers the bounds after the container transform, converted to pixels. The
			// previous clip is replaced, not intersected, and g.Restore later brings it back.
			using (Region clip = new Region(xfm.RectangleToPhysical(Bounds).ConvertTo(UnitConverter, AnnUnit.Pixel).ToRectangleF()))
				g.Clip = clip;

			// Draw the DrawingObjects event.
			AnnPaintEventArgs e = new AnnPaintEventArgs(g);
			// Handlers run after the clip is set, so what they paint is clipped to the container
			// bounds too.
			OnBeforeDrawingObjects(e);
			
			// Draw each object.		
			foreach (AnnObject obj in objects)
			{
				// The drawing order is the collection order, so later objects paint over earlier
				// ones; HitTest uses the same order.
				obj.Draw(g);
			}

			// Redraw the outlines.
			if (redrawOutlines)
			{
				foreach (AnnObject obj in objects)
				{
					// Outlines are drawn in a second pass, after all fills, so no fill can cover
					// them.
					obj.DrawOutline(g);
				}
			}

			// Draw the DrawnObjects event.
			OnAfterDrawingObjects(e);
			
			// Restore the graphics state.
			g.Restore(state);
		}

		#region DrawObject events

		/// <summary>
		/// Defines an event handler for the annotation <see cref="DrawingObjects"/> event.
		/// </summary>
		public event EventHandler<AnnPaintEventArgs> DrawingObjects;

		/// <summary>
		/// Raises the <see cref="DrawingObjects"/> event.
		/// </summary>
		/// <param name="e">A <see cref="AnnPaintEventArgs"/> that contains the event data.</param>
		protected virtual void OnBeforeDrawingObjects(AnnPaintEventArgs e)
		{
			// DisableDrawObjectEvents turns this off for good; nothing in this class turns it back
			// on.
			if (drawObjectEventsEnabled && DrawingObjects != null)
				DrawingObjects(this, e);
		}

		/// <summary>
		/// Defines an event handler for the annotation <see cref="DrawnObjects"/> event.
		/// </summary>
		public event EventHandler<AnnPaintEventArgs> DrawnObjects;

		/// <summary>
		/// Raises the <see cref="DrawnObjects"/> event.
		/// </summary>
		/// <param name="e">A <see cref="AnnPaintEventArgs"/> that contains the event data.</param>
		protected virtual void OnAfterDrawingObjects(AnnPaintEventArgs e)
		{
			if (drawObjectEventsEnabled && DrawnObjects != null)
				DrawnObjects(this, e);
		}

		#endregion

		// Returns the top-most object under a point. If objects overlap, the test
		// point may lie within more than one object, however only the top-most object
		// is returned. Returns null if there are no objects at the test point.
		/// <summary>
		/// Tests the <see cref="AnnObject"/> items of the container to find the top-most one at the specified point.
		/// </summary>
		/// <param name="testPoint">A point to test in document object space. The point must be contained in the bounds of the object.</param>
		/// <param name="buffer">The buffer, in pixels, to add to either side of the object's outline. 
		/// To ensure accurate hit testing, the buffer is constrained to lie in the range 
		/// [<see cref="AnnObject.MinimumHitTestBufferWidth"/>...<see cref="AnnObject.MaximumHitTestBufferWidth"/>].</param>
		/// <param name="testBounds">If true, then the bounds are tested, else the outline is tested.</param>
		public virtual AnnObject HitTest(AnnPoint testPoint, int buffer, bool testBounds)
		{
			AnnObject tested = null;

			// Find the top-most object at the test point.
			foreach (AnnObject obj in objects)
			{
				// Every object is tested and the last hit is kept; objects later in the list are
				// drawn on top, so the last hit is the top-most one.
				object result = obj.HitTest(testPoint, buffer, testBounds);
				if (result != null)
				{
					tested = obj;
				}
			}			

			return tested;
		}

		/// <summary>
		/// After being called, this method prevents DrawObject events from firing.
		/// </summary>
		public virtual void DisableDrawObjectEvents()
		{
			// This cannot be undone; nothing here sets the flag back to true.
			drawObjectEventsEnabled = false;
		}

		/// <summary>
		/// Tests whether the <see cref="DrawingObjects"/> and <see cref="DrawnObjects"/>
		/// events are enabled for this annotation container. The default value is true.
		/// </summary>
		public bool DrawObjectEventsEnabled
		{
			get { return drawObjectEventsEnabled; }
		}
		
		#endregion

		#region IDisposable members

		/// <summary>
		/// Releases all resources used by the <see cref="AnnContainer"/> class.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called by the public <see cref="Dispose()"/> method and the <see cref="Finalize"/> method
		/// to perform the actual work.
		/// </summary>
		/// <param name="disposing">Indicates whether the method was called by the public
		/// <see cref="Dispose()"/> method. This parameter is false when called by the
		/// `<see cref="Finalize"/> method.</param>
		protected virtual void Dispose(bool disposing)
		{
			// On the finalizer path the managed members may already be finalized, so they are not
			// touched.
			if (!disposing)
				return;

			if (transform != null)
				transform.Dispose();
			// Disposing the collection is expected to dispose the objects it contains.
			if (objects != null)
				objects.Dispose();
			if (backgroundImage != null)
			{
				backgroundImage.Dispose();
				backgroundImage = null;
			}
		}

		/// <summary>
		/// Allows the <see cref="AnnContainer"/> class to perform necessary 
		/// clean-up operations immediately prior to garbage collection.
		/// </summary>
		~AnnContainer()
		{
			Dispose(false);
		}

		#endregion
	}
}
