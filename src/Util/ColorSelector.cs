/*
 * Maps an integer index to one of ten fixed colors and returns a new SolidColorBrush on each call.
 */
using System.Windows.Media;

namespace Valtero.Util
{
    class ColorSelector
    {
        public static SolidColorBrush GetIndexColor(int index)
        {
            // The index cycles every ten, so 13 picks case 3; a negative index gives a negative
            // remainder in C#, so -3 lands in the default case.
            switch (index % 10)
            {
                case 0:
                    return new SolidColorBrush(Color.FromRgb(38, 166, 153));
                case 1:
                    return new SolidColorBrush(Color.FromRgb(255, 201, 41));
                case 2:
                    return new SolidColorBrush(Color.FromRgb(92, 107, 192));
                case 3:
                    return new SolidColorBrush(Color.FromRgb(170, 71, 187));
                case 4:
                    return new SolidColorBrush(Color.FromRgb(25, 118, 211));
                case 5:
                    return new SolidColorBrush(Color.FromRgb(125, 179, 65));
                case 6:
                    return new SolidColorBrush(Color.FromRgb(255, 113, 67));
                case 7:
                    return new SolidColorBrush(Color.FromRgb(149, 116, 203));
                case 8:
                    return new SolidColorBrush(Color.FromRgb(236, 64, 122));
                default:
                    // Case 9 and every other remainder share this brush.
                    return new SolidColorBrush(Color.FromRgb(140, 110, 99));
            }

        }
    }
}
