namespace Finetuner.ViewModels.User
{
    /// <summary>
    /// Holding user information
    /// </summary>
    public class UserInformationHolder
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the subtitle.
        /// </summary>
        /// <value>
        /// The subtitle.
        /// </value>
        public string Subtitle { get; set; }

        /// <summary>
        /// Gets or sets the automation id.
        /// </summary>
        /// <value>
        /// The automation id.
        /// </value>
        public string AutomationId { get; set; }

        /// <summary>
        /// Gets or sets the second automation id.
        /// </summary>
        /// <value>
        /// The second automation id.
        /// </value>
        public string AutomationId2 { get; set; }

        /// <summary>
        /// Gets or sets the third automation id.
        /// </summary>
        /// <value>
        /// The third automation id.
        /// </value>
        public string AutomationId3 { get; set; }

        /// <summary>
        /// Gets or sets the fourth automation id.
        /// </summary>
        /// <value>
        /// The fourth automation id.
        /// </value>
        public string AutomationId4 { get; set; }
    }
}
