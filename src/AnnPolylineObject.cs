using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
	[Serializable]
	public class AnnPolylineObject : AnnObject
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AnnPolylineObject class 
		/// with default settings.
		/// </summary>
		public AnnPolylineObject() : base()
		{
			points = new AnnPointCollection();
		}

		/// <summary>
		/// Initializes a new instance of the AnnPolylineObject class 
		/// with serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected AnnPolylineObject(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Rebuilds the vertex list from the "Points" entry written by GetObjectData; the key
			// names on the two sides must match.
			this.points = (AnnPointCollection) info.GetValue("Points", typeof(AnnPointCollection));
		}

		#endregion
		#region Public methods

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("Points", this.points, typeof(AnnPointCollection));
		}

		#endregion

		#region Public properties

		private AnnPointCollection points = null;
		/// <summary>
		/// Gets a collection of vertices that define this polyline.
		/// </summary>
		public virtual AnnPointCollection Points
		{
			get{ return points; }
		}

		/// <summary>
		/// Gets the vertices as an array of PointF.
		/// </summary>
		/// <returns></returns>
		public virtual PointF[] ToPointF()
		{
			PointF[] points = new PointF[this.points.Count];
			for(int i = 0; i < this.points.Count; i ++){
				// Vertices may be stored in any unit; each is converted to pixels with this
				// object's converter.
				points[i] = this.points[i].ConvertTo(UnitConverter, AnnUnit.Pixel).ToPointF();
			}
			return points;
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Gets the graphics path that defines the AnnObject.
		/// </summary>
		/// <param name="mode">Determines the GraphicsPath</param>
		/// <returns></returns>
		/// <remarks>Derived classes must consider that the
		/// Unit property may return Millimeter or a different
		/// unit than Pixel.</remarks>
		public override System.Drawing.Drawing2D.GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = new GraphicsPath();
			PointF[] points = ToPointF();
			// An empty polyline gives an empty path rather than a call to AddLines with no points.
			if(points.Length > 0){
				gp.AddLines(points);
			}
			return gp;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <returns></returns>
		protected override AnnObject Create()
		{
			return new AnnPolylineObject();
		}

		#endregion
		#region Public methods

		public override object Clone()
		{
			// base.Clone is expected to build the copy through Create, which starts with an empty
			// point list; the same AnnPoint instances are added, not copies.
			AnnPolylineObject polylineObject = base.Clone() as AnnPolylineObject;
			foreach(AnnPoint point in this.Points){
				polylineObject.points.Add(point);
			}
			return polylineObject;
		}
		#endregion
	}
}
