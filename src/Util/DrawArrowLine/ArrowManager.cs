/*
 * Keeps the arrows drawn on one Canvas. AddArrowLine styles an arrow, adds it to the canvas and
 * remembers it. Redraw empties the whole canvas and re-adds every remembered arrow, recording each
 * new child index.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace Valtero.Util.DrawArrowLine
{
    public class ArrowManager
    {
        private List<ArrowLine> _arrowLineList { get; set; }
        private Canvas _canvas { get; set; }
        public ArrowManager(Canvas canvas)
        {
            _arrowLineList = new List<ArrowLine>();
            _canvas = canvas;
        }

        public void Redraw()
        {
            // Clear removes every child of the canvas, not only arrows, so other elements placed
            // there are lost on Redraw.
            Clear();
            Draw();
        }

        private void Draw()
        {
            foreach (ArrowLine arrowLine in _arrowLineList)
            {
                arrowLine._uiElementIndex =  _canvas.Children.Add(arrowLine);              
            }
        }

        private void Clear()
        {
            _canvas.Children.Clear();
        }

        public void AddArrowLine( ArrowLine arrowLine, int inputIndex)
        {
            arrowLine.Stroke = ColorSelector.GetIndexColor(inputIndex);
            arrowLine.StrokeThickness = 2;
            arrowLine._uiElementIndex = _canvas.Children.Add(arrowLine);

            _arrowLineList.Add(arrowLine);
        }

        public void ClearArrowLine()
        {
            // Only forgets the arrows: they stay on the canvas until the next Redraw clears it.
            _arrowLineList.Clear();
        }
    }
}
