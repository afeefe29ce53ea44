/*
 * A line annotation that measures itself. It adds perpendicular gauge bars at both ends, tick
 * marks along the line and a text label giving the length in a chosen unit and precision. The path
 * geometry comes from the endpoints in pixels, while the label value is measured after applying
 * the object's Transform. The label rectangle sits just past the rightmost end, and the same
 * rectangle serves drawing, hit testing and the invalid area. Every setting goes through
 * serialization and Clone.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Controls.Annotations
{
    [Serializable()]
    public class AnnRulerObject : AnnLineObject
    {
        /// <summary>
        /// Number of decimals in the label, used as the "F" format precision.
        /// </summary>
        private int     precision;
        private bool    showGauge;
        private bool    showTickMarks;
        private bool    showLength;
        /// <summary>
        /// Unit of the label value; Pixel is shown as "pixels" and the other units by their enum
        /// name.
        /// </summary>
        private AnnUnit measurementUnit;
        /// <summary>
        /// Full length of a large tick; the path uses half on each side of the line.
        /// </summary>
        private AnnLength tickMarksLength;
        /// <summary>
        /// The bar extends this far on each side of an endpoint, so the bar is twice this length in
        /// all.
        /// </summary>
        private AnnLength gaugeLength;
        
        public AnnRulerObject()
        {
            this.precision = 2;
            this.showGauge = true;
            this.showTickMarks = true;
            this.showLength = true;
            this.measurementUnit = AnnUnit.Pixel;

            this.tickMarksLength = new AnnLength( 10.0f , AnnUnit.Pixel );
            this.gaugeLength = new AnnLength( 10.0f , AnnUnit.Pixel );
            // The length label is drawn and measured with this font.
            this.Font = new AnnFont( FontFamily.GenericSansSerif , new AnnLength( 10.0f , AnnUnit.Point ) , FontStyle.Regular );
        }

        /// <summary>
        /// Reads the same keys GetObjectData writes; a renamed key on either side breaks loading.
        /// </summary>
        protected AnnRulerObject( SerializationInfo info , StreamingContext context )
            : base( info , context )
        {
            this.precision = ( int )info.GetValue( "Precision" , typeof( int ) );
            this.showGauge = ( bool )info.GetValue( "ShowGauge" , typeof( bool ) );
            this.showTickMarks = ( bool )info.GetValue( "ShowTickMarks" , typeof( bool ) );
            this.showLength= (bool) info.GetValue("ShowLength", typeof (bool));
            this.measurementUnit = ( AnnUnit )info.GetValue( "MeasurementUnit" , typeof( AnnUnit ) );
            this.tickMarksLength = ( AnnLength )info.GetValue( "TickMarksLength" , typeof( AnnLength ) );
            this.gaugeLength = ( AnnLength )info.GetValue( "GaugeLength" , typeof( AnnLength ) );
        }

        /// <summary>
        /// The base data is written first, then each ruler setting under a fixed key.
        /// </summary>
        public override void GetObjectData( SerializationInfo info , StreamingContext context )
        {
            base.GetObjectData( info , context );
            info.AddValue( "Precision" , this.precision , typeof( int ) );
            info.AddValue( "ShowGauge" , this.showGauge , typeof( bool ) );
            info.AddValue( "ShowTickMarks" , this.showTickMarks , typeof( bool ) );
            info.AddValue( "ShowLength" , this.showLength , typeof( bool ) );
            info.AddValue( "MeasurementUnit" , this.measurementUnit , typeof( AnnUnit ) );
            info.AddValue( "TickMarksLength" , this.tickMarksLength , typeof( AnnLength ) );
            info.AddValue( "GaugeLength" , this.gaugeLength , typeof( AnnLength ) );
        }

        /// <summary>
        /// Returns a ruler with the default settings of the parameterless constructor.
        /// </summary>
        protected override AnnObject Create()
        {
            return new AnnRulerObject();
        }

        /// <summary>
        /// A ruler draws its length label with the font, so it takes one, unlike a line.
        /// </summary>
        public override bool SupportsFont
        {
            get { return true; }
        }

        /// <summary>
        /// The mode is not examined; every mode gets the same line, gauges and ticks.
        /// </summary>
        public override GraphicsPath GetGraphicsPath(AnnGetGraphicsPathMode mode)
        {
            GraphicsPath gp = new GraphicsPath();
            AnnPoint physicalStartPoint = StartPoint.ConvertTo( UnitConverter , AnnUnit.Pixel );
            AnnPoint physicalEndPoint = EndPoint.ConvertTo( UnitConverter , AnnUnit.Pixel );
            gp.AddLine(physicalStartPoint.ToPointF(), physicalEndPoint.ToPointF());

            // Pixel length of the endpoints before the object's Transform is applied, used to step
            // along the line.
            float rulerLength = AnnRulerObject.GetRulerLength(physicalStartPoint, physicalEndPoint, AnnUnit.Pixel,
                UnitConverter).Value;
            // (lx,ly) is the unit direction along the line; (ux,uy) is that direction turned 90
            // degrees, used for every crossing mark.
            float lx = (physicalEndPoint.X - physicalStartPoint.X) / rulerLength;  //  normalized x direction
            float ly = (physicalEndPoint.Y - physicalStartPoint.Y) / rulerLength;  //  normalized y direction
            float ux = -ly;  //  perpendicular x direction
            float uy = lx;  // perpendicular y direction
            if ( showGauge )
            {
                // This local shadows the field; it holds the bar half-length converted to pixels.
                float gaugeLength = this.gaugeLength.Converted( UnitConverter , AnnUnit.Pixel );

                gp.StartFigure();
                gp.AddLine(physicalStartPoint.X + ux * gaugeLength, physicalStartPoint.Y + uy * gaugeLength,
                    physicalStartPoint.X - ux * gaugeLength, physicalStartPoint.Y - uy * gaugeLength);  // line perpendicular to length measurement line and centered at the start point

                gp.StartFigure();
                gp.AddLine(physicalEndPoint.X + ux * gaugeLength, physicalEndPoint.Y + uy * gaugeLength,
                    physicalEndPoint.X - ux * gaugeLength, physicalEndPoint.Y - uy * gaugeLength);  // line perpendicular to length measurement line and centered at the end point
            }

            if (showTickMarks)
            {
                // Halved because each tick is drawn the same distance to both sides of the line.
                float length = tickMarksLength.Converted( UnitConverter, AnnUnit.Pixel )/2;

                // Measured in measurementUnit after the Transform, unlike rulerLength, so the tick
                // spacing follows the labeled value.
                float rulerValue = GetLengthValue();

                // The largest power of ten not above the value. For example, 347 gives 100.
                float power = (float) Math.Pow(10.0, Math.Floor(Math.Log10(rulerValue)));

                // Pixel distance of one power step. For example, 347 units drawn over 694 pixels
                // give 100/347*694 = 200, so large ticks fall at 0, 200, 400 and 600.
                float largeTickInterval = power / rulerValue * rulerLength;
                float tooDenseValue = 5;
                float smallTickRatio = 0.25f;
                // No large ticks are drawn when they would be under 5 pixels apart; each tick is
                // placed at distance pos from the start along the line.
                for (float pos = 0; largeTickInterval >= tooDenseValue && pos < rulerLength; pos += largeTickInterval)
                {
                    float x = physicalStartPoint.X + lx*pos;
                    float y = physicalStartPoint.Y + ly*pos;

                    gp.StartFigure();
                    gp.AddLine(x + ux * length, y + uy * length,
                        x - ux * length, y - uy * length);

                    // Small ticks go every tenth of a large interval, a quarter of the length, and
                    // only if that tenth is at least 5 pixels. The first one lands on the large
                    // tick itself.
                    for (float smallPos = pos; largeTickInterval/10f >= tooDenseValue && smallPos < rulerLength && smallPos < pos + largeTickInterval; smallPos += largeTickInterval/10f)
                    {
                        x = physicalStartPoint.X + lx*smallPos;
                        y = physicalStartPoint.Y + ly*smallPos;

                        gp.StartFigure();
                        gp.AddLine(x + ux * length * smallTickRatio, y + uy * length * smallTickRatio,
                            x - ux * length * smallTickRatio, y - uy * length * smallTickRatio);
                    }
                }
            }
            return gp;
        }

        public override Rectangle GetInvalidRectangleUsingTransform(Matrix transform)
        {
            // The label rectangle is added even when the label is hidden.
            Rectangle invalidRect = base.GetInvalidRectangleUsingTransform(transform);
            RectangleF rectLength = GetLengthRectangle(GetLengthString(), null, transform).ToRectangleF();

            return Rectangle.Union(invalidRect, DrawingHelper.GetBoundingRectangle(rectLength));
        }

        public override object HitTest( AnnPoint testPoint , int buffer , bool testBounds )
        {
            object hitValue = base.HitTest( testPoint , buffer , testBounds );

            // A hit on the line itself wins; otherwise a hidden label cannot be hit.
            if ( hitValue != null || !showLength )
                return hitValue;

            // Test the length string rectangle, which is there only when it is shown.
            using ( Matrix transform = PhysicalTransform )
            {
                RectangleF rectLength = GetLengthRectangle(GetLengthString(), null, transform).ToRectangleF();

                // The rectangle is grown by buffer on every side so clicks close to the text still
                // count.
                rectLength = RectangleF.Inflate( rectLength , buffer , buffer );

                if ( rectLength.Contains( testPoint.ToPointF() ) )
                    return "Length";
            }

            return null;
        }

        protected override void DrawObject( Graphics g , System.Drawing.Drawing2D.Matrix transform )
        { 
            base.DrawObject( g , transform );

            if ( !showLength )
                return;

            // Draw Text
            string strLength = GetLengthString();
            RectangleF rectLength = GetLengthRectangle( strLength , g , transform ).ToRectangleF();

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;

            // The brush uses the pen color, so the text matches the line.
            using ( Font f = Font.Create( g , UnitConverter ) )
            using ( Brush b = new SolidBrush(this.Pen.Color) ) 
                g.DrawString( strLength , f , b , rectLength , format );
            format.Dispose();
        }
        /// <summary>
        /// The endpoints are converted to pixels, passed through the object's Transform, and
        /// measured in measurementUnit.
        /// </summary>
        private float GetLengthValue()
        {
            AnnPoint physicalStartPoint = StartPoint.ConvertTo( UnitConverter , AnnUnit.Pixel );
            AnnPoint physicalEndPoint = EndPoint.ConvertTo( UnitConverter , AnnUnit.Pixel );

            AnnTransformer transformer = new AnnTransformer( UnitConverter , Transform );
            AnnPoint[] physicalPoints = transformer.PointToPhysical( new AnnPoint[] { physicalStartPoint , physicalEndPoint } );

            return GetRulerLength( physicalPoints[ 0 ] , physicalPoints[ 1 ] , measurementUnit , UnitConverter ).Value;
        }

        private string GetLengthString()
        {
            // For example, precision 2 turns 12.3456 into "12.35", which gives "12.35 pixels".
            string valDisp = GetLengthValue().ToString("F" + precision);
            
            string unit = measurementUnit == AnnUnit.Pixel ? "pixels" : measurementUnit.ToString();
            return string.Format("{0} {1}", valDisp, unit);
        }

        /// <summary>
        /// Puts the label rectangle past the right-hand end of the transformed line. The transform
        /// argument is used, not the object's Transform.
        /// </summary>
        private AnnRectangle GetLengthRectangle(string lengthString, Graphics g, Matrix transform)
        {
            AnnTransformer transformer = new AnnTransformer( UnitConverter , transform );
            AnnPoint physicalStartPoint = StartPoint.ConvertTo( UnitConverter , AnnUnit.Pixel );
            AnnPoint physicalEndPoint = EndPoint.ConvertTo( UnitConverter , AnnUnit.Pixel );

            AnnPoint physicalStart = transformer.PointToPhysical(physicalStartPoint);
            AnnPoint physicalEnd = transformer.PointToPhysical(physicalEndPoint);
            // Swapping makes physicalEnd the point with the larger X, so the label always follows
            // the right-hand end.
            if ( physicalStart.X > physicalEnd.X )
            {
                AnnPoint temp = physicalStart;
                physicalStart = physicalEnd;
                physicalEnd = temp;
            }

            // Dimension and Context angle for Length string
            AnnSize sizeLength = Font.GetStringSize( lengthString , g , UnitConverter );

            float angle = AnnDrawingHelper.FindAngle( physicalStart , physicalEnd );
            float distance = sizeLength.Height * 0.75f;

            // Example: text 20 high gives a point 15 past the end along the line, then the top is
            // raised by 10 so the text is centered on that point.
            AnnPoint newPoint = AnnDrawingHelper.FindPoint( physicalEnd , angle , distance );
            newPoint.Y -= sizeLength.Height / 2;
            
            return new AnnRectangle( newPoint , sizeLength );
        }

        public override object Clone()
        {
            // The base clone is cast to a ruler, and each ruler setting is then copied onto it.
            AnnRulerObject obj = base.Clone() as AnnRulerObject;
            obj.precision = precision;
            obj.showGauge = showGauge;
            obj.showTickMarks = showTickMarks;
            obj.showLength = showLength;
            obj.measurementUnit = measurementUnit;
            obj.tickMarksLength = tickMarksLength;
            obj.gaugeLength = gaugeLength;
            return obj;
        }

        /// <summary>
        /// Both points are converted into unit before measuring, so the result is in that unit.
        /// </summary>
        public static AnnLength GetRulerLength( AnnPoint startPoint , AnnPoint endPoint , AnnUnit unit , AnnUnitConverter converter )
        {
            AnnPoint s = startPoint.ConvertTo( converter , unit );
            AnnPoint e = endPoint.ConvertTo( converter , unit );

            return AnnDrawingHelper.FindLength( s , e );
        }

        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        public bool ShowGauge
        {
            get { return showGauge; }
            set { showGauge = value; }
        }

        public bool ShowTickMarks
        {
            get { return showTickMarks; }
            set { showTickMarks = value; }
        }

        public bool ShowLength
        {
            get { return showLength; }
            set { showLength = value; }
        }

        public AnnUnit MeasurementUnit
        {
            get { return measurementUnit; }
            set { measurementUnit = value; }
        }

        public AnnLength TickMarksLength
        {
            get { return tickMarksLength; }
            set { tickMarksLength = value; }
        }

        public AnnLength GaugeLength
        {
            get { return gaugeLength; }
            set { gaugeLength = value; }
        }
    }
}
