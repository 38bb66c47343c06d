/*
 * Straight two-point arrow shape whose start and end are dependency properties that invalidate
 * measure when changed. Its geometry getter refills the path objects inherited from ArrowLineBase
 * with one figure from start to end, then returns the base result.
 */
using System.Windows.Controls;
using System.Windows;

namespace Valtero.Util.DrawArrowLine
{
    public class ArrowLine : ArrowLineBase
    {
        /// <summary>
        /// Registered under the same name as its wrapper property, _startPoint, with a default of
        /// (0, 0); EndProperty follows the same pattern with _endPoint.
        /// </summary>
        public static readonly DependencyProperty StartProperty =
            DependencyProperty.Register("_startPoint", typeof(Point), typeof(ArrowLine),
            new FrameworkPropertyMetadata(new Point(0, 0), FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty EndProperty =
            DependencyProperty.Register("_endPoint", typeof(Point), typeof(ArrowLine),
            new FrameworkPropertyMetadata(new Point(0, 0), FrameworkPropertyMetadataOptions.AffectsMeasure));


        public ArrowLine()
        {
        }

        public Point _startPoint
        {
            get { return (Point)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public Point _endPoint
        {
            get { return (Point)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        public string _name { get; set; }

        public int _uiElementIndex { get; set; }

        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                // The inherited path objects are reused on every call, so the old figure is
                // removed first. Otherwise each rebuild would add another copy of the line.
                pathgeo.Figures.Clear();

                // 始点
                pathfigLine.StartPoint = _startPoint;

                // 終端点
                // AddメソッドでSegmentの追加を行う
                polysegLine.Points.Clear();
                polysegLine.Points.Add(_endPoint);

                // pathgeoに中継点を記録したpathfigLine(線分)を追加する.
                pathgeo.Figures.Add(pathfigLine);
                return base.DefiningGeometry;
            }
        }

    }
}
