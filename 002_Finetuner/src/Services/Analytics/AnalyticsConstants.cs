/*
 * Names analytics events as string constants grouped by feature area, so callers refer to a member
 * instead of repeating the string. The string value, not the member name, is what gets recorded,
 * and in places the two differ. Because these are const, their values are copied into calling code
 * at compile time, so a changed value reaches other assemblies only when they are rebuilt.
 */
namespace Finetuner.Services.Analytics
{
    public static class AnalyticsConstants
    {
        public static class AudioLinkConfiguration
        {            
            /// <summary>
            /// The value differs from the member name: this member records ConfigurationPageOpened,
            /// while ConfigurationPageOpened below records AudioLinkConfigurationPageOpened.
            /// </summary>
            public const string SelectionPageOpened = "ConfigurationPageOpened";
            public const string ConfigurationPageOpened = "AudioLinkConfigurationPageOpened";
            public const string SavingSuccessful = "AudioLinkSavingSuccessful";
        }

        /// <summary>
        /// Pairs an opened event with a success event, as AudioLinkConfiguration and MFiCover do.
        /// </summary>
        public static class ActiveProcessor
        {
            public const string ScreenOpened = "ActiveProcessorScreenOpened";
            public const string SavingSuccessful = "ActiveProcessorSavingSuccessful";
        }

        public static class Hardware
        {
            public const string HardwarePageOpened = "HardwarePageOpened";
            public const string AudioProcessorUnlinked = "AudioProcessorUnlinked";
            public const string AudioProcessorRefreshed = "AudioProcessorRefreshed";
            public const string EditHardwarePageOpened = "EditHardwarePageOpened";
            public const string EditHardwarePageSaved = "EditHardwarePageSaved";
        }

        public static class ConnectionWizard
        {
            public const string Started = "ConnectionWizardStarted";
            /// <summary>
            /// The recorded value says SuccessfullyLinked, unlike the shorter member name.
            /// </summary>
            public const string AudioProcessorLinked = "AudioProcessorSuccessfullyLinked";
            /// <summary>
            /// The three cancellation events name the wizard page where pairing was cancelled:
            /// scanning, processors or owners.
            /// </summary>
            public const string PairingCancelledOnScanningPage = "ConnectionWizardPairingCancelledOnScanningPage";
            public const string PairingCancelledOnProcessorsPage = "ConnectionWizardPairingCancelledOnProcessorsPage";
            public const string PairingCancelledOnOwnersPage = "ConnectionWizardPairingCancelledOnOwnersPage";
        }

        public static class DeviceFinder
        {
            public const string DeviceFinderPageOpened = "DeviceFinderPageOpened";
            public const string NearFieldSearchOpened = "NearFieldSearchOpened";
        }

        public static class Feedback
        {
            public const string ScreenManuallyOpened = "FeedbackScreenManuallyOpened";
        }

        public static class Links
        {
            /// <summary>
            /// The recorded name contains an ampersand, so it is not a plain identifier.
            /// </summary>
            public const string LinksPageOpened = "Links&KnowledgePageOpened";
        }

        public static class User
        {
            public const string UserPageOpened = "UserPageOpened";
            /// <summary>
            /// Recorded when the connection wizard opens while audio processors are already linked.
            /// </summary>
            public const string ConnectionWizardOpenedWithAlreadyLinkedAudioProcessors = "ConnectionWizardOpenedWithAlreadyLinkedAudioProcessors";
            public const string EditUserPageOpened = "EditUserPageOpened";
            public const string EditUserPageSaved = "EditUserPageSaved";
            public const string GuardiansPageOpened = "GuardiansPageOpened";
            public const string GuardianRoleChanged = "GuardianRoleChanged";
            public const string NumberOfRolesChanged = "NumberOfRolesChanged";
            public const string RemoveGuardianPageOpened = "RemoveGuardianPageOpened";
            public const string GuardianRemoved = "GuardianRemoved";
        }

        public static class Notification
        {
            /// <summary>
            /// The value uses the plural Notifications, while the member name is singular.
            /// </summary>
            public const string NotificationPageOpened = "NotificationsPageOpened";
        }

        public static class RemoteControl
        {
            public const string RemoteControlPageOpened = "RemoteControlPageOpened";
            public const string ProgramNameChanged = "ProgramNameChanged";
            public const string RemoteControlCardsReordered = "RemoteControlCardsReordered";
            public const string ConnectedHardwareScreenOpened = "ConnectedHardwareScreenOpened";
        }

        /// <summary>
        /// Events for configuring the MFi cover, updating its firmware and resetting it, each as a
        /// pair of an opened event and a success event.
        /// </summary>
        public static class MFiCover
        {
            public const string ConfigurationScreenOpened = "MFiCoverConfigurationScreenOpened";
            public const string SavingSuccessful = "MFiCoverSavingSuccessful";
            public const string FirmwareUpdateScreenOpened = "MFiCoverFirmwareUpdateScreenOpened";
            public const string UpdateSuccessful = "MFiCoverUpdateSuccessful";
            public const string ResetScreenOpened = "MFiCoverResetScreenOpened";
            public const string ResetSuccessful = "MFiCoverResetSuccessful";
        }

        public static class UserManual
        {
            public const string UserManualOpened = "UserManualOpened";
        }

        public static class Statistics
        {
            public const string StatisticsPageOpened = "StatisticsPageOpened";
            public const string GoalAchievementReached = "GoalAchievementReached";
            public const string GoalHistoryPageOpened = "GoalHistoryPageOpened";
            public const string GoalDetailHistoryPageOpened = "GoalDetailHistoryPageOpened";
            /// <summary>
            /// Both member names spell Sucessfully, but both recorded values spell Successfully, so
            /// searches over the recorded data need the correct spelling.
            /// </summary>
            public const string GoalSucessfullySet = "GoalSuccessfullySet";
            public const string GoalSucessfullyDeactivated = "GoalSuccessfullyDeactivated";
        }
    }
}
