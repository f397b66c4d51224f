namespace Finetuner.Helpers
{
    /// <summary>
    /// Automation ids set from code; callers use each name through nameof.
    /// </summary>
    public enum AutomationIds
    {
        OpenPresonalizeUserDataPageButton,
        OpenLinkAudioProcessorsPageButton,
        OpenGuardiansPageButton,
        OpenChangeActiveProcessorPageButton,
        OpenRefreshProcessorsPageButton,
        StartDeleteProfileFlowButton,
        UserPageDateOfBirth,
        UserPageEmail,
        UserPageAddress,
        UserPageStreet,
        UserPagePostalCode,
        UserPageCity,
        UserPageCountry
    }
}
