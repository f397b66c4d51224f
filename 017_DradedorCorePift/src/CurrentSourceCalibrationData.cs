/*
 * Holds four read-only maximum positive current values, one per current range 0 to 3, fixed once
 * by the constructor; the values are stored as given, with no range or sign checks.
 */
namespace Dradedor.Core.Pift
{
    public class CurrentSourceCalibrationData
    {
        public CurrentSourceCalibrationData(double maxCurrentRange0Positiv, double maxCurrentRange1Positiv, double maxCurrentRange2Positiv, double maxCurrentRange3Positiv)
        {
            MaxCurrentRange0Positiv = maxCurrentRange0Positiv;
            MaxCurrentRange1Positiv = maxCurrentRange1Positiv;
            MaxCurrentRange2Positiv = maxCurrentRange2Positiv;
            MaxCurrentRange3Positiv = maxCurrentRange3Positiv;
        }

        public double MaxCurrentRange0Positiv { get; }

        public double MaxCurrentRange1Positiv { get; }

        public double MaxCurrentRange2Positiv { get; }

        public double MaxCurrentRange3Positiv { get; }
    }
}
