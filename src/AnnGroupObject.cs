namespace Ellalin.Metrology.Controls.Annotations
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Represents a group of annotation objects.
	/// </summary>
	[Serializable]
	public class AnnGroupObject : AnnObject
	{
		private AnnObjectCollection objects;

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnGroupObject"/> class.
		/// </summary>
		public AnnGroupObject() 
		{
			// Every collection goes through SetObjects so the Group handlers are attached.
			SetObjects(new AnnObjectCollection());
		}

		#region Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="AnnGroupObject"/> class
		/// from the serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected AnnGroupObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// The handlers are attached again, but they do not run for the loaded objects, so
			// their Group is set in OnDeserialized, once the whole graph is loaded.
			SetObjects((AnnObjectCollection)info.GetValue("Objects", typeof(AnnObjectCollection)));
		}		

		/// <summary>
		/// Sets the <see cref="AnnObject.Group"/> of the loaded objects to this group.
		/// </summary>
		/// <param name="context"></param>
		[System.Runtime.Serialization.OnDeserialized]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			foreach (AnnObject obj in objects)
				obj.Group = this;
		}

		/// <summary>
		/// Serializes the <see cref="AnnGroupObject"/>.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Objects", objects, typeof(AnnObjectCollection));
		}

		#endregion


		private void SetObjects(AnnObjectCollection objects) 
		{
			this.objects = objects;
			
			// Adding an object sets its Group to this group; removing it sets Group back to null.
			this.objects.ItemAdded += new EventHandler<RasterCollectionEventArgs>(
				delegate (object sender, RasterCollectionEventArgs e)
				{
					(e.Object as AnnObject).Group = this;
					// A child reads its unit converter and background image from the container.
					(e.Object as AnnObject).Container = Container;
				});
			
			this.objects.ItemRemoved += new EventHandler<RasterCollectionEventArgs>(
				delegate (object sender, RasterCollectionEventArgs e) 
				{
					(e.Object as AnnObject).Group = null;
				});
		}

		/// <summary>
		/// Gets or sets the container of the group, which is handed on to every object in it.
		/// </summary>
		public override AnnContainer Container
		{
			get { return base.Container; }
			set
			{
				base.Container = value;
				foreach (AnnObject obj in objects)
					obj.Container = value;
			}
		}

		/// <summary>
		/// Gets the collection of annotation objects contained by the group.
		/// </summary>
		public virtual AnnObjectCollection Objects
		{
			get { return objects; }
		}

		/// <summary>
		/// Ungroups the group.
		/// </summary>
		public virtual void Ungroup()
		{			
			// The group transform is folded into the children first, so they keep their on-screen
			// position once they leave the group.
			ApplyTransform();
			
			// This needs the group to belong to a Container; otherwise it throws. The group itself
			// is not removed.
			int index = Container.Objects.IndexOf(this);
			while (objects.Count > 0) 
			{
				AnnObject obj = Objects[0];
				objects.RemoveAt(0);
				// Children are inserted right after the group in their original order, so the
				// drawing order is kept; removing each one first clears its Group.
				Container.Objects.Insert(++index, obj);
			}
		}

		/// <summary>
		/// Applies the <see cref="AnnObject.Transform"/> of this the group to the 
		/// constituent objects, and then sets the group <see cref="AnnObject.Transform"/> to identity.
		/// </summary>
		public void ApplyTransform()
		{						
			foreach (AnnObject obj in objects) 
			{
				Matrix xfm = obj.Transform.Clone();
				try
				{
					// With Append, the child transform is applied first and then the group
					// transform, which matches what DrawObject does.
					xfm.Multiply(Transform, MatrixOrder.Append);
					// This assumes the Transform setter clones the matrix, since xfm is disposed
					// just below.
					obj.Transform = xfm;
				}
				finally
				{
					if (xfm != null)
						xfm.Dispose();
				}
			}

			Matrix identity = new Matrix();
			try
			{
				// The identity matrix is disposed below, which is only safe if the setter clones
				// it.
				Transform = identity;
			}
			finally
			{
				if (identity != null)
					identity.Dispose();
			}
		}
		
		#region Rendering
		
		/// <summary>
		/// Gets a path that represents the shape of the <see cref="AnnGroupObject"/>.
		/// </summary>
		/// <param name="mode">Indicates the purpose of the drawing path.</param>
		public override GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
		{
			// Create a path from the union of paths in contains.
			GraphicsPath path = new GraphicsPath();
		
			foreach (AnnObject obj in objects) 
			{
				using (GraphicsPath tempPath = obj.GetGraphicsPath(mode))
				{
					// Each child path is moved by the child's own transform, but not by the group
					// transform.
					tempPath.Transform(obj.Transform);

					// StartFigure keeps each child's figures separate, so an open child path is
					// not joined to the next one.
					path.StartFigure();
					path.AddPath(tempPath, false);
				}
			}

			return path;
		}

		/// <summary>
		/// Gets a <see cref="Rectangle"/> that bounds the annotation object
		/// by constructing a path using the specified render transform.
		/// </summary>
		/// <param name="transform">The transform to use when obtaining the bounds rectangle.</param>
		public override Rectangle GetInvalidRectangleUsingTransform(Matrix transform)
		{
			Rectangle invalidRect = Rectangle.Empty;
			foreach (AnnObject obj in objects) 
			{
				using (Matrix xfm = obj.Transform.Clone())
				{
					// The child transform comes first, then the given transform.
					xfm.Multiply(transform, MatrixOrder.Append);
					// The first child's rectangle is the start, so the union does not reach (0,0).
					Rectangle childRect = obj.GetInvalidRectangleUsingTransform(xfm);
					invalidRect = invalidRect.IsEmpty ? childRect : Rectangle.Union(invalidRect, childRect);
				}
			}
			return invalidRect;
		}

		/// <summary>
		/// Draws the <see cref="AnnGroupObject"/> to the specified graphics surface
		/// using a transform matrix.
		/// </summary>
		/// <param name="g">The graphics surface on which to draw.</param>
		/// <param name="transform">The transform to use when drawing.</param>
		protected override void DrawObject(System.Drawing.Graphics g, Matrix transform)
		{
			foreach (AnnObject obj in objects) 
			{
				using (Matrix xfm = obj.Transform.Clone())
				{
					// The drawing order follows the same composition as
					// GetInvalidRectangleUsingTransform.
					xfm.Multiply(transform, MatrixOrder.Append);
					obj.Draw(g, xfm);
				}
			}
		}

		/// <summary>
		/// Draws the outlines of the objects in the group, each with its own pen, using a
		/// transform matrix.
		/// </summary>
		/// <param name="g">The graphics surface on which to draw.</param>
		/// <param name="transform">The transform to use when drawing.</param>
		protected override void DrawObjectOutline(System.Drawing.Graphics g, Matrix transform)
		{
			foreach (AnnObject obj in objects) 
			{
				using (Matrix xfm = obj.Transform.Clone())
				{
					xfm.Multiply(transform, MatrixOrder.Append);
					obj.DrawOutline(g, xfm);
				}
			}
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Creates a new <see cref="AnnObject"/> of the same type as the current instance.
		/// </summary>
		protected override AnnObject Create()
		{
			return new AnnGroupObject();
		}

		/// <summary>
		/// Creates a new <see cref="AnnGroupObject"/> object that is a copy of the current instance.
		/// </summary>
		public override object Clone()
		{
			AnnGroupObject group = base.Clone() as AnnGroupObject;
			foreach (AnnObject obj in objects) 
			{
				// Each child is deep-cloned, so the copy does not share objects with the original;
				// adding them sets their Group to the copy.
				group.Objects.Add(obj.Clone() as AnnObject);
			}

			return group;
		}

		#endregion
		
		#region Formatting

		/// <summary>
		/// Gets or sets the brush of the group. If it is not set,
		/// then it returns the first non-null brush.
		/// </summary>
		public override AnnBrush Brush
		{
			get
			{
				// Return the first non-null brush.
				foreach (AnnObject obj in objects) 
				{
					// The first child that both supports and has a brush wins, so the result
					// depends on the order of the children.
					if (obj.SupportsBrush && obj.HasBrush)
						return obj.Brush;
				}

				return null;
			}
			set
			{
				foreach (AnnObject obj in objects) 
				{
					// Children that do not support a brush are skipped. All children that do are
					// given the same instance.
					if (obj.SupportsBrush)
						obj.Brush = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the group supports a brush.
		/// If even one of the contained objects supports a brush, 
		/// then this property returns true.
		/// </summary>
		public override bool SupportsBrush
		{
			get
			{
				// An empty group supports nothing, so this returns false.
				foreach (AnnObject obj in objects) 
				{
					if (obj.SupportsBrush)
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the brush has been set for the group.
		/// </summary>
		public override bool HasBrush
		{
			// This depends on the Brush getter, so it is true when any child has a brush.
			get { return !(Brush == null); }
		}

		/// <summary>
		/// Gets or sets the pen of the group. If it is not set,
		/// then it returns the first non-null pen.
		/// </summary>
		public override AnnPen Pen
		{
			get
			{
				// Return the first non-null pen.
				foreach (AnnObject obj in objects) 
				{
					// The first child in order that has a pen wins.
					if (obj.SupportsPen && obj.HasPen)
						return obj.Pen;
				}

				return null;
			}
			set
			{
				foreach (AnnObject obj in objects) 
				{
					// The same AnnPen instance is shared by every child that supports a pen.
					if (obj.SupportsPen)
						obj.Pen = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the group supports a pen.
		/// If even one of the contained objects supports a pen, 
		/// then this property returns true.
		/// </summary>
		public override bool SupportsPen
		{
			get
			{
				foreach (AnnObject obj in objects) 
				{
					if (obj.SupportsPen)
						return true;
				}

				return false;
			}
		}		

		/// <summary>
		/// Gets a value indicating whether the pen has been set for the group.
		/// </summary>
		public override bool HasPen
		{
			get { return !(Pen == null); }
		}

		/// <summary>
		/// Gets or sets the font of the group. If it is not set,
		/// then it returns the first non-null font.
		/// </summary>
		public override AnnFont Font
		{
			get
			{
				// Return the first non-null font.
				foreach (AnnObject obj in objects) 
				{
					// The first child in order that has a font wins; an empty group returns null.
					if (obj.SupportsFont && obj.HasFont)
						return obj.Font;
				}

				return null;
			}
			set
			{
				foreach (AnnObject obj in objects) 
				{
					if (obj.SupportsFont)
						obj.Font = value;
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the group supports a font.
		/// If even one of the contained objects supports a font, 
		/// then this property returns true.
		/// </summary>
		public override bool SupportsFont
		{
			get
			{
				foreach (AnnObject obj in objects) 
				{
					if (obj.SupportsFont)
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the font has been set for the group.
		/// </summary>
		public override bool HasFont
		{
			get { return !(Font == null); }
		}

		#endregion

		#region Disposing

		/// <summary>
		/// Called by the public <see cref="AnnObject.Dispose()"/> method and the <see cref="Finalize"/> method
		/// to perform the actual work.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Disposing the collection is expected to dispose the children too.
				objects.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
