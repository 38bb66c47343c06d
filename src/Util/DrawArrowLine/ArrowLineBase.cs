/*
 * Draws a polyline with arrowheads at its start, its end or both, as a WPF Shape whose geometry is
 * assembled when it is read. The constructor links one polyline segment into one line figure.
 * Derived classes put that figure into pathgeo and fill its points, then DefiningGeometry appends
 * one wing figure for each chosen end and returns the same pathgeo. Because the wings are added to
 * pathgeo itself, each read adds more figures unless pathgeo is cleared before it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valtero.Util.DrawArrowLine
{
    /// <summary>
    /// 矢印付きの線の基底クラス
    /// 派生クラスは pathgeo の図形をクリアして線を追加してから DefiningGeometry を呼ぶ
    /// </summary>
    public abstract class ArrowLineBase : Shape
    {
        /// <summary>矢印の羽の長さ</summary>
        private const double ARROW_HEAD_LENGTH = 10.0;

        /// <summary>線と矢印の羽の角度(度)</summary>
        private const double ARROW_HEAD_ANGLE = 30.0;

        /// <summary>
        /// Geometry that DefiningGeometry returns; it holds the line figure plus every arrowhead
        /// figure added on each read.
        /// </summary>
        protected PathGeometry pathgeo;

        protected PathFigure pathfigLine;

        protected PolyLineSegment polysegLine;

        /// <summary>
        /// 矢印を描く端。既定値は終了点
        /// </summary>
        public static readonly DependencyProperty ArrowEndsProperty =
            DependencyProperty.Register("ArrowEnds", typeof(ArrowEnds), typeof(ArrowLineBase),
            new FrameworkPropertyMetadata(ArrowEnds.End, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public ArrowEnds ArrowEnds
        {
            get { return (ArrowEnds)GetValue(ArrowEndsProperty); }
            set { SetValue(ArrowEndsProperty, value); }
        }

        public ArrowLineBase()
        {
            // The segment is attached to the figure here, but the figure is not put into pathgeo,
            // so DefiningGeometry draws no arrows until a derived class adds it.
            pathgeo = new PathGeometry();
            polysegLine = new PolyLineSegment();
            pathfigLine = new PathFigure();
            pathfigLine.Segments.Add(polysegLine);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                int count = polysegLine.Points.Count;

                // 線が追加されていない、または線分がない場合は矢印を描かない
                if (pathgeo.Figures.Contains(pathfigLine) && count > 0)
                {
                    if ((ArrowEnds & ArrowEnds.Start) == ArrowEnds.Start)
                    {
                        pathgeo.Figures.Add(MakeArrowHead(pathfigLine.StartPoint, polysegLine.Points[0]));
                    }

                    if ((ArrowEnds & ArrowEnds.End) == ArrowEnds.End)
                    {
                        // The end arrow follows the last segment: with points A, B, C the tip is C
                        // and the direction comes from B; with a single point, StartPoint gives
                        // the direction.
                        Point previous = count > 1 ? polysegLine.Points[count - 2] : pathfigLine.StartPoint;
                        pathgeo.Figures.Add(MakeArrowHead(polysegLine.Points[count - 1], previous));
                    }
                }

                return pathgeo;
            }
        }

        /// <summary>
        /// 先端 tip から線の来た方向 from へ向けて、線を挟む二本の羽を作る
        /// </summary>
        private PathFigure MakeArrowHead(Point tip, Point from)
        {
            // back points from the tip toward the previous point and is scaled to
            // ARROW_HEAD_LENGTH; for example, tip (0,0) and from (20,0) give (10,0).
            Vector back = from - tip;
            // 長さのない線には向きがないため、羽を描かない
            if (back.Length == 0)
            {
                return new PathFigure();
            }
            back.Normalize();
            back *= ARROW_HEAD_LENGTH;

            // Rotating back by +30 and -30 degrees turns (10,0) into about (8.66,5) and (8.66,-5),
            // the two wing ends on either side of the line.
            Matrix rotateLeft = Matrix.Identity;
            rotateLeft.Rotate(ARROW_HEAD_ANGLE);
            Matrix rotateRight = Matrix.Identity;
            rotateRight.Rotate(-ARROW_HEAD_ANGLE);

            PolyLineSegment wings = new PolyLineSegment();
            wings.Points.Add(tip);
            wings.Points.Add(tip + back * rotateRight);

            PathFigure arrowHead = new PathFigure();
            // The figure runs from the left wing end to the tip and on to the right wing end, an
            // open V.
            arrowHead.StartPoint = tip + back * rotateLeft;
            arrowHead.Segments.Add(wings);
            return arrowHead;
        }
    }
}
