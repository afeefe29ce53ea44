using System;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;

namespace Ellalin.Metrology.Controls.Annotations
{
	[Serializable]
	public class AnnLineObject : AnnObject
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public AnnLineObject() : base(true, false, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of this class with serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected AnnLineObject(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The "StartPoint" and "EndPoint" keys must match those written in GetObjectData.
			startPoint = (AnnPoint) info.GetValue("StartPoint", typeof(AnnPoint));
			endPoint = (AnnPoint) info.GetValue("EndPoint", typeof(AnnPoint));
		}
		#endregion
		#region Public methods

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("StartPoint", startPoint, typeof(AnnPoint));
			info.AddValue("EndPoint", endPoint, typeof(AnnPoint));
		}

		#endregion

		#region Public properties

		private AnnPoint startPoint;
		/// <summary>
		/// Gets or sets the start point.
		/// </summary>
		public AnnPoint StartPoint
		{
			get{ return startPoint; }
			set{ startPoint = value; }
		}

		private AnnPoint endPoint;
		/// <summary>
		/// Gets or sets the end point.
		/// </summary>
		public AnnPoint EndPoint
		{
			get{ return endPoint; }
			set{ endPoint = value; }
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <returns></returns>
		protected override AnnObject Create()
		{
			return new AnnLineObject();
		}

		#endregion

		#region Public methods

		public override GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = new GraphicsPath();
			// Both ends must be set before a path is requested; the constructor leaves them null.
			AnnPoint start = startPoint.ConvertTo(UnitConverter, AnnUnit.Pixel);
			AnnPoint end = endPoint.ConvertTo(UnitConverter, AnnUnit.Pixel);
			gp.AddLine(start.ToPointF(), end.ToPointF());
			return gp;
		}
		#endregion
		#region Public methods

		public override object Clone()
		{
			AnnLineObject lineObject = base.Clone() as AnnLineObject;
			// The clone keeps references to the same AnnPoint instances rather than copies.
			lineObject.startPoint = this.startPoint;
			lineObject.endPoint = this.endPoint;
			return lineObject;
		}

		#endregion
	}
}
