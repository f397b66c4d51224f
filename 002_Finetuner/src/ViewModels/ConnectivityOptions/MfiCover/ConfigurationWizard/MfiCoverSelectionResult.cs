/*
 * Records which sides the user chose to configure. The constructor throws ArgumentException when
 * both flags are false, so at least one side is always true.
 */
using System;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    public class MfiCoverSelectionResult
    {
        public bool SetupLeftMfiCover { get; }
        public bool SetupRightMfiCover { get; }

        public MfiCoverSelectionResult(bool setupLeftMfiCover, bool setupRightMfiCover)
        {
            if (!setupLeftMfiCover && !setupRightMfiCover)
                throw new ArgumentException("Configuration not possible. At least one side has to be true.");
            SetupLeftMfiCover = setupLeftMfiCover;
            SetupRightMfiCover = setupRightMfiCover;
        }
    }
}
