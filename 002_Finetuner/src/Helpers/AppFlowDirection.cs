/*
 * Keeps one app-wide layout direction derived from the saved language code; until Initialize runs
 * it stays left-to-right.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Finetuner.Helpers
{
    public static class AppFlowDirection
    {
        private static readonly IEnumerable<string> rtlLanguageCodes = new List<string> { "ar", "fa", "he" };
        public static FlowDirection FlowDirection { get; private set; } = FlowDirection.LeftToRight;
        public static bool IsRtl => FlowDirection == FlowDirection.RightToLeft;

        public static void Initialize()
        {
            var languageCode =  SettingsHelper.GetLanguageCode();
            // Matching is exact, so a regional code such as "ar-EG" or a null code yields
            // left-to-right.
            if (rtlLanguageCodes.Contains(languageCode))
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
            }
        }
    }
}
