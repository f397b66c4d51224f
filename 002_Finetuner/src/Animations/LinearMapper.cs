/*
 * Maps numbers linearly from an input range onto an output range, with slope and intercept
 * computed once at construction.
 */
namespace Finetuner.Animations
{
    public class LinearMapper
    {
        public double InputMin{ get; }
        public double InputMax{ get; }
        public double OutputMin{ get; }
        public double OutputMax{ get; }
        public double Steepness{ get; }
        public double Height { get; }

        public LinearMapper(double inputMin, double inputMax, double outputMin, double outputMax)
        {
            InputMin = inputMin;
            InputMax = inputMax;
            OutputMin = outputMin;
            OutputMax = outputMax;

            // Equal input bounds divide by zero here, giving infinity or NaN rather than throwing.
            Steepness = (OutputMax - OutputMin) / (InputMax - InputMin);
            Height = OutputMin - Steepness * InputMin;
        }

        public double Map(double input)
        {
            // Results are not clamped, so out-of-range inputs extrapolate; mapping 0..10 onto
            // 100..200 gives slope 10 and intercept 100, so Map(5) is 150.
            return Steepness * input + Height;
        }
    }
}
