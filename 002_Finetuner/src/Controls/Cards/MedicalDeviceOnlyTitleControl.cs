namespace Finetuner.Controls.Cards
{
    /// <summary>
    /// A MedicalDeviceControl that shows the icon and title only (no subtitles are set).
    /// </summary>
    public class MedicalDeviceOnlyTitleControl : MedicalDeviceControl
    {
    }
}
