/*
 * Arrow shape drawn through a list of points instead of two ends. Replacing Points invalidates
 * measure. The geometry getter rebuilds the inherited path: the first point starts the figure and
 * each later point becomes a vertex of the single poly segment.
 */
using System.Windows.Media;
using System.Windows;

namespace Valtero.Util.DrawArrowLine
{
    /// <summary>
    /// 中継点を複数記録した線を引く
    /// </summary>
    public class ArrowPolyline : ArrowLineBase
    {
        /// <summary>
        /// 中継点
        /// </summary>
        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        //Points情報が変更された時に,図形を再計算してもらうための依存関係プロパティ
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register(
                "Points",
                typeof(PointCollection),
                typeof(ArrowPolyline),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public ArrowPolyline():base()
        {
            // The registered default is null, so each instance gets its own collection here.
            // Without it, Points.Count in the geometry getter would throw.
            Points = new PointCollection();
        }


        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                pathgeo.Figures.Clear();

                // Points (0,0), (10,0), (10,10) give start (0,0) and segment points (10,0),
                // (10,10). With no points, pathgeo is left without figures.
                if (Points.Count > 0)
                {
                    // 始点
                    pathfigLine.StartPoint = Points[0];

                    // 終端点
                    // 一度クリアしてから中継点を追加しなおす。
                    polysegLine.Points.Clear();

                    // 2個目の中継点からは、polysegLineに追加する
                    for (int i = 1; i < Points.Count; i++)
                    {
                        polysegLine.Points.Add(Points[i]);
                    }

                    // pathgeoに、中継点を記録した pathfigLine (線分) を追加する.
                    pathgeo.Figures.Add(pathfigLine);
                }

                return base.DefiningGeometry;
            }
        }

    }
}
