/*
 * Returns the asset name of the forward arrow for the current app-wide flow direction, choosing
 * the mirrored image for right-to-left languages.
 */
namespace Finetuner.Helpers
{
    public static class NextArrowImageSource
    {
        private const string nextArrow = "nextArrow";
        private const string nextArrowRtl = "nextArrowRtl";

        public static string ImageSource
        {
            get
            {
                // Evaluated on each read, so it follows the latest AppFlowDirection.Initialize
                // result.
                switch(AppFlowDirection.FlowDirection)
                {
                    case Xamarin.Forms.FlowDirection.MatchParent:
                    case Xamarin.Forms.FlowDirection.LeftToRight:
                        return nextArrow;
                    case Xamarin.Forms.FlowDirection.RightToLeft:
                        return nextArrowRtl;
                    default:
                        return nextArrow;
                }
            }
        }
    }
}
